/*
 * Records a search as a usage log: the query, provider, advanced flag and extra information are
 * fixed at construction, while the viewed-result count can be changed afterwards. InternalExecute
 * fills all five into the URL through the base class's request path, which URL-escapes each
 * argument.
 */
namespace Galvitix.Core.Web.WebService.Logs
{
    /// <summary>
    /// Reports a search, with how many of its results were viewed; sent once the next search
    /// begins.
    /// </summary>
    internal class LogSearch : WebService
    {
        public LogSearch(string query, string provider, bool isAdvanced, string additionalInformation)
        {
            Query = query;
            Provider = provider;
            IsAdvanced = isAdvanced;
            AdditionalInformation = additionalInformation;
        }

        protected override string URL
        {
            // The five placeholders are filled in this order by InternalExecute; a null argument
            // is sent as an empty value.
            get { return "logs/search?query={0}&provider={1}&is_advanced={2}&additional_info={3}&viewed_results={4}"; }
        }

        protected override string Name
        {
            get { return "LogSearch"; }
        }

        public string Query { get; private set; }
        public string Provider { get; private set; }
        public bool IsAdvanced { get; private set; }
        public string AdditionalInformation { get; private set; }
        /// <summary>
        /// This is read only when InternalExecute builds the URL, so it must be set before the
        /// action is executed or queued.
        /// </summary>
        public int ViewedResults { get; set; }

        public override WebServiceResponse InternalExecute()
        {
            // is_advanced is sent as 1 or 0.
            return GetResponseFromUrlFormat<WebServiceResponse>(URL, Query, Provider, IsAdvanced ? "1" : "0", AdditionalInformation, ViewedResults.ToString());
        }
    }
}
