/*
 * Carries the search direction and results-per-page count for one page request; the constructor
 * sets both, and both stay settable afterwards.
 */
namespace Galvitix.Core.Providers
{
    class GetPageSettings
    {
        public GetPageSettings(ProviderSearchDirection searchDirection, int resultsPerPage)
        {
            SearchDirection = searchDirection;
            ResultsPerPage = resultsPerPage;
        }

        public ProviderSearchDirection SearchDirection { get; set; }
        public int ResultsPerPage { get; set; }
    }
}
