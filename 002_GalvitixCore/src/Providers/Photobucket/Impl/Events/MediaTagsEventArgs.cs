using System;
using System.Collections.Generic;

namespace Galvitix.Core.Providers.Photobucket.Impl.Events
{
    /// <summary>
    /// Result of a media tags request; when Succeeded is false, StatusDescription describes the
    /// failure.
    /// </summary>
    internal class MediaTagsEventArgs : EventArgs
    {
        public bool Succeeded { get; set; }
        public string StatusDescription { get; set; }
        public IEnumerable<PhotobucketMediaTag> Content { get; set; }
    }
}
