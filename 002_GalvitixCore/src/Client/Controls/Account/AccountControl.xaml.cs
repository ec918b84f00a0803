/*
 * Code-behind for a custom control whose XAML holds a placeholder named contentControl that shows
 * whatever content a caller supplies.
 */
using System.Windows;
using System.Windows.Controls;

namespace Galvitix.Core.Client.Controls.Account
{
    /// <summary>
    /// Interaction logic for AccountControl.xaml
    /// </summary>
    internal partial class AccountControl : CustomControl
    {
        public AccountControl()
        {
            InitializeComponent();
		}

        /// <summary>
        /// Write-only: an assigned control goes straight into the placeholder and cannot be read
        /// back here.
        /// </summary>
        public Control Content
        {
            set { contentControl.Content = value; }
        }
    }
}
