/*
 * A log web call for a selected picture. It stores a provider name and a preview URL, and
 * InternalExecute fills them into the {0} and {1} slots of its URL template through
 * GetResponseFromUrlFormat.
 */
using Galvitix.Core.Web;

namespace Galvitix.Core.Web.WebService.Logs
{
    internal class LogPictureSelected : WebService
    {
        #region Methods

        public LogPictureSelected(string provider, string previewUrl)
        {
            Provider = provider;
            PreviewURL = previewUrl;
        }

        #endregion


        #region Props

        protected override string URL
        {
            get { return "logs/pictureSelected?provider={0}&preview_url={1}"; }
        }

        protected override string Name
        {
            get { return "LogPictureSelected"; }
        }

        /// <summary>
        /// Set only through the constructor, unlike PreviewURL, which can be changed before the
        /// call runs.
        /// </summary>
        public string Provider { get; private set; }

        public string PreviewURL { get; set; }

        #endregion

        public override WebServiceResponse InternalExecute()
        {
            // The array order must match the placeholders: Provider fills {0} and PreviewURL fills
            // {1}.
            return GetResponseFromUrlFormat<WebServiceResponse>(URL, new[] {Provider, PreviewURL});
        }
    }
}
