using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Galvitix.Core.Providers;

namespace Galvitix.Core.Client.Controls.Messages
{
    /// <summary>
    /// Interaction logic for SearchingMessage.xaml
    /// </summary>
    internal partial class SearchingMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SearchingMessage"/> class.
        /// </summary>
        public SearchingMessage(string searchQuery, ProviderType providerType)
        {
            // Must run before the setters below, which write into txtSearchQuery, imgProviderLogo
            // and txtProviderDisplayName. Those fields are only assigned once the XAML is loaded.
            InitializeComponent();

            SearchQuery = searchQuery;
            ProviderType = providerType;

            // The spinner runs from construction until Dispose stops it, so the owner has to
            // dispose this message when the search ends.
            spinner.Start();
        }

        /// <summary>
        /// Sets the search query.
        /// </summary>
        public string SearchQuery
        {
            // Write-only. The query is not kept and only ends up in the bold run of the text.
            set { txtSearchQuery.Text = value; }
        }

        /// <summary>
        /// Sets the type of the provider.
        /// </summary>
        public ProviderType ProviderType
        {
            set
            {
                imgProviderLogo.Source = (ImageSource)value.Logo;
                txtProviderDisplayName.Text = value.DisplayName;
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public override void Dispose()
        {
            spinner.Stop();

            base.Dispose();
        }
    }
}
