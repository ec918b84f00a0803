/*
 * Describes one image from the 123RF site. Its page, affiliate, preview and thumbnail links are
 * built from the stored fields each time they are read.
 */
namespace Galvitix.Core.Providers.OneTwoThreeRf.Impl
{
    internal class OneTwoThreeRfImage
    {
        private readonly string m_affiliateCode;

        public OneTwoThreeRfImage(string affiliateCode)
        {
            m_affiliateCode = affiliateCode;
        }

        public int Id { get; set; }
        public string Folder { get; set; }
        public string FileName { get; set; }
        public string Description { get; set; }
        public string ContributorId { get; set; }

        public string Url
        {
            get { return string.Format("http://www.123rf.com/photo_{0}.html", Id); }
        }

        public string AffiliateUrl
        {
            // For Id 42 this is the photo_42 page, with the affiliate code given once in the
            // constructor as the src parameter.
            get { return string.Format("http://www.123rf.com/photo_{0}.html?src={1}", Id, m_affiliateCode); }
        }

        public string CompUrl
        {
            // The preview path uses contributor, folder, file name and Id; the thumbnail path
            // below drops the Id.
            get { return string.Format("http://us.123rf.com/400wm/400/400/{0}/{1}/{2}/{3}.jpg", ContributorId, Folder, FileName, Id); }
        }


        public string ThumbnailUrl
        {
            get { return string.Format("http://assetsdelivery.com/thumbnails/{0}/{1}/{2}.jpg", ContributorId, Folder, FileName); }
        }
    }
}
