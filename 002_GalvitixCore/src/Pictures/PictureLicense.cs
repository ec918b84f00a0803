/*
 * A plain pair of license name and URL, set either through the two-argument constructor or through
 * the properties.
 */
using Galvitix.Core.Logging;
using Galvitix.Core.Utils;
using Galvitix.Core.Providers;

namespace Galvitix.Core.Pictures {
	public class PictureLicense {
		public string Url { get; set; }
		public string Name { get; set; }

		public PictureLicense() {
		}

		public PictureLicense(string name, string url) {
			Url = url;
			Name = name;
		}
	}
}
