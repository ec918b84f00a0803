using System.Windows;
using Galvitix.Core.Providers;

namespace Galvitix.Core.Client.Controls.Messages
{
    /// <summary>
    /// Interaction logic for NoResultsFoundMessage.xaml
    /// </summary>
    internal partial class NoResultsFoundMessage
    {
        /// <param name="noMoreResults">Whether earlier results of the query were found, so there
        /// are only no more of them</param>
        /// <param name="isAdvancedSearch">Whether the search had advanced options, which may be
        /// reset; otherwise they are offered</param>
        public NoResultsFoundMessage(string query, ProviderType providerType, bool noMoreResults, bool isAdvancedSearch)
        {
            InitializeComponent();

            imgProviderLogo.Source = providerType.Logo;
            txtProviderDisplayName.Text = providerType.DisplayName;
            txtQuery.Text = query;
            txtNoResults.Text = noMoreResults ? "No more results were found for " : "No results were found for ";

            txtAdvancedSearch.Visibility = !isAdvancedSearch && providerType.HasAdvancedSearch ? Visibility.Visible : Visibility.Collapsed;
            txtResetSearchOptions.Visibility = isAdvancedSearch ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
