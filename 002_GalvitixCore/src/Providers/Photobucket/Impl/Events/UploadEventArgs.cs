using System;

namespace Galvitix.Core.Providers.Photobucket.Impl.Events
{
    /// <summary>
    /// Result of an upload; when Succeeded is true, Content is the uploaded media.
    /// </summary>
    internal class UploadEventArgs : EventArgs
    {
        public bool Succeeded { get; set; }
        public string StatusDescription { get; set; }
        public PhotobucketMedia Content { get; set; }
    }
}
