/*
 * Signs in with the user name and password stored in AppSettings, plus the running version, and
 * does not need an earlier sign-in. It then records the result in WebServiceStatus.
 */
using Galvitix.Core.Utils;
using Galvitix.Core.Settings.App;
using Galvitix.Core.Web.WebService.Account;

namespace Galvitix.Core.Web.WebService.Account {
	internal class SignIn : WebService {
		protected override string URL {
			get {
				return "signin?user_name={0}&password={1}&version={2}";
			}
		}

		protected override string Name {
			get {
				return "SignIn";
			}
		}

		protected override bool SupportsBulk {
			get {
				return false;
			}
		}

		protected override bool RequiresSignIn {
			get {
				return false;
			}
		}

		public override WebServiceResponse InternalExecute() {
			WebServiceSignInResponse response = GetResponseFromUrlFormat<WebServiceSignInResponse>(true, URL, AppSettings.General.UserName, AppSettings.General.Password, VersionUtil.CurrentVersion.ToString());
			WebServiceStatus.IsSignedIn = response.Success;
			// On failure, or when no user id comes back, the id is set to 0. On failure, the user
			// name is also set to null. IsSignedIn is assigned first, which also sets or resets
			// SignedInEvent.
			WebServiceStatus.SignedInUserId = (response.Success && response.UserId != null) ? int.Parse(response.UserId) : 0;
			WebServiceStatus.SignedInUserName = response.Success ? response.UserName : null;
			return response;
		}
	}
}
