/*
 * A context menu offering three wallpaper styles, which passes the chosen WallpaperStyle to
 * subscribers of its SetAsWallpaper event.
 */
using System.Windows;
using System.Windows.Controls;
using Galvitix.Core.Utils;
using System;

namespace Galvitix.Core.Client.Menus
{
    internal partial class SetAsWallpaperMenu : ContextMenu
    {
        /// <summary>
        /// Backing delegate for the SetAsWallpaper event; the explicit add and remove accessors
        /// combine handlers into it.
        /// </summary>
        private Action<WallpaperStyle> setAsWallpaperDelegate;

        public event Action<WallpaperStyle> SetAsWallpaper
        {
            add { this.setAsWallpaperDelegate += value; }
            remove { this.setAsWallpaperDelegate -= value; }
        }
         
        public SetAsWallpaperMenu()
        {
            InitializeComponent();

            // FindResource looks up the style keyed by the ContextMenu type and throws if no such
            // resource is reachable from this element.
            this.Style = (Style)this.FindResource(typeof(ContextMenu));
        }
        
        /// <summary>
        /// Each click handler raises the event with its own style and does nothing when no handler
        /// is attached.
        /// </summary>
        private void SetAsTiled_Click(object sender, RoutedEventArgs e)
        {
            if (setAsWallpaperDelegate != null)
            {
                setAsWallpaperDelegate(WallpaperStyle.Tiled);
            }
        }

        private void SetAsCentered_Click(object sender, RoutedEventArgs e)
        {
            if (setAsWallpaperDelegate != null)
            {
                setAsWallpaperDelegate(WallpaperStyle.Centered);
            }
        }

        private void SetAsStretched_Click(object sender, RoutedEventArgs e)
        {
            if (setAsWallpaperDelegate != null)
            {
                setAsWallpaperDelegate(WallpaperStyle.Stretched);
            }
        }
    }
}
