/*
 * Picture backed by a local file path, tagged with a shared provider type for the local provider,
 * with a thumbnail built from the same path.
 */
using Galvitix.Core.Providers;

namespace Galvitix.Core.Pictures
{
	public class LocalPicture : Picture
	{
		#region Variables

		private Thumbnail m_thumbnail = null;
		private static readonly ProviderType ms_providerType = new ProviderType(typeof(Galvitix.Core.Providers.Local.LocalProvider));
		#endregion

		#region Constructor

		/// <summary>
		/// Leaves the thumbnail null and doesn't set IsLocal.
		/// </summary>
		public LocalPicture()
		{
		}

		public LocalPicture(string localUrl, string title)
			: base(localUrl, title, ms_providerType)
		{
			IsLocal = true;
			m_thumbnail = new Thumbnail(localUrl);
		}

		#endregion

		#region Thumbnail property

		public override Thumbnail Thumbnail
		{
			get
			{
				return m_thumbnail;
			}
			set
			{
				m_thumbnail = value;
			}
		}

		#endregion
	}
}
