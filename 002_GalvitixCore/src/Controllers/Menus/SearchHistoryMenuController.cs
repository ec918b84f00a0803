using System;
using System.Windows;
using Galvitix.Core.Client.Menus;
using Galvitix.Core.Search;

namespace Galvitix.Core.Controllers.Menus
{
    /// <summary>
    /// Base controller that controls a <see cref="SearchHistoryMenu"/>
    /// Must be wrapped around tracking controllers such as <see cref="StatefulInputMenuController"/>
    /// </summary>
    internal class SearchHistoryMenuController
    {
        /// <summary>
        /// Event notifies listeners when this menu has been closed
        /// </summary>
        public event Action MenuClosed;
        /// <summary>
        /// Event notifies listeners when this menu has been opened
        /// </summary>
        public event Action MenuOpened;
        /// <summary>
        /// Notifies the listeners when a new search history <see cref="SearchManager"/>  has been set
        /// </summary>
        public event Action<SearchManager> SearchManagerChanged;

        private readonly SearchHistoryMenu m_searchHistoryMenu;
        private SearchManager m_currentSearchManager;
        private SearchManager m_newSearchManager;

        /// <summary>
        /// Initialize SearchHistoryMenuController
        /// </summary>
        public SearchHistoryMenuController()
        {
            m_searchHistoryMenu                 = new SearchHistoryMenu();
            m_searchHistoryMenu.Closed          += SearchHistoryMenu_Closed;
            m_searchHistoryMenu.Opened          += SearchHistoryMenu_Opened;
            m_searchHistoryMenu.SearchManagerClicked += SearchHistoryMenu_SearchManagerClicked;
        }


        /// <summary>
        /// Opens/closes the menu
        /// </summary>
        public bool IsOpen
        {
            set
            {
                m_searchHistoryMenu.IsOpen      = value;
            }
        }

        private void SearchHistoryMenu_Opened(object sender, RoutedEventArgs e)
        {
            // Any choice left from an earlier opening is cleared, so closing without a click
            // changes nothing.
            m_newSearchManager                  = null;
            if (MenuOpened != null)
            {
                MenuOpened();
            }
        }

        private void SearchHistoryMenu_Closed(object sender, RoutedEventArgs e)
        {
            if (MenuClosed != null)
            {
                MenuClosed();
            }

            // Picking the search that is already current raises no change event.
            if (m_newSearchManager == null || m_newSearchManager.Equals(m_currentSearchManager))
            {
                return;
            }

            // The current search is updated before listeners run, so a listener that reopens the
            // menu sees the new current search.
            m_currentSearchManager          = m_newSearchManager;

            if (SearchManagerChanged != null)
            {
                SearchManagerChanged(m_newSearchManager);
            }
        }

        private void SearchHistoryMenu_SearchManagerClicked(SearchManager searchManager)
        {
            m_newSearchManager                  = searchManager;
            // The change itself is applied in the Closed handler, so the menu closes before
            // listeners react.
            m_searchHistoryMenu.IsOpen          = false;
        }
    }
}
