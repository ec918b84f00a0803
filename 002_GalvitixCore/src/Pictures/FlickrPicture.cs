/*
 * Makes a Picture tagged with the Flickr provider type, and records the Flickr photo id and the
 * owner's URL and user name alongside the base URL and title.
 */
using System;
using Galvitix.Core.Providers;
using Galvitix.Core.Providers.Flickr;

namespace Galvitix.Core.Pictures
{
    /// <summary>
    /// A picture from Flickr.
    /// </summary>
    public class FlickrPicture : Picture
    {
        #region Constants

        /// <summary>
        /// One ProviderType, built from FlickrProvider's type, is shared by every FlickrPicture.
        /// </summary>
        private static readonly ProviderType ms_providerType = new ProviderType(typeof(FlickrProvider));

        #endregion

        #region Constructors

        /// <summary>
        /// Parameterless, for serialization; PhotoId stays null.
        /// </summary>
        public FlickrPicture()
        {
        }

        public FlickrPicture(String photoId, String url, String title, String ownerUrl, String ownerName)
            : base(url, title, ms_providerType)
        {
            PhotoId = photoId;
            Owner.Url = ownerUrl;
            Owner.UserName = ownerName;
        }

        #endregion

        public String PhotoId { get; set; }
    }
}
