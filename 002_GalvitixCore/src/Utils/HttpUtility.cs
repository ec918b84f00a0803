using System.Net;

namespace Galvitix.Core.Utils
{
    /// <summary>
    /// URL and HTML encoding, without a reference to System.Web.
    /// </summary>
    internal static class HttpUtility
    {
        public static string UrlEncode(string str)
        {
            return WebUtility.UrlEncode(str);
        }

        public static string UrlDecode(string str)
        {
            return WebUtility.UrlDecode(str);
        }

        public static string HtmlDecode(string str)
        {
            return WebUtility.HtmlDecode(str);
        }
    }
}
