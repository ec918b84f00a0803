/*
 * Event argument bags for Photobucket operations. The first reports a search's status, its paging
 * position and totals, and its media in two sequences; the second reports whether a title lookup
 * succeeded, with the title or an error message.
 */
using System;
using System.Collections.Generic;

namespace Galvitix.Core.Providers.Photobucket.Impl.Events
{
    class SearchCompletedEventArgs : EventArgs
    {
        public string                      StatusDescription { get; set; }
        public bool                        Succeeded         { get; set; }

        public int                         Page              { get; set; }
        public int                         PerPage           { get; set; }
        /// <summary>
        /// The totals are long, while Page and PerPage are int.
        /// </summary>
        public long                        TotalPages        { get; set; }
        public long                        TotalResults      { get; set; }      

        public IEnumerable<PhotobucketMedia> PrimaryMedia      { get; set; }
        public IEnumerable<PhotobucketMedia> SecondaryMedia    { get; set; }
    }

    class GetMediaTitleEventArgs : EventArgs
    {
        public bool   Succeeded    { get; set; }
        public string Title        { get; set; }
        public string ErrorMessage { get; set; }
    }
}
