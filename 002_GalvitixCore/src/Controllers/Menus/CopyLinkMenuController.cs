/*
 * Builds the two texts a user can copy for a picture, the plain image URL and an HTML snippet, and
 * copies the chosen one to the clipboard. The snippet holds the image, a title link, an owner
 * credit and a banner. The constructor creates the menu control and subscribes to its events.
 * SetPicture must run before a copy, because CopyLinkMenu_CopyLink reads from the link table that
 * SetPicture fills. Each link copy then runs a logging web service chosen by link type, and an
 * image copy is only passed on through CopyImageToClipboard.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows;

using Galvitix.Core.Client.Menus;

using Galvitix.Core.Logging;
using Galvitix.Core.Pictures;
using Galvitix.Core.Utils;
using Size = Galvitix.Core.Pictures.Size;

namespace Galvitix.Core.Controllers.Menus
{
    /// <summary>
    /// Handles file copying and providing link to the picture and behaviors relating the copy button and such
    /// </summary>
    internal class CopyLinkMenuController
    {
        // Constants

        private const string HTML_LINK_FORMAT =
            @"<div style=""font-family: verdana; font-size: 14px"">
    <div>
    	<img alt=""{0}"" src=""{1}"" border=""0""/>
  	</div>
  	<div>
	    <small>
	        <a href=""{2}""><strong>{3}</strong></a> {4} <a href=""{5}""><strong>{6}</strong></a>
	    </small>
  	</div>
  	<div style=""margin-top: 5px; font-size: 14px"">
  		<div style=""float: left; margin-top: 3px"">
            <small>* Found with</small>
  		</div>
  		<div style=""float: left; margin-left: 5px"">
  			<a target=""_blank"" href=""{7}"" linkindex=""124"" set=""yes"">
                <img alt=""Plus! Image logo"" width=""90px"" height=""23px"" style=""border: 0px;"" src=""http://api.images-finder.example/img/logo_small.png""/>
            </a>
  		</div>
  	</div>
</div>";

        // Fields

        private readonly CopyLinkMenu m_copyLinkMenu;

        /// <summary>
        /// Maps each copy type to its text. It is null until the first SetPicture call, so a copy
        /// before then fails the lookup inside the try and is only logged.
        /// </summary>
        private Dictionary<CopyLinkMenu.CopyLinkType, string> m_links;

        // Properties

        /// <summary>
        /// Gets the related CopyLinkMenu control for this controller
        /// </summary>
        public CopyLinkMenu CopyLinkMenu
        {
            get { return m_copyLinkMenu; }
        }

        /// <summary>
        /// Fired when the user wishes to copy the image
        /// </summary>
        public event Action CopyImageToClipboard;

        // Algorithmica

        /// <summary>
        /// Constructs a new CopyLink menu controller
        /// </summary>
        public CopyLinkMenuController()
        {
            // The menu control is owned by this controller and exposed through the CopyLinkMenu
            // property; its two events are wired once, for the controller's lifetime.
            m_copyLinkMenu = new CopyLinkMenu();
            m_copyLinkMenu.CopyLink += CopyLinkMenu_CopyLink;
            m_copyLinkMenu.CopyImage += CopyLinkMenu_CopyImage;
        }
        // Algorithmica

        /// <summary>
        /// Sets the preview links for the supplied picture and size
        /// </summary>
        /// <param name="picture"></param>
        /// <param name="size"></param>
        public void SetPicture(Picture picture, Size size)
        {   
            // A fresh table is built on each call, so no link from a previous picture is left
            // behind.
            m_links = new Dictionary<CopyLinkMenu.CopyLinkType, string>();

            // The plain link is the URL of the chosen size, not the picture's page URL.
            m_links.Add(CopyLinkMenu.CopyLinkType.Plain, picture[size].Url);

            // prepare preview text
            string title = picture.Title;
            string imageUrl = picture[size].Url;
            string linkUrl = picture.Url;
            string linkTitle = picture.Title;
            // By default the credit reads "from" followed by the picture's page URL, linked to
            // that page. The branches below may replace parts of this.
            string linkPreambleText = "from";
            string ownerUrl = picture.Url;
            string ownerName = picture.Url;
            string bannerUrl = WebUtil.WebsiteUrl;

            // Only the link text falls back to "Image"; the alt text in title keeps the blank
            // value.
            if (StringUtil.IsWhitespaceOrNullOrBlank(linkTitle))
            {
                linkTitle = "Image";
            }

            // Only the first matching branch applies. An owner with a name and URL gives "by name"
            // linked to the owner page. A name alone keeps the link to the picture page. Otherwise
            // a short URL replaces the shown text, or a local file is credited to its folder. Only
            // when none of these apply is a long page URL shortened.
            if (picture.Owner != null && picture.Owner.UserName != null && picture.Owner.Url != null)
            {
                linkPreambleText = "by";
                ownerUrl = picture.Owner.Url;
                ownerName = picture.Owner.UserName;
            }
            else if (picture.Owner != null && picture.Owner.UserName != null)
            {
                linkPreambleText = "by";
                ownerName = picture.Owner.UserName;
            }
            else if (picture.ShortUrl != null)
            {
                ownerName = picture.ShortUrl;
            }
            else if (picture.IsLocal)
            {
                imageUrl = "file:///" + picture[size].Url;
                linkUrl = "file:///" + picture[size].Url;

                ownerName = Path.GetDirectoryName(picture.Url);
                ownerUrl = "file:///" + ownerName;
            }
            else if (ownerName.Length > 70)
            {
                // A 100-character URL is shown as its first 70 characters plus "...", 73 in all,
                // while ownerUrl keeps the full address.
                ownerName = ownerName.Substring(0, 70) + "...";
            }

            // Every value is HTML-encoded and fills placeholders {0} to {7} in this order, so an
            // ampersand or quote in a title or URL stays text instead of markup.
            m_links.Add(CopyLinkMenu.CopyLinkType.Html, string.Format(
                HTML_LINK_FORMAT,
                        WebUtility.HtmlEncode(title),
                        WebUtility.HtmlEncode(imageUrl),
                        WebUtility.HtmlEncode(linkUrl),
                        WebUtility.HtmlEncode(linkTitle),
                        WebUtility.HtmlEncode(linkPreambleText),
                        WebUtility.HtmlEncode(ownerUrl),
                        WebUtility.HtmlEncode(ownerName),
                        WebUtility.HtmlEncode(bannerUrl)));

            // Pushes both texts to the menu so it can show them as previews.
            foreach (KeyValuePair<CopyLinkMenu.CopyLinkType, string> keyPair in m_links)
            {
                m_copyLinkMenu.SetPreviewCode(keyPair.Key, keyPair.Value);
            }
        }
        // Event Handlers


        private void CopyLinkMenu_CopyImage()
        {
            // With no subscriber, clicking copy image does nothing.
            if (CopyImageToClipboard != null)
            {
                CopyImageToClipboard();
            }
        }

        /// <summary>
        /// Copies the supplied link to the clipboard, and notifies the server of the copy
        /// </summary>
        /// <param name="linkType"></param>
        private void CopyLinkMenu_CopyLink(CopyLinkMenu.CopyLinkType linkType)
        {
            try
            {
                // A clipboard failure is caught and logged, so the logging web service below still
                // runs.
                Clipboard.SetText(m_links[linkType]);
            }
            catch (Exception ex)
            {
                if (Log.Error())Log.Error("Exception caught while trying to set link type " + linkType.EnumToString() + " to clipboard", ex);
                // The second lookup has its own try, because a missing key or a null table throws
                // again here; that exception is swallowed.
                try
                {
                    if (Log.Error()) Log.Error("Link: {0}", m_links[linkType]);
                }
                catch { }
            }

            Web.WebService.WebService webService;

            // The Html type runs LogCopyHTML and every other type runs LogCopyLink, whether or not
            // the clipboard call succeeded.
            if (linkType == CopyLinkMenu.CopyLinkType.Html)
            {
                webService = new Web.WebService.Logs.LogCopyHTML();
            }
            else
            {
                webService = new Web.WebService.Logs.LogCopyLink();
            }

            webService.ExecuteBulk();
        }
    }
}
