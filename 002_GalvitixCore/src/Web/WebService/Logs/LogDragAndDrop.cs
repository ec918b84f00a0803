/*
 * Logs a drag-and-drop of a picture to the server, sending the provider name and the preview URL
 * as query parameters.
 */
namespace Galvitix.Core.Web.WebService.Logs
{
    class LogDragAndDrop : WebService
    {
        public LogDragAndDrop(string provider, string previewUrl)
        {
            Provider = provider;
            PreviewURL = previewUrl;
        }

        protected override string URL
        {
            get { return "logs/dragAndDrop?provider={0}&picture_url={1}"; }
        }

        protected override string Name
        {
            get { return "LogDragAndDrop"; }
        }

        public string Provider { get; private set; }
        public string PreviewURL { get; private set; }

        public override WebServiceResponse InternalExecute()
        {
            // The provider fills {0} and the preview URL fills {1}, following the array order.
            return GetResponseFromUrlFormat<WebServiceResponse>(URL, new string[] { Provider, PreviewURL });
        }
    }
}
