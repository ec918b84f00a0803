/*
 * Holds a Photobucket media item's width and height in integers.
 */
namespace Galvitix.Core.Providers.Photobucket.Impl
{
	internal class PhotobucketMediaMetaData
	{
		#region Public properties

		public int Width { get; set; }
		public int Height { get; set; }

		#endregion
	}
}
