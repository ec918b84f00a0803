/*
 * Carries one search response; Photos starts as an empty array rather than null.
 */
namespace Galvitix.Core.Providers.Fotolia.Impl
{
    internal class FotoliaSearchResult
    {
        public FotoliaPhoto[] Photos { get; set; }

        public int TotalResults { get; set; }

        public FotoliaSearchResult()
        {
            Photos = new FotoliaPhoto[0];
        }

    }
}
