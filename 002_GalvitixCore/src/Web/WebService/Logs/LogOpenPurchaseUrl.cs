/*
 * Sends the logs/openPurchaseUrl call. The constructor stores a provider and a URL.
 * InternalExecute fills them, in that order, into the provider and url placeholders and returns
 * the service's response.
 */
namespace Galvitix.Core.Web.WebService.Logs
{
    internal class LogOpenPurchaseUrl : WebService
    {
        public LogOpenPurchaseUrl(string provider, string url)
        {
            Provider = provider;
            Url = url;
        }

        protected override string URL
        {
            get { return "logs/openPurchaseUrl?provider={0}&url={1}"; }
        }

        protected override string Name
        {
            get { return "LogOpenPurchaseUrl"; }
        }

        public string Provider { get; private set; }

        public string Url { get; private set; }

        public override WebServiceResponse InternalExecute()
        {
            return GetResponseFromUrlFormat<WebServiceResponse>(URL, Provider, Url);
        }
    }
}
