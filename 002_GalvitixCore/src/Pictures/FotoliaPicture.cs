using System;
using Galvitix.Core.Providers;
using Galvitix.Core.Providers.Fotolia;

namespace Galvitix.Core.Pictures
{
    public class FotoliaPicture : Picture
    {
        #region Constants

        private const string API_KEY = "YOUR_FOTOLIA_API_KEY";
        /// <summary>
        /// Created once and shared by every instance built through the full constructor.
        /// </summary>
        private static readonly ProviderType ms_providerType = new ProviderType(typeof(FotoliaProvider));
        #endregion

        #region Constructors

        public FotoliaPicture()
        {
        }

        public FotoliaPicture(Int32 mediaId, String url, String title, String ownerName)
            : base(url, title, ms_providerType)
        {

            MediaId = mediaId;
            IsForSale = true;
            Owner.UserName = ownerName;
            Copyright.Text = "Fotolia.com";
        }
        #endregion

        public Int32 MediaId { get; set; }
    }
}
