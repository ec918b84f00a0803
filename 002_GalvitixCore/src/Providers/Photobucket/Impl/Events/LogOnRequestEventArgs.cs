/*
 * Event data with a log-on request's success and status text.
 */
using System;

namespace Galvitix.Core.Providers.Photobucket.Impl.Events
{
    class LogOnRequestEventArgs : EventArgs
    {
        public bool Succeeded { get; set; }
        public string StatusDescription { get; set; }
    }
}
