/*
 * Adds the user identity and a remaining invitation count to the common web service response for
 * sign-in calls.
 */
using Galvitix.Core.Logging;

namespace Galvitix.Core.Web
{
    internal class WebServiceSignInResponse : WebServiceResponse
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
        public int InvitationsLeft { get; set; }
    }
}
