/*
 * Sends a full sign-up request with an invitation code, adding that code to the six fields the
 * base class keeps.
 */
using System.Security.Cryptography.X509Certificates;
using Galvitix.Core.Logging;

namespace Galvitix.Core.Web.WebService.Account
{
	class SignUpInvited : SignUp
	{
		/// <summary>
		/// Protected so derived requests can put the code in their own query.
		/// </summary>
		protected readonly string m_invitationCode;

		public SignUpInvited(string userName, string realName, string email, string password, string password2, string captcha, string invitationCode) : base(userName, realName, email, password, password2, captcha)
		{
			m_invitationCode = invitationCode;
		}

		/// <summary>
		/// The seven placeholders match the argument order in InternalExecute, so changing one
		/// means changing both.
		/// </summary>
		protected override string URL { get { return "signup/invited/user_name={0}&real_name={1}&email={2}&password={3}&password2={4}&captcha={5}&invitation_code={6}"; } }
		protected override string Name { get { return "SignUpInvited"; } }

		public override WebServiceResponse InternalExecute()
		{
			return GetResponseFromUrlFormat<WebServiceResponse>(URL, m_userName, m_realName, m_email, m_password, m_password2, m_captcha, m_invitationCode);
		}
	}
}
