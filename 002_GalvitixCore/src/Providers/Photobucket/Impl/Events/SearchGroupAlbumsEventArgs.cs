/*
 * Passes the outcome of a group album search to event handlers: whether it succeeded, a status
 * text and the groups found.
 */
using System;
using System.Collections.Generic;

namespace Galvitix.Core.Providers.Photobucket.Impl.Events
{
    internal class SearchGroupAlbumsEventArgs 
        : EventArgs
    {
        #region Public properties

        public string StatusDescription { get; set; }

        public bool Succeeded { get; set; }

        public IEnumerable<PhotobucketGroup> Groups { get; set; }
        
        #endregion
    }
}
