/*
 * An immutable description of one result page: its number, how many items it holds, and how many
 * items to skip before it.
 */
namespace Galvitix.Core.Search
{
    internal class PageDetails
    {
        public PageDetails(int pageNumber, int count, int skip)
        {
            PageNumber = pageNumber;
            Count = count;
            Skip = skip;
        }

        public int PageNumber { get; private set; }
        public int Count { get; private set; }
        public int Skip { get; private set; }
    }
}
