/*
 * Signs up with only a user name and password, filling the base request's other fields with empty
 * strings and sending the current application version in the query.
 */
using Galvitix.Core.Logging;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Web.WebService.Account
{
	class SignUpGeneric : SignUp
	{

		public SignUpGeneric() : base("", "", "", "", "", "")
		{

		}

		public SignUpGeneric(string userName, string password) : base(userName, "", "", password, "", "")
		{

		}

		/// <summary>
		/// InternalExecute fills the placeholders in order: user name, password, version.
		/// </summary>
		protected override string URL { get { return "signup/generic/?user_name={0}&password={1}&version={2}"; } }
		protected override string Name { get { return "SignUpGeneric"; } }

		/// <summary>
		/// Write-only setters that replace the values given to the constructor, for use before
		/// InternalExecute runs.
		/// </summary>
		public string UserName
		{
			set { m_userName = value; }
		}

		public string Password
		{
			set { m_password = value; }
		}

		public override WebServiceResponse InternalExecute()
		{
			return GetResponseFromUrlFormat<WebServiceResponse>(URL, m_userName, m_password, VersionUtil.CurrentVersion.ToString());
		}
	}
}
