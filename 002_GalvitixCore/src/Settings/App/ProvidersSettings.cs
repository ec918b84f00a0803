/*
 * A plain settings object of eight string properties, named for Google and Crestock patterns. It
 * only holds the values and does no parsing or checking.
 */
namespace Galvitix.Core.Settings.App
{
    public class ProvidersSettings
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
