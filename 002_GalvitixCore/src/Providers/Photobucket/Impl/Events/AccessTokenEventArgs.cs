/*
 * Event data for an access-token result: success flag, status text, OAuth token and secret, and
 * the account's user name, subdomain and home URL.
 */
using System;

namespace Galvitix.Core.Providers.Photobucket.Impl.Events
{
    class AccessTokenEventArgs : EventArgs
    {
        public bool Succeeded { get; set; }
        public string StatusDescription { get; set; }
        public string OAuthToken { get; set; }
        public string OAuthTokenSecret { get; set; }
        public string UserName { get; set; }
        public string SubDomain { get; set; }
        public Uri HomeUrl { get; set; }
    }
}
