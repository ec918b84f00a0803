/*
 * Opens a URL with the system's default handler through AsyncHelper.FireAndForget, so OpenUrl
 * returns without waiting. Failures are handled inside the background call and never reach the
 * caller.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web;

using Galvitix.Core.Logging;

namespace Galvitix.Core.Utils
{
    internal static class BrowserUtil
    {
        public static void OpenUrl(string url)
        {
            AsyncHelper.FireAndForget(new Action<string>(OpenUrlAsync), url);
        }

        private static void OpenUrlAsync(string url)
        {
            // A Win32Exception, such as when no program is registered for the URL, is ignored with
            // no logging and no fallback.
            try
            {
                Process.Start(url);
            }
            catch (Win32Exception)
            {
            }
            catch (Exception ex)
            {
                // Any other failure is logged and retried by starting iexplore.exe with the URL as
                // its argument; if that also fails, it is only logged.
                if (Log.Error())
                {
                    Log.Error(string.Format("Failed opening url in browser: {0}. Attempting to open in Internet Explorer", url), ex);
                }

                try
                {
                    Process.Start("iexplore.exe", url);
                }
                catch (Exception exc)
                {
                    if (Log.Error())
                    {
                        Log.Error(string.Format("Failed opening url in internet explorer: {0}", url), exc);
                    }
                }
            }
        }
    }
}
