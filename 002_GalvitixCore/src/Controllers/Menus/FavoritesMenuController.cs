using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Galvitix.Core.Client.Menus;
using Galvitix.Core.Favorites;
using Galvitix.Core.Pictures;
using System.Linq;

namespace Galvitix.Core.Controllers.Menus
{
    /// <summary>
    /// Handles all the favorite operations for the favorites menu
    /// </summary>
    internal class FavoritesMenuController
    {
        // Fields

        private Picture m_currentPicture;
        /// <summary>
        /// One menu control is created per controller and reused for every picture.
        /// </summary>
        private readonly FavoritesMenu m_favoritesMenu;

        /// <summary>
        /// Fired when the menu closes
        /// </summary>
        public event Action Closed;

        // Properties

        /// <summary>
        /// Gets the related favorites menu control
        /// </summary>
        public FavoritesMenu FavoritesMenu
        {
            get { return m_favoritesMenu; }
        }

        /// <summary>
		/// Sets the current picture used by this menu
		/// </summary>
        public Picture Picture
        {
            set
            {
                m_currentPicture = value;
                // Setting the picture refreshes the tag lists at once so the menu never shows the
                // previous picture's tags.
                SetTagsOnControl();
            }
        }

        // Algorithmica

        /// <summary>
        /// Constructs a new favorites menu controller
        /// </summary>
        public FavoritesMenuController()
        {
            m_favoritesMenu = new FavoritesMenu();
            m_favoritesMenu.Closed += FavoritesMenu_Closed;
            m_favoritesMenu.AddTags += FavoritesMenu_AddTags;
            m_favoritesMenu.TagClicked += FavoritesMenu_TagClicked;
        }

        /// <summary>
        /// Opens the favorites menu for the current picture
        /// </summary>
        /// <param name="picture"></param>
        public void Open(Picture picture)
        {
            m_currentPicture = picture;
            SetTagsOnControl();
            m_favoritesMenu.IsOpen = true;
        }
        // Algorithmica

        /// <summary>
        /// Parses the tags from the supplied input
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private List<Tag> ParseTags(string text)
        {
            List<Tag> returnTags = new List<Tag>();

            // Only commas separate tags, so multi-word tags keep their spaces; empty entries such
            // as "a,,b" are skipped.
            foreach (string tagName in text.Trim().Split(','))
            {
                if (tagName.Trim() != string.Empty)
                {
                    returnTags.Add(new Tag(tagName.Trim()));
                }
            }

            return returnTags;
        }
        // Algorithmica

        /// <summary>
        /// Simply sets all the tags on the control
        /// </summary>
        private void SetTagsOnControl()
        {
            // Both lists are copied into fresh collections and sorted by name before being handed
            // to the menu.
            IEnumerable<Tag> allTags = new ObservableCollection<Tag>(FavoritesManager.Tags);
            IEnumerable<Tag> pictureTags = new ObservableCollection<Tag>(FavoritesManager.GetPictureTags(m_currentPicture).ToList());

            allTags = allTags.OrderBy(t => t.Name);
            pictureTags = pictureTags.OrderBy(t => t.Name);
            m_favoritesMenu.SetTags(pictureTags, allTags);
        }
        // Event Handlers

        private void FavoritesMenu_TagClicked(Tag tag)
        {
            // Clicking a tag toggles it on the current picture.
            FavoritesManager.TagOrUntagPicture(tag, m_currentPicture);
        }

        private void FavoritesMenu_Closed(object sender, RoutedEventArgs e)
        {
            if (Closed != null)
            {
                Closed();
            }
        }

        private void FavoritesMenu_AddTags(string text)
        {
            foreach (Tag tag in ParseTags(text))
            {
                // Adding only tags the picture; toggling here would remove tags it already has.
                FavoritesManager.TagPicture(tag, m_currentPicture);
            }
        }
    }
}
