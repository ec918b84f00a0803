/*
 * Sends the logs/share call. The constructor stores a provider, a picture URL and a share target.
 * InternalExecute fills them, in that order, into the provider, picture_url and share_to
 * placeholders and returns the service's response.
 */
namespace Galvitix.Core.Web.WebService.Logs
{
    internal class LogShare : WebService
    {
        public LogShare(string provider, string pictureUrl, string shareTo)
        {
            Provider = provider;
            PictureUrl = pictureUrl;
            ShareTo = shareTo;
        }

        protected override string URL
        {
            get { return "logs/share?provider={0}&picture_url={1}&share_to={2}"; }
        }

        protected override string Name
        {
            get { return "LogShare"; }
        }

        public string Provider { get; private set; }

        public string PictureUrl { get; private set; }

        public string ShareTo { get; private set; }

        public override WebServiceResponse InternalExecute()
        {
            return GetResponseFromUrlFormat<WebServiceResponse>(URL, Provider, PictureUrl, ShareTo);
        }
    }
}
