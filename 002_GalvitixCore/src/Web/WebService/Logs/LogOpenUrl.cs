/*
 * Sends the logs/openUrl call. The constructor stores one URL, and InternalExecute fills it into
 * the url placeholder and returns the service's response.
 */
namespace Galvitix.Core.Web.WebService.Logs
{
    internal class LogOpenUrl : WebService
    {
        public LogOpenUrl(string url)
        {
            Url = url;
        }

        protected override string URL
        {
            get { return "logs/openUrl?url={0}"; }
        }

        protected override string Name
        {
            get { return "LogOpenUrl"; }
        }

        public string Url { get; private set; }

        public override WebServiceResponse InternalExecute()
        {
            return GetResponseFromUrlFormat<WebServiceResponse>(URL, Url);
        }
    }
}
