/*
 * Logs to the server that a picture was added to the lightbox, sending the provider name and the
 * preview URL as query parameters.
 */
namespace Galvitix.Core.Web.WebService.Logs.Lightbox
{
    class LogLightboxPictureAdded : WebService
    {
        public LogLightboxPictureAdded(string provider, string previewUrl)
        {
            Provider = provider;
            PreviewURL = previewUrl;
        }

        protected override string URL
        {
            get { return "logs/lightbox/lightboxPictureAdded?provider={0}&picture_url={1}"; }
        }

        protected override string Name
        {
            get { return "LogLightboxPictureAdded"; }
        }

        public string Provider { get; private set; }
        public string PreviewURL { get; private set; }

        public override WebServiceResponse InternalExecute()
        {
            // The array order must match the template: provider fills {0} and the preview URL
            // fills picture_url.
            return GetResponseFromUrlFormat<WebServiceResponse>(URL, new string[] { Provider, PreviewURL });
        }
    }
}
