/*
 * Event data that passes an HttpWebResponse to handlers.
 */
using System;
using System.Net;

namespace Galvitix.Core.Providers.Photobucket.Impl.Events
{
    class HttpWebResponseEventArgs : EventArgs
    {
        public HttpWebResponse Response { get; set; }
    }
}
