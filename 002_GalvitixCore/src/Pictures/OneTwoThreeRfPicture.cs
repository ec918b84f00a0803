using Galvitix.Core.Providers;

namespace Galvitix.Core.Pictures
{
    public class OneTwoThreeRfPicture : Picture
    {
        #region Constructors

        public OneTwoThreeRfPicture() { }

        public OneTwoThreeRfPicture(int imageId, string url, string title) : base(url, title, ms_providerType)
        {
            ImageId = imageId;
            IsForSale = true;
            Copyright.Text = "123RF.com";
        }
        #endregion

        #region Public members

        public int ImageId { get; set; }
        #endregion

        #region Private members

        private const string API_KEY = "YOUR_123RF_API_KEY";
        /// <summary>
        /// Static, so every instance hands the same provider type to the base constructor.
        /// </summary>
        private static readonly ProviderType ms_providerType = new ProviderType(typeof(Galvitix.Core.Providers.OneTwoThreeRf.OneTwoThreeRfProvider));
        #endregion
    }
}
