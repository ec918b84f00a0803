using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Galvitix.Core.Logging;
using Galvitix.Core.Search;

namespace Galvitix.Core.Client.Menus
{
    /// <summary>
    /// A <see cref="ContextMenu"/> that shows the search history as <see cref="MenuItem"/> 
    /// </summary>
    internal partial class SearchHistoryMenu
    : ContextMenu
    {
        private readonly Style m_glowMenuItemStyle;

        /// <summary>
        /// Event notifies listeners when a searchmanager's state has been set
        /// </summary>
        public event Action<SearchManager> SearchManagerClicked;

        /// <summary>
        /// Initialize SearchHistoryMenu
        /// </summary>
        public SearchHistoryMenu()
        : base()
        {
            InitializeComponent();
            Style                           = (Style)FindResource(typeof(ContextMenu));
            m_glowMenuItemStyle             = (Style) FindResource("GlowMenuItem");
            // must set in code since this can be potentially null
            ItemsSource                     = SearchHistoryManager.MenuItems;
            // This subscription to a static collection keeps the menu reachable for as long as the
            // collection lives.
            SearchHistoryManager.MenuItems.CollectionChanged += MenuItems_CollectionChanged;
        }

        private void MenuItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // add click listeners to new menu items
            // remove click listeners to deleted menu items
            if (e.NewItems != null)
            {
                // Items already in the collection before this subscription get no style or click
                // handler; only items added later are wired up.
                foreach (MenuItem item in e.NewItems)
                {
                    item.Style = m_glowMenuItemStyle;
                    item.Click += MenuItem_Click;
                }
            }

            if (e.OldItems != null)
            {
                foreach (MenuItem oldItem in e.OldItems)
                {
                    oldItem.Click -= MenuItem_Click;
                }
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // check if anyone cared that we clicked
            if (SearchManagerClicked == null)
            {
                return;
            }

            var menuItem = (MenuItem)sender;

            // Each history item must carry its SearchManager in Tag; otherwise the click is logged
            // and ignored.
            var searchManager = menuItem.Tag as SearchManager;
            if(searchManager == null)
            {
                if(Log.Error())
                {
                    Log.Error("Search history item clicked but couldn't get search manager");   
                }
                return;
            }

            SearchManagerClicked(searchManager);
        }
    }
}
