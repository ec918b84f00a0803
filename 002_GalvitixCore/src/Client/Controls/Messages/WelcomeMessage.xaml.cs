/*
 * Starts the show-on-startup box from the saved search setting and, when the box changes, passes
 * its new state on as a plain bool.
 */
using System.Windows;
using Galvitix.Core.Settings.App;

namespace Galvitix.Core.Client.Controls.Messages
{
    /// <summary>
    /// Interaction logic for WelcomeMessage.xaml
    /// </summary>
    internal partial class WelcomeMessage
    {
        public WelcomeMessage()
        {
            InitializeComponent();
            chkShowOnStartup.IsChecked = AppSettings.Search.ShowWelcomeMessageOnStartup;
        }

        private void ShowOnStartup_Changed(object sender, RoutedEventArgs e)
        {
            // A null IsChecked counts as unchecked.
            FireShowWelcomeMessageOnStartup(chkShowOnStartup.IsChecked == true);
        }
    }
}
