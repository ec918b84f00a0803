/*
 * Logs a tag action on a picture. The provider, preview URL and tag fill the URL template, and
 * IsDeleted is sent as a flag. The values are fixed in the constructor and cannot change
 * afterwards, because the setters are private.
 */
using Galvitix.Core.Web.WebService.Account;
using Galvitix.Core.Utils;
using Galvitix.Core.Web.WebService.Logs.Favorites;

namespace Galvitix.Core.Web.WebService.Logs.Favorites {
	internal class LogTagPicture : WebService {

		public LogTagPicture(string provider, string previewUrl, string tag, bool isDeleted) {
			Provider = provider;
			PreviewURL = previewUrl;
			Tag = tag;
			IsDeleted = isDeleted;
		}

		protected override string URL {
			get {
				return "logs/favorites/tagPicture?provider={0}&picture_url={1}&tag={2}&is_deleted={3}";
			}
		}

		protected override string Name {
			get {
				return "LogTagPicture";
			}
		}

		public string Provider { get; private set; }

		public string PreviewURL { get; private set; }

		public string Tag { get; private set; }

		public bool IsDeleted { get; private set; }

		public override WebServiceResponse InternalExecute() {
			// The flag goes out as text: IsDeleted true sends is_deleted=1, false sends
			// is_deleted=0.
			return GetResponseFromUrlFormat<WebServiceResponse>(URL, Provider, PreviewURL, Tag, IsDeleted ? "1" : "0");
		}
	}
}
