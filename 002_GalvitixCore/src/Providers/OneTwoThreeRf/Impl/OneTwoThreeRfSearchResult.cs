using System.Collections.Generic;

namespace Galvitix.Core.Providers.OneTwoThreeRf.Impl
{
    /// <summary>
    /// Search result for 123RF provider
    /// </summary>
    internal class OneTwoThreeRfSearchResult
    {
        /// <summary>
        /// TotalResults returned from the search
        /// </summary>
        public int TotalResults {get;set;}
        /// <summary>
        /// Images returned from the search
        /// </summary>
        public List<OneTwoThreeRfImage> Images {get;set;}
        
        /// <summary>
        /// Initialize OneTwoThreRfSearchResult 
        /// </summary>
        public OneTwoThreeRfSearchResult()
        {
            // Images is never null on a new instance, so callers can add to it or loop over it
            // without a check.
            Images = new List<OneTwoThreeRfImage>();
        }
    }
}
