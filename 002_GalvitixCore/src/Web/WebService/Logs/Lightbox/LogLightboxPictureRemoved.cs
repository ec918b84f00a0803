/*
 * Sends the logs/lightbox/lightboxPictureRemoved call. The constructor stores a preview URL, and
 * InternalExecute fills it into the single preview_url placeholder and returns the service's
 * response. The query name is preview_url, not the picture_url used by the favorites log.
 */
namespace Galvitix.Core.Web.WebService.Logs.Lightbox
{
    internal class LogLightboxPictureRemoved : WebService
    {
        public LogLightboxPictureRemoved(string previewUrl)
        {
            PreviewUrl = previewUrl;
        }

        protected override string URL
        {
            get { return "logs/lightbox/lightboxPictureRemoved?preview_url={0}"; }
        }

        protected override string Name
        {
            get { return "LogLightboxPictureRemoved"; }
        }

        public string PreviewUrl { get; private set; }

        public override WebServiceResponse InternalExecute()
        {
            return GetResponseFromUrlFormat<WebServiceResponse>(URL, PreviewUrl);
        }
    }
}
