/*
 * A context menu for tagging a picture. It lists editable tags as checkable items: those already
 * on the picture come first and are checked, and the rest follow unchecked. It also has a text box
 * for typing new tags. Clicking an item raises TagClicked with that item's Tag, while pressing
 * Return or the add button raises AddTags with the raw text and closes the menu. A gray
 * placeholder fills the box each time the menu opens and whenever the box loses focus while blank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Windows.Input;
using System.Windows.Media;
using Galvitix.Core.Favorites;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Client.Menus
{
    internal partial class FavoritesMenu
    {
        public event Action<String> AddTags;
        public event Action<Tag> TagClicked;

        const string m_watermark = "Enter Picture Tags...";

        /// <summary>
        /// True while txtTags holds the placeholder rather than user text; the add button checks it
        /// so the placeholder is not sent as tags.
        /// </summary>
        private bool m_isWatermark;
        private readonly Style m_checkmarkMenuItemStyle;

        public FavoritesMenu()
        {
            InitializeComponent();
            Style = (Style)FindResource(typeof(ContextMenu));
            m_checkmarkMenuItemStyle = (Style)FindResource("CheckmarkMenuItem");
        }

        public void SetTags(IEnumerable<Tag> currentTags, IEnumerable<Tag> allTags)
        {
            // The list is rebuilt from scratch on each call, so repeated calls do not pile up
            // items.
            ClearTags();

            foreach (Tag tag in currentTags)
            {
                if (tag.IsEditable)
                {
                    // Matches by name ignoring case and takes the instance from allTags, so the
                    // item shows that tag's count; First throws if allTags holds no such name.
                    AddTagToMenuItems(allTags.Where(t => t.Name.ToLower() == tag.Name.ToLower()).First(), true);
                }
            }

            foreach (Tag t in allTags)
            {
                if (t.IsEditable && !currentTags.Contains(t))
                {
                    AddTagToMenuItems(t, false);
                }
            }
        }

        private void AddTagToMenuItems(Tag tag, bool isChedked)
        {
            MenuItem mi = new MenuItem();

            mi.Tag = tag;
            mi.Header = tag.Name;
            mi.Style = m_checkmarkMenuItemStyle;
            mi.IsChecked = isChedked;
            mi.FontFamily = new FontFamily("Segoe UI");
            mi.IsCheckable = true;
            // The count sits in the right-hand gesture column; for example, a tag with Count 12
            // shows "12".
            mi.InputGestureText = tag.Count.ToString();
            mi.Click += new RoutedEventHandler(TagList_Click);

            Items.Add(mi);
        }

        private void TagList_Click(object sender, RoutedEventArgs e)
        {
            if (TagClicked != null)
            {
                TagClicked((Tag)((MenuItem)sender).Tag);
            }
        }

        private void btnAddTag_Click(object sender, RoutedEventArgs e)
        {
            if (!m_isWatermark && AddTags != null)
            {
                AddTags(txtTags.Text);
                IsOpen = false;
            }
        }

        protected override void OnOpened(RoutedEventArgs e)
        {
            base.OnOpened(e);
            ApplyWatermark();
            // Pins the box to its current width so typed text cannot widen the open menu; OnClosed
            // lifts the cap again.
            txtTags.MaxWidth = txtTags.ActualWidth;
        }

        protected override void OnClosed(RoutedEventArgs e)
        {
            base.OnClosed(e);
            txtTags.MaxWidth = int.MaxValue;
        }

        private void txtTags_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && AddTags != null)
            {
                AddTags(txtTags.Text);
                IsOpen = false;
            }
        }

        private void txtTags_LostFocus(object sender, RoutedEventArgs e)
        {
            if (StringUtil.IsWhitespaceOrNullOrBlank(txtTags.Text))
            {
                ApplyWatermark();
            }
        }

        private void txtTags_GotFocus(object sender, RoutedEventArgs e)
        {
            RemoveWatermark();
        }

        private void ApplyWatermark()
        {
            txtTags.Text = m_watermark;
            txtTags.Foreground = Brushes.Gray;
            m_isWatermark = true;
        }

        private void RemoveWatermark()
        {
            txtTags.Text = string.Empty;
            txtTags.Foreground = Brushes.Black;
            m_isWatermark = false;
        }

        private void ClearTags()
        {
            // Walks backwards so removing an item does not shift the ones still to visit, and
            // stops at index 2 so the first two items stay in place.
            for (int i = Items.Count - 1; i >= 2; i--)
            {
                if (Items[i] is MenuItem)
                {
                    MenuItem mi = (MenuItem)Items[i];
                    // Detaching the handler means a removed item can no longer raise TagClicked.
                    mi.Click -= new RoutedEventHandler(TagList_Click);
                    Items.Remove(mi);
                }
                else if (Items[i] is Separator)
                {
                    Items.Remove(Items[i]);
                }
            }
        }
    }
}
