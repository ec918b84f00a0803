using System.Collections.Generic;
using System.Linq;

namespace Galvitix.Core.Search
{
    /// <summary>
    /// A range of result indices: Count results from StartIndex on.
    /// </summary>
    internal class SearchDetails
    {
        public SearchDetails(int startIndex, int count)
        {
            StartIndex = startIndex;
            Count = count;
        }

        public int StartIndex { get; set; }

        public int Count { get; set; }

        /// <summary>
        /// The last index of the range (inclusive)
        /// </summary>
        public int EndIndex
        {
            get { return StartIndex + Count - 1; }
        }

        /// <summary>
        /// The parts of a that b doesn't cover. Empty when the two don't overlap; otherwise the
        /// part before b and the part after b, either of which may have a Count of 0 or less when
        /// b covers that side.
        /// </summary>
        public static IEnumerable<SearchDetails> operator -(SearchDetails a, SearchDetails b)
        {
            if (a.EndIndex < b.StartIndex || b.EndIndex < a.StartIndex)
            {
                return Enumerable.Empty<SearchDetails>();
            }

            return new[]
            {
                new SearchDetails(a.StartIndex, b.StartIndex - a.StartIndex),
                new SearchDetails(b.EndIndex + 1, a.EndIndex - b.EndIndex)
            };
        }

        public override string ToString()
        {
            return string.Format("[{0}..{1}]", StartIndex, EndIndex);
        }
    }
}
