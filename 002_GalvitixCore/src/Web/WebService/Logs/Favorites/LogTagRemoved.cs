/*
 * Logs the removal of a tag. The tag given to the constructor fills the only URL placeholder and
 * cannot change afterwards, because its setter is private.
 */
using Galvitix.Core.Web.WebService.Account;
using Galvitix.Core.Utils;
using Galvitix.Core.Web.WebService.Logs.Favorites;

namespace Galvitix.Core.Web.WebService.Logs.Favorites {
	internal class LogTagRemoved : WebService {

		public LogTagRemoved(string tag) {
			Tag = tag;
		}

		protected override string URL {
			get {
				return "logs/favorites/tagRemoved?tag={0}";
			}
		}

		protected override string Name {
			get {
				return "LogTagRemoved";
			}
		}

		public string Tag { get; private set; }

		public override WebServiceResponse InternalExecute() {
			return GetResponseFromUrlFormat<WebServiceResponse>(URL, Tag);
		}
	}
}
