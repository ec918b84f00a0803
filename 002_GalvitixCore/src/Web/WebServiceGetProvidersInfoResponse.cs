namespace Galvitix.Core.Web
{
    /// <summary>
    /// The regular expressions the providers that read web pages use; a blank one keeps the
    /// provider's current expression.
    /// </summary>
    internal class WebServiceGetProvidersInfoResponse : WebServiceResponse
    {
        public string GoogleImageRegex { get; set; }
        public string GoogleLastResultRegex { get; set; }
        public string GoogleTotalResultsRegex { get; set; }
        public string GoogleDidYouMeanRegex { get; set; }
        public string GoogleRelatedSearchRegex { get; set; }
        public string GoogleRelatedSearchesRegex { get; set; }
        public string CrestockImageRegex { get; set; }
        public string CrestockTotalResultsRegex { get; set; }
    }
}
