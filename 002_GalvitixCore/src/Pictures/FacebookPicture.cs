/*
 * Picture that carries numeric ids for the picture, its owner and its album. Every instance
 * reports one shared provider type, and the shorter constructor forwards a null owner URL and user
 * name.
 */
using System;
using Galvitix.Core.Providers;
using Galvitix.Core.Providers.Facebook;

namespace Galvitix.Core.Pictures
{
    public class FacebookPicture : Picture
    {
        private static readonly ProviderType ms_providerType = new ProviderType(typeof(FacebookProvider));

        /// <summary>
        /// No constructor sets Id; callers assign it.
        /// </summary>
        public long Id { get; set; }
        public long OwnerId { get; set; }
        public long AlbumId { get; set; }
        
        /// <summary>
        /// Goes through the base's parameterless constructor, so the shared provider type is not
        /// passed in.
        /// </summary>
        public FacebookPicture()
        {
        }

        public FacebookPicture(long ownerId, string url, string title, DateTime datePublished)
            : this(ownerId, url, title, datePublished, null, null)
        {
        }

        public FacebookPicture(long ownerId, string url, string title, DateTime datePublished, string ownerUrl, string ownerUserName)
            : base(url, title, ms_providerType)
        {
            OwnerId = ownerId;
            DatePublished = datePublished;

            Owner.Url = ownerUrl;
            Owner.UserName = ownerUserName;
        }
    }
}
