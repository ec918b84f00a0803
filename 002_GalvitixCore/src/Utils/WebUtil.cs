/*
 * Holds fixed product URLs and contact addresses plus a User-Agent string, all set once in the
 * static constructor. It also configures WebRequest.DefaultWebProxy from the app settings.
 */
namespace Galvitix.Core.Utils
{
    using System;
    using System.Net;
    using Galvitix.Core.Logging;
    using Galvitix.Core.Settings.App;
    using Galvitix.Core.Web;

    internal static class WebUtil
    {
        public static string UserAgent { get; private set; }
        public static string WebsiteUrl { get; private set; }
        public static string FeedbackUrl { get; private set; }
        public static string SupportEmail { get; private set; }
        public static string FeedbackEmail { get; private set; }
        public static string WebServiceUrl { get; private set; }
        public static string TermsOfServiceUrl { get; private set; }
        public static string LocalWebServiceUrl { get; private set; }

        static WebUtil()
        {
            // The User-Agent consists of the product name, the current version and the OS version
            // string, and ends with "; ".
            UserAgent = string.Format("Dalmevo {0}; {1}; ", VersionUtil.CurrentVersion, Environment.OSVersion.VersionString);
            WebsiteUrl = "http://www.Dalmevo.example/";
            FeedbackUrl = "http://feedback.Dalmevo.example/";
            SupportEmail = "support@Dalmevo.example";
            FeedbackEmail = "feedback@Dalmevo.example";
            WebServiceUrl = "http://api.Dalmevo.example/";
            TermsOfServiceUrl = "http://Dalmevo.example/terms.html";
            LocalWebServiceUrl = "http://local.api.Dalmevo.example/";
        }

        /// <summary>
        /// Sets the default web proxy depending on app settings and OS settings.
        /// </summary>
        public static void SetDefaultWebProxy()
        {
            if (AppSettings.General.UseProxyServer)
            {
                string proxyString = string.Empty;

                try
                {
                    proxyString = string.Format("{0}:{1}", AppSettings.General.ProxyAddress, AppSettings.General.ProxyPort);

                    if (!proxyString.Contains("://"))
                    {
                        proxyString = "http://" + proxyString;
                    }

                    WebRequest.DefaultWebProxy = new WebProxy(proxyString);
                }
                catch (Exception ex)
                {
                    if (Log.Error())
                    {
                        Log.Error(string.Format("Exception caught while trying to set WebRequest.DefaultWebProxy to a proxy with address '{0}'. Defaulting to system proxy instead", proxyString), ex);
                    }

                    WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
                }
            }
            else
            {
                WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
            }
        }
    }
}
