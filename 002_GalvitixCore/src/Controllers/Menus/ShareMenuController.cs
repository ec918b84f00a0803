namespace Galvitix.Core.Controllers.Menus
{
    using System;
    using Client.Menus;
    using Pictures;
    using Utils;

    using Galvitix.Core.Web.WebService.Logs;

    /// <summary>
    /// Share menu controller.
    /// </summary>
    internal class ShareMenuController
    {
        /// <summary>
        /// Picture to share.
        /// </summary>
        private Picture m_picture;

        /// <summary>
        /// Share menu.
        /// </summary>
        private readonly ShareMenu m_shareMenu;

        /// <summary>
        /// Occurs when want to share via email occurs. (Should be handled by client).
        /// </summary>
        public event System.Action ShareViaEmail;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShareMenuController"/> class.
        /// </summary>
        public ShareMenuController()
        {
            m_shareMenu = new ShareMenu();
            m_shareMenu.Share += ShareMenu_Share;
            m_shareMenu.ShareViaEmail += ShareMenu_ShareViaEmail;
        }

        /// <summary>
        /// Sets the picture.
        /// </summary>
        /// <value>
        /// The picture.
        /// </value>
        public Picture Picture
        {
            set
            {
                m_picture = value;
                // Web sharing is offered only for pictures that are not local; the setter reads
                // value.IsLocal, so assigning null throws.
                m_shareMenu.IsWebShareEnabled = !value.IsLocal;
            }
        }

        /// <summary>
        /// Gets the share menu.
        /// </summary>
        /// <value>
        /// The share menu.
        /// </value>
        public ShareMenu ShareMenu
        {
            get
            {
                return m_shareMenu;
            }
        }

        /// <summary>
        /// Share picture event handler.
        /// </summary>
        /// <param name="shareTo">The share to.</param>
        private void ShareMenu_Share(ShareTo shareTo)
        {
            // Sharing runs before logging, so a share that throws is never logged; m_picture must
            // have been set through Picture first, or this is null.
            ShareUtil.Share(m_picture, shareTo);
            // The share log is built from the preview-size URL, so the indexer must have an entry
            // for PreviewSize, or this line fails after the share itself has already run.
            var log = new LogShare(m_picture.ProviderType.DisplayName, m_picture[m_picture.PreviewSize].Url, EnumUtil.EnumToString(shareTo));
            log.ExecuteBulk();
        }

        /// <summary>
        /// Share via email.
        /// </summary>
        private void ShareMenu_ShareViaEmail()
        {
            if (ShareViaEmail != null)
            {
                // The e-mail share is passed on to the client only when a handler is attached;
                // with no subscriber the menu choice does nothing.
                ShareViaEmail();
            }
        }
    }
}
