/*
 * Maps DreamstimeSearchOptions to and from the control's widgets: an exclude-query text box and
 * two pairs of radio buttons, one for ordering and one for search mode. Each read of SearchOptions
 * builds a new options object from the current widget state. The setter accepts any
 * ProviderSearchOptions. For null or any other type it loads a default-constructed
 * DreamstimeSearchOptions, so the widgets are reset rather than left holding older values. The
 * private SearchMode and OrderBy properties translate between the enum values and the radio
 * buttons.
 */
using Galvitix.Core.Providers;
using Galvitix.Core.Providers.Dreamstime;

namespace Galvitix.Core.Client.Controls.SearchOptions
{
    /// <summary>
    /// Interaction logic for DreamstimeSearchOptionsControl.xaml
    /// </summary>
    internal partial class DreamstimeSearchOptionsControl : ProviderSearchOptionsControl
    {
        public DreamstimeSearchOptionsControl()
        {
            InitializeComponent();
        }

        public override ProviderSearchOptions SearchOptions
        {
            get
            {
                return new DreamstimeSearchOptions
                           {
                               ExcludeQuery = txtExcludeQuery.Text,
                               OrderBy = OrderBy,
                               SearchMode = SearchMode
                           };
            }
            set
            {
                DreamstimeSearchOptions searchOptions;

                // A null value also fails the type test, so both cases take the default branch.
                if (value != null && value is DreamstimeSearchOptions)
                {
                    searchOptions = (DreamstimeSearchOptions)value;
                }
                else
                {
                    searchOptions = new DreamstimeSearchOptions();                    
                }

                txtExcludeQuery.Text = searchOptions.ExcludeQuery;
                OrderBy = searchOptions.OrderBy;
                SearchMode = searchOptions.SearchMode;
            }
        }

        private DreamstimeSearchMode SearchMode
        {
            get
            {
                // IsChecked is a nullable bool, so comparing with true treats null (indeterminate)
                // as unchecked.
                if (rdbAll.IsChecked == true)
                {
                    return DreamstimeSearchMode.All;
                }

                if (rdbAny.IsChecked == true)
                {
                    return DreamstimeSearchMode.Any;
                }

                // When neither button is checked, the mode reads back as All.
                return DreamstimeSearchMode.All;
            }
            set
            {
                // Clears both buttons first; a value matching neither case leaves both unchecked,
                // which the getter then reads as All.
                rdbAll.IsChecked = false;
                rdbAny.IsChecked = false;

                switch (value)
                {
                    case DreamstimeSearchMode.All:
                        rdbAll.IsChecked = true;
                        break;

                    case DreamstimeSearchMode.Any:
                        rdbAny.IsChecked = true;
                        break;
                }
            }
        }

        private DreamstimeOrderBy OrderBy
        {
            get
            {
                if (rdbDefault.IsChecked == true)
                {
                    return DreamstimeOrderBy.Default;
                }

                if (rdbDownloads.IsChecked == true)
                {
                    return DreamstimeOrderBy.Downloads;
                }

                // When neither button is checked, the order reads back as Default.
                return DreamstimeOrderBy.Default;
            }
            set
            {
                // Clears both buttons first; a value matching neither case leaves both unchecked,
                // which the getter then reads as Default.
                rdbDefault.IsChecked = false;
                rdbDownloads.IsChecked = false;

                switch (value)
                {
                    case DreamstimeOrderBy.Default:
                        rdbDefault.IsChecked = true;
                        break;

                    case DreamstimeOrderBy.Downloads:
                        rdbDownloads.IsChecked = true;
                        break;
                }
            }
        }
    }
}
