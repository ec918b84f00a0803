/*
 * Sends the logs/favorites/pictureRemoved call. The constructor stores a picture URL, and
 * InternalExecute fills it into the single picture_url placeholder and returns the service's
 * response.
 */
namespace Galvitix.Core.Web.WebService.Logs.Favorites
{
    internal class LogPictureRemoved : WebService
    {
        public LogPictureRemoved(string pictureUrl)
        {
            PictureUrl = pictureUrl;
        }

        protected override string URL
        {
            get { return "logs/favorites/pictureRemoved?picture_url={0}"; }
        }

        protected override string Name
        {
            get { return "LogPictureRemoved"; }
        }

        public string PictureUrl { get; private set; }

        public override WebServiceResponse InternalExecute()
        {
            return GetResponseFromUrlFormat<WebServiceResponse>(URL, PictureUrl);
        }
    }
}
