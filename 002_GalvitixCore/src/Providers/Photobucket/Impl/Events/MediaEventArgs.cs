/*
 * Carries the result of a Photobucket media request to handlers: the success flag and status text,
 * paging numbers, the user name and the returned media.
 */
using System;
using System.Collections.Generic;

namespace Galvitix.Core.Providers.Photobucket.Impl.Events
{
    internal class MediaEventArgs : EventArgs
    {
        public bool Succeeded { get; set; }
        public string StatusDescription { get; set; }
        public int Page { get; set; }
        public int PerPage { get; set; }
        public int TotalPages { get; set; }
        public string UserName { get; set; }
        public IEnumerable<PhotobucketMedia> Content { get; set; }
    }
}
