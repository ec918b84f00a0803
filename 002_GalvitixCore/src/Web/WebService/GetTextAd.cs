/*
 * Fetches the sponsored text ad for a search query and returns it on the calling thread.
 * GetTextAdNow stores the query, then InternalExecute fills it into the URL.
 */
namespace Galvitix.Core.Web.WebService
{
    /// <summary>
    /// Gets the sponsored text ad that goes with a search query.
    /// </summary>
    internal class GetTextAd : WebService
    {
        /// <summary>
        /// Read by InternalExecute, so it must be set before that runs; a null query is sent as an
        /// empty argument.
        /// </summary>
        private string m_query;

        protected override string URL
        {
            get { return "textAd?query={0}"; }
        }

        protected override string Name
        {
            get { return "GetTextAd"; }
        }

        protected override bool SupportsBulk
        {
            // False makes ExecuteBulk perform the action at once instead of queuing it.
            get { return false; }
        }

        public override WebServiceResponse InternalExecute()
        {
            return GetResponseFromUrlFormat<WebServiceTextAdResponse>(URL, m_query);
        }

        public WebServiceTextAdResponse GetTextAdNow(string query)
        {
            m_query = query;
            return (WebServiceTextAdResponse)InternalExecute();
        }
    }
}
