/*
 * Fills the message with the given provider type's logo and display name, and shows the
 * advanced-search text only when that provider has advanced search, collapsing it otherwise.
 */
using System.Windows;
using Galvitix.Core.Providers;

namespace Galvitix.Core.Client.Controls.Messages
{
    /// <summary>
    /// Interaction logic for CurrentProviderMessage.xaml
    /// </summary>
    internal partial class CurrentProviderMessage
    {
        public CurrentProviderMessage(ProviderType providerType)
        {
            InitializeComponent();

            imgProviderLogo.Source = providerType.Logo;
            txtProviderDisplayName.Text = providerType.DisplayName;
            txtAdvancedSearch.Visibility = providerType.HasAdvancedSearch ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
