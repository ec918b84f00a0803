/*
 * A context menu that turns clicks on its share items into events. The email item raises
 * ShareViaEmail, and each web service item raises Share with its matching ShareTo value through
 * FireShare. IsWebShareEnabled switches all of them on or off together. The menu only reports the
 * choice; acting on it is left to whoever subscribes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Client.Menus
{
    internal partial class ShareMenu
    {
        public event Action ShareViaEmail;
        public event Action<ShareTo> Share;

        public ShareMenu()
        {
            InitializeComponent();
            Style = (Style)FindResource(typeof(ContextMenu));
        }

        /// <summary>
        /// Write-only; it covers all eighteen buttons, the email one included, so turning web
        /// sharing off also blocks sharing by email.
        /// </summary>
        public bool IsWebShareEnabled
        {
            set
            {
                btnEmail.IsEnabled = value;
                btnDigg.IsEnabled = value;
                btnDelicious.IsEnabled = value;
                btnMixx.IsEnabled = value;
                btnReddit.IsEnabled = value;
                btnTechnorati.IsEnabled = value;
                btnFurl.IsEnabled = value;
                btnGoogleBookmarks.IsEnabled = value;
                btnMagnolia.IsEnabled = value;
                btnStubleUpon.IsEnabled = value;
                btnYahoo.IsEnabled = value;
                btnFacebook.IsEnabled = value;
                btnMySpace.IsEnabled = value;
                btnTwitter.IsEnabled = value;
                btnFriendFeed.IsEnabled = value;
                btnLinkedIn.IsEnabled = value;
                btnNewsvine.IsEnabled = value;
                btnPownce.IsEnabled = value;
            }
        }

        /// <summary>
        /// Shared by every service handler below; the null check skips the call when nothing has
        /// subscribed, so a click then does nothing.
        /// </summary>
        private void FireShare(ShareTo shareTo)
        {
            if (Share != null)
            {
                Share(shareTo);
            }
        }

        /// <summary>
        /// Email goes through its own parameterless event rather than Share, so subscribers handle
        /// it apart from the ShareTo services.
        /// </summary>
        private void SendEmail_Click(object sender, RoutedEventArgs e)
        {
            if (ShareViaEmail != null)
            {
                ShareViaEmail();
            }
        }

        /// <summary>
        /// Each service handler below differs only in the ShareTo value it passes; adding a service
        /// means a button wired to a handler like this plus a line in IsWebShareEnabled.
        /// </summary>
        private void Digg_Click(object sender, RoutedEventArgs e)
        {
            FireShare(ShareTo.Digg);
        }

        private void Delicious_Click(object sender, RoutedEventArgs e)
        {
            FireShare(ShareTo.Delicious);
        }

        private void Reddit_Click(object sender, RoutedEventArgs e)
        {
            FireShare(ShareTo.Reddit);
        }

        private void Technorati_Click(object sender, RoutedEventArgs e)
        {
            FireShare(ShareTo.Technorati);
        }

        private void Furl_Click(object sender, RoutedEventArgs e)
        {
            FireShare(ShareTo.Furl);
        }

        private void GoogleBookmarks_Click(object sender, RoutedEventArgs e)
        {
            FireShare(ShareTo.GoogleBookmarks);
        }

        private void Magnolia_Click(object sender, RoutedEventArgs e)
        {
            FireShare(ShareTo.Magnolia);
        }

        private void StumbleUpon_Click(object sender, RoutedEventArgs e)
        {
            FireShare(ShareTo.StumbleUpon);
        }

        private void Yahoo_Click(object sender, RoutedEventArgs e)
        {
            FireShare(ShareTo.Yahoo);
        }

        /// <summary>
        /// Mixx is the third button set in IsWebShareEnabled but is handled here; the order of the
        /// handlers has no effect.
        /// </summary>
        private void Mixx_Click(object sender, RoutedEventArgs e)
        {
            FireShare(ShareTo.Mixx);
        }

        private void Facebook_Click(object sender, RoutedEventArgs e)
        {
            FireShare(ShareTo.Facebook);
        }

        private void MySpace_Click(object sender, RoutedEventArgs e)
        {
            FireShare(ShareTo.MySpace);
        }

        private void Twitter_Click(object sender, RoutedEventArgs e)
        {
            FireShare(ShareTo.Twitter);
        }

        private void FriendFeed_Click(object sender, RoutedEventArgs e)
        {
            FireShare(ShareTo.FriendFeed);
        }

        private void LinkedIn_Click(object sender, RoutedEventArgs e)
        {
            FireShare(ShareTo.LinkedIn);
        }

        private void Newsvine_Click(object sender, RoutedEventArgs e)
        {
            FireShare(ShareTo.Newsvine);
        }

        private void Pownce_Click(object sender, RoutedEventArgs e)
        {
            // Last of the services; like the others it goes through FireShare, so it does nothing
            // when no one has subscribed.
            FireShare(ShareTo.Pownce);
        }
    }
}
