/*
 * Sends an invited sign-up that carries only user name, password and invitation code; the other
 * four base fields are set to empty strings and left out of the URL.
 */
using Galvitix.Core.Logging;

namespace Galvitix.Core.Web.WebService.Account
{
	class SignUpInvitedGeneric : SignUpInvited
	{

		public SignUpInvitedGeneric(string userName, string password, string invitationCode) : base(userName, "", "", password, "", "", invitationCode)
		{
			
		}

		protected override string URL { get { return "signup/invited/generic/user_name={0}&password={1}&invitation_code={2}"; } }
		protected override string Name { get { return "SignUpInvitedGeneric"; } }

		public override WebServiceResponse InternalExecute()
		{
			return GetResponseFromUrlFormat<WebServiceResponse>(URL, m_userName, m_password, m_invitationCode);
		}
	}
}
