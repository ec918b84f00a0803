/*
 * Builds a share link for a picture from a per-target URL template and opens it in the browser.
 * The static constructor fills the template table once. Share formats the chosen template with the
 * picture's URL and title. A target without a template is ignored. Exceptions from formatting and
 * from opening the browser are logged and not rethrown.
 */
namespace Galvitix.Core.Utils
{
    using System;
    using System.Collections.Generic;
    using Galvitix.Core.Logging;
    using Galvitix.Core.Pictures;

    internal static class ShareUtil
    {
        /// <summary>
        /// Maps each share target to a format string. {0} is replaced by the picture URL and {1},
        /// where present, by its title.
        /// </summary>
        private static readonly Dictionary<ShareTo, string> m_shareUrls;

        static ShareUtil()
        {
            m_shareUrls = new Dictionary<ShareTo, string>();
            m_shareUrls.Add(ShareTo.Digg, "http://digg.com/submit?url={0}&title={1}&media=image");
            m_shareUrls.Add(ShareTo.Facebook, "http://www.facebook.com/sharer.php?u={0}&t={1}");
            m_shareUrls.Add(ShareTo.Delicious, "http://www.delicious.com/post?url={0}&title={1}");
            m_shareUrls.Add(ShareTo.Bebo, "http://www.bebo.com/c/share?Url={0}&Title={1}");
            m_shareUrls.Add(ShareTo.StumbleUpon, "http://www.stumbleupon.com/submit?url={0}&title={1}");
            m_shareUrls.Add(ShareTo.Furl, "http://www.furl.net/store?s=f&to=0&u={0}&ti={1}");
            m_shareUrls.Add(ShareTo.Live, "https://favorites.live.com/quickadd.aspx?marklet=1&mkt=en-us&url={0}&title={1}");
            m_shareUrls.Add(ShareTo.Magnolia, "http://ma.gnolia.com/bookmarklet/add?url={0}&title={1}");
            m_shareUrls.Add(ShareTo.Technorati, "http://technorati.com/faves/?add={0}&title={1}");
            m_shareUrls.Add(ShareTo.Yahoo, "http://myweb.yahoo.com/myresults/bookmarklet?u={0}&t={1}");
            m_shareUrls.Add(ShareTo.Mixx, "http://www.mixx.com/submit?page_url={0}");
            m_shareUrls.Add(ShareTo.Reddit, "http://www.reddit.com/submit?url={0}");
            m_shareUrls.Add(ShareTo.GoogleBookmarks, "http://www.google.com/bookmarks/mark?op=add&bkmk={0}&title={1}");
            m_shareUrls.Add(ShareTo.MySpace, "http://www.myspace.com/index.cfm?fuseaction=postto&u={0}&t={1}");
            m_shareUrls.Add(ShareTo.Twitter, "http://twitter.com/home?status=Check+this+out:+{0}");
            m_shareUrls.Add(ShareTo.FriendFeed, "http://friendfeed.com/share?url={0}&title={1}");
            m_shareUrls.Add(ShareTo.LinkedIn, "http://www.linkedin.com/shareArticle?mini=true&url={0}&title={1}");
            m_shareUrls.Add(ShareTo.Newsvine, "http://www.newsvine.com/_tools/seed&save?u={0}&h={1}");
            m_shareUrls.Add(ShareTo.Pownce, "http://pownce.com/send/link?url={0}&note_body={1}");
        }

        /// <summary>
        /// Returns without action for a target that has no template. The switch decides for each
        /// target which values are URL-encoded and which are passed. Digg and the default case
        /// encode both URL and title. Reddit gets only the encoded URL. Mixx and Twitter get the
        /// URL as is. If formatting throws, url stays null and the second try opens nothing.
        /// </summary>
        public static void Share(Picture picture, ShareTo shareTo)
        {
            if (!m_shareUrls.ContainsKey(shareTo))
            {
                return;
            }

            // Encode our url.
            string url = null;
            try
            {
                switch (shareTo)
                {
                    case ShareTo.Digg:
                        url = string.Format(m_shareUrls[shareTo], HttpUtility.UrlEncode(picture.Url), HttpUtility.UrlEncode(picture.Title));
                        break;
                    case ShareTo.Mixx:
                        url = string.Format(m_shareUrls[shareTo], picture.Url);
                        break;
                    case ShareTo.Reddit:
                        url = string.Format(m_shareUrls[shareTo], HttpUtility.UrlEncode(picture.Url));
                        break;
                    case ShareTo.Twitter:
                        url = string.Format(m_shareUrls[shareTo], picture.Url);
                        break;
                    default:
                        url = string.Format(m_shareUrls[shareTo], HttpUtility.UrlEncode(picture.Url), HttpUtility.UrlEncode(picture.Title));
                        break;
                }
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error(string.Format("Exception caught while trying to generate share url for picture '{0}' to {1}.", picture.Url, EnumUtil.EnumToString(shareTo)), ex);
                }
            }

            try
            {
                // A blank url, left by a failed format, skips opening the browser.
                if (!StringUtil.IsWhitespaceOrNullOrBlank(url))
                {
                    BrowserUtil.OpenUrl(url);
                }
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error(string.Format("Exception caught whilte trying to share picture '{0}' to {1}.", picture.Url, EnumUtil.EnumToString(shareTo)), ex);
                }
            }
        }
    }
}
