/*
 * Asks the service for its version, without needing a sign-in, and returns the answer as a
 * WebServiceVersionResponse.
 */
using Galvitix.Core.Utils;
using Galvitix.Core.Web.WebService;
using Galvitix.Core.Web.WebService.Account;

namespace Galvitix.Core.Web.WebService {
	internal class GetVersion : WebService {

		protected override string URL {
			get {
				return "version";
			}
		}

		protected override string Name {
			get {
				return "GetVersion";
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
			return GetResponseFromUrl<WebServiceVersionResponse>(URL, false);
		}

		public WebServiceVersionResponse GetVersionNow() {
			// Calls InternalExecute directly and casts the result. The cast holds because
			// InternalExecute always requests a WebServiceVersionResponse.
			return (WebServiceVersionResponse) InternalExecute();
		}
	}
}
