/*
 * Request for the change-password call. The three constructor values fill the URL template
 * placeholders in order: current password, new password and its repeat. Bulk sending is turned
 * off.
 */
using Galvitix.Core.Utils;

namespace Galvitix.Core.Web.WebService.Account {
	internal class ChangePassword : WebService {
		private readonly string m_currentPassword;
		private readonly string m_password;
		private readonly string m_password2;

		public ChangePassword(string currentPassword, string password, string password2) {
			m_currentPassword = currentPassword;
			m_password = password;
			m_password2 = password2;
		}

		protected override string URL {
			get {
				return "account/changepw?current_password={0}&password={1}&password2={2}";
			}
		}

		protected override string Name {
			get {
				return "ChangePassword";
			}
		}

		protected override bool SupportsBulk {
			get {
				return false;
			}
		}

		public override WebServiceResponse InternalExecute() {
			// Nothing here checks that the two new passwords match before the request is made.
			return GetResponseFromUrlFormat<WebServiceResponse>(URL, m_currentPassword, m_password, m_password2);
		}
	}
}
