/*
 * Plain data holder for an album's name and URL. Both start as null.
 */
namespace Galvitix.Core.Pictures
{
    public class PictureAlbum
    {
        #region Properties

        public string Url { get; set; }

        public string Name { get; set; }

        #endregion

        #region Constructor

        public PictureAlbum()
        {
        }

        #endregion
    }
}
