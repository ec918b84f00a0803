/*
 * Keeps a shared, lock-guarded history of up to five searches as WPF menu items, newest first.
 * m_selectedIndex marks the current entry, and only that item is checked. AddSearch removes
 * entries newer than the current selection and disposes their SearchManagers. It then puts the new
 * search in front as current and drops the oldest past the limit. Back, Forward and
 * GetSpecificItem move the selection and return a SearchHistory with the chosen manager and two
 * end-of-list flags.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media;
using Galvitix.Core.Providers;
using System.Windows;
using Galvitix.Core.Logging;

namespace Galvitix.Core.Search
{
    internal static class SearchHistoryManager
    {
        /// <summary>
        /// Index 0 is the newest search and the last index the oldest. Each item's Tag holds its
        /// SearchManager.
        /// </summary>
        private readonly static ObservableCollection<MenuItem> m_menuItems = new ObservableCollection<MenuItem>();
        private readonly static object m_lock = new object();
        private const int HISTORY_COUNT = 5;
        /// <summary>
        /// Position of the current search in m_menuItems; 0 is the newest.
        /// </summary>
        private static int m_selectedIndex = 0;

        public static ObservableCollection<MenuItem> MenuItems
        {
            get
            {
                return m_menuItems;
            }
        }

        /// <summary>
        /// Builds a menu row with a 20 by 20 provider icon and a QueryForDisplay header. It is
        /// checkable so SetChecked can mark the current entry.
        /// </summary>
        private static MenuItem BuildMenuItem(SearchManager searchManager)
        {
            Image image = new Image();
            image.Width = 20;
            image.Height = 20;
            image.Source = (ImageSource)searchManager.ProviderType.Icon;
            image.Margin = new Thickness(8, 0, 8, 0);
            image.Stretch = Stretch.Uniform;
            image.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            MenuItem menuItem = new MenuItem();
            menuItem.Tag = searchManager;
            menuItem.Icon = image;
            menuItem.Header = searchManager.QueryForDisplay;
            menuItem.Height = 25;
            menuItem.FontSize = 12;
            menuItem.FontFamily = new FontFamily("Segoe UI");
            menuItem.IsCheckable = true;

            return menuItem;
        }

        /// <summary>
        /// Matches by reference, so a different manager with the same query is not found. Returns
        /// -1 when absent.
        /// </summary>
        private static int FindSearchManagerIndex(SearchManager searchManager)
        {
            lock (m_lock)
            {
                for (int i = 0; i < m_menuItems.Count; i++)
                {
                    SearchManager sm = (SearchManager)m_menuItems[i].Tag;
                    if (object.ReferenceEquals(searchManager, sm))
                    {
                        return i;
                    }
                }
                return -1;
            }
        }

        /// <summary>
        /// Checks only the item at m_selectedIndex and unchecks all the others.
        /// </summary>
        private static void SetChecked()
        {
            lock (m_lock)
            {
                for (int i = 0; i < m_menuItems.Count; i++)
                {
                    m_menuItems[i].IsChecked = (i == m_selectedIndex);
                }
            }
        }

        public static bool AddSearch(SearchManager searchManager)
        {
            lock (m_lock)
            {
                // Drops every entry newer than the current one and disposes its manager. Example:
                // with A,B,C,D and C selected (index 2), A and B are removed, leaving C,D before
                // the new search is inserted.
                if (m_selectedIndex > 0)
                {
                    for (int i = 0; i < m_selectedIndex; i++)
                    {
                        SearchManager sm = (SearchManager)m_menuItems[0].Tag;
                        m_menuItems.RemoveAt(0);
                        sm.Dispose();
                    }
                }

                m_menuItems.Insert(0, BuildMenuItem(searchManager));

                // Each call inserts one entry, so removing only the last (oldest) keeps the count
                // at five or fewer.
                if (m_menuItems.Count > HISTORY_COUNT)
                {
                    int index = m_menuItems.Count - 1;

                    SearchManager sm = (SearchManager)m_menuItems[index].Tag;
                    m_menuItems.RemoveAt(index);
                    sm.Dispose();
                }


                m_selectedIndex = 0;

                SetChecked();

                // Return false if this is the first item in the list
                return (m_menuItems.Count > 1);
            }
        }

        /// <summary>
        /// Moves one step toward older searches, clamped at the oldest. Example: with three entries
        /// and index 2 selected, the index stays at 2 and the same manager is returned again. The
        /// flags are true at the oldest and newest ends respectively. An empty list gives a null
        /// manager with both flags true.
        /// </summary>
        public static SearchHistory Back()
        {
            lock (m_lock)
            {
                int count = m_menuItems.Count;
                if (count == 0)
                {
                    return new SearchHistory(null, true, true);
                }

                // we checked if we should be there
                m_selectedIndex++;

                // Double check that we didn't exceed the count, mainly because of the assumption
                if (m_selectedIndex > count - 1)       // index
                {
                    m_selectedIndex = count - 1;       // index
                }

                SetChecked();

                SearchManager searchManager = (SearchManager)m_menuItems[m_selectedIndex].Tag;

                // Return back and forward
                return new SearchHistory(searchManager, m_selectedIndex == (count - 1), m_selectedIndex == 0);
            }
        }

        /// <summary>
        /// Mirror of Back toward newer searches, clamped at index 0.
        /// </summary>
        public static SearchHistory Forward()
        {
            lock (m_lock)
            {
                int count = m_menuItems.Count;
                if (count == 0)
                {
                    return new SearchHistory(null, true, true);
                }

                // we checked if we should be there
                m_selectedIndex--;

                // Double check that we didn't exceed the count, mainly because of the assumption
                if (m_selectedIndex < 0)
                {
                    m_selectedIndex = 0;
                }

                SetChecked();

                SearchManager searchManager = (SearchManager)m_menuItems[m_selectedIndex].Tag;

                // Return back and forward
                return new SearchHistory(searchManager, m_selectedIndex == (count - 1), m_selectedIndex == 0);
            }
        }

        /// <summary>
        /// When the manager is absent, logs an error and returns the empty result without changing
        /// the selection.
        /// </summary>
        public static SearchHistory GetSpecificItem(SearchManager searchManager)
        {
            lock (m_lock)
            {
                int index = FindSearchManagerIndex(searchManager);
                if (index == -1)
                {
                    if (Log.Error())
                    {
                        Log.Error("SearchHistoryManager was asked for a spcific manager but it wasn't found");
                    }

                    return new SearchHistory(null, true, true);
                }

                m_selectedIndex = index;

                SetChecked();

                return new SearchHistory(searchManager, m_selectedIndex == m_menuItems.Count - 1, m_selectedIndex == 0);
            }
        }
    }
}
