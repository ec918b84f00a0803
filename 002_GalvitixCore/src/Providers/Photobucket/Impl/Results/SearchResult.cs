namespace Galvitix.Core.Providers.Photobucket.Impl.Results
{
    using System.Collections.Generic;

    /// <summary>
    /// The result of Photobucket search API request.
    /// </summary>
    internal class SearchResult : PhotobucketResult
    {
        /// <summary>
        /// Get or sets the description of the request status.
        /// </summary>
        public string StatusDescription { get; set; }
        
        /// <summary>
        /// Gets or sets the index of the page displayed according to search criteria.
        /// </summary>
        public int Page { get; set; }
       
        /// <summary>
        /// Gets or sets the number of search results per page.
        /// </summary>
        public int PerPage { get; set; }

        /// <summary>
        /// Gets or sets the total number of pages of search results.
        /// </summary>
        public long TotalPages { get; set; }
        
        /// <summary>
        /// Gets or sets the total number of search results.
        /// </summary>
        public long TotalResults { get; set; }

        /// <summary>
        /// Gets or sets the list of the primary media returned by search.
        /// </summary>
        public IList<PhotobucketMedia> PrimaryMedia { get; set; }
        
        /// <summary>
        /// Gets or sets the list of the secondary media returned by search.
        /// </summary>
        public IList<PhotobucketMedia> SecondaryMedia { get; set; }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="SearchResult"/> class.
        /// </summary>
        public SearchResult()
        {
            // Both lists start empty, not null, so a response without media can be enumerated
            // directly. The public setters can still replace them.
            PrimaryMedia = new List<PhotobucketMedia>();
            SecondaryMedia = new List<PhotobucketMedia>();
        }
    }
}
