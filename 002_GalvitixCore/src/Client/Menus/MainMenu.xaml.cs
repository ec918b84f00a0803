using Galvitix.Core.Client.Windows.Docking;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Galvitix.Core.Client.Menus
{
	/// <summary>
	/// Main menu
	/// </summary>
	internal partial class MainMenu : ContextMenu
	{
		/// <summary>
		/// Event for when the user request to open
		/// </summary>
		public event Action Open;

		/// <summary>
		/// Event for when the user request to options
		/// </summary>
		public event Action Options;

		/// <summary>
		/// Event for when the user wants to dock
		/// </summary>
		public event Action Dock;
		
		/// <summary>
		/// Event for when the user wants to dock to a specific location.
		/// </summary>
		public event Action<DockingPosition> DockToPosition;

		/// <summary>
		/// Event for when the user wants to float
		/// </summary>
		public event Action Float;

		/// <summary>
		/// Event for when the user wants to maximize
		/// </summary>
		public event Action Maximize;

		/// <summary>
		/// Event for when the user wants to autohide
		/// </summary>
		public event Action AutoHide;

		/// <summary>
		/// Event for when the user wants to always on top
		/// </summary>
		public event Action AlwaysOnTop;

		/// <summary>
		/// Event for when the user wants to see the about dialog
		/// </summary>
		public event Action About;

		/// <summary>
		/// Event for when the user wants to close the galvitix instance
		/// </summary>
		public event Action Close;

		/// <summary>
		/// Event for when the user wants to check for updates
		/// </summary>
		public event Action CheckForUpdates;

		/// <summary>
		/// Event for when the user wants to create an invite
		/// </summary>
		public event Action Invite;

		/// <summary>
		/// Default constructor
		/// </summary>
		public MainMenu()
		{
			InitializeComponent();
			// This applies the ContextMenu style found by type key through the resource lookup.
			// FindResource throws if no such resource is reachable.
			this.Style = (Style)this.FindResource(typeof(ContextMenu));
		}
		
		/// <summary>
		/// Fires the dock to postion event/
		/// </summary>
		private void FireDockToPosition(DockingPosition dockingPosition)
		{
			if (DockToPosition != null)
			{
				DockToPosition(dockingPosition);
			}
		}
		
		/// <summary>
		/// bool value that determines if the AutoHide item is checked
		/// </summary>
		public bool IsAutoHide
		{
			// The state properties are write-only. The owner pushes the state in, and the menu
			// keeps no copy of it.
			set
			{
				this.itemAutoHide.IsChecked = value;
			}
		}

		/// <summary>
		/// bool value that determines if the AlwaysOnTop item is checked
		/// </summary>
		public bool IsAlwaysOnTop
		{
			set
			{
				this.itemAlwaysOnTop.IsChecked = value;
			}
		}
		
		/// <summary>
		/// bool value that determines if the AlwaysOnTop item is enabled
		/// </summary>
		public bool IsAlwaysOnTopEnabled
		{
			set
			{
				this.itemAlwaysOnTop.IsEnabled = value;
			}
		}

		/// <summary>
		/// bool value that determines if the Docked item is checked
		/// </summary>
		public bool IsDocked
		{
			set
			{
				// Auto Hide is only enabled while docked, so undocking also disables that item.
				this.itemAutoHide.IsEnabled = value;
				this.itemDockToScreen.IsChecked = value;
			}
		}

		/// <summary>
		/// bool value that determines if the Floating item is checked
		/// </summary>
		public bool IsFloating
		{
			set
			{
				this.itemFloat.IsChecked = value;
			}
		}

		/// <summary>
		/// bool value that determines if the Maximize item is checked
		/// </summary>
		public bool IsMaximized
		{
			set
			{
				this.itemMaximize.IsChecked = value;
			}
		}

		/// <summary>
		/// Sets the docking position
		/// </summary>
		public DockingPosition DockingPosition
		{
            set
            {
                // Both items are cleared first, so at most one side is ever checked. A value other
                // than Left or Right leaves both unchecked.
                this.itemDockLeft.IsChecked = false;
                this.itemDockRight.IsChecked = false;
                switch (value)
                {
                    case DockingPosition.Left:
                        this.itemDockLeft.IsChecked = true;
                        break;
                    case DockingPosition.Right:
                        this.itemDockRight.IsChecked = true;
                        break;
                    default:
                        break;
                }
            }
		}
		
		/// <summary>
		/// bool value that determines if the Open item is enabled
		/// </summary>
		public bool IsOpenEnabled
		{
			// Nothing is set here because the menu has no Open item.
			set
			{
			}
		}

		/// <summary>
		/// bool value that determines if the Options item is enabled
		/// </summary>
		public bool IsOptionsEnabled
		{
			set
			{
				this.itemOptions.IsEnabled = value;
			}
		}

		/// <summary>
		/// bool value that determines if the Invite item is enabled
		/// </summary>
		public bool IsIntiveEnabled
		{
			// Nothing is set here because the menu has no Invite item.
			set
			{
			}
		}

		/// <summary>
		/// Called when the Open Menu item has been clicked
		/// </summary>
		private void Open_Click(Object sender, RoutedEventArgs e)
		{
			if (Open != null)
			{
				Open();
			}
		}

		/// <summary>
		/// Called when the Options Menu item has been clicked
		/// </summary>
		private void Options_Click(Object sender, RoutedEventArgs e)
		{
			if (Options != null)
			{
				Options();
			}
		}

		/// <summary>
		/// Called when the Dock Menu item has been clicked
		/// </summary>
		private void Dock_Click(Object sender, RoutedEventArgs e)
		{
			if (Dock != null)
			{
				Dock();
			}
		}
		
		/// <summary>
		/// Called when the Float Menu item has been clicked
		/// </summary>
		private void Float_Click(Object sender, RoutedEventArgs e)
		{
			if (Float != null)
			{
				Float();
			}
		}

		/// <summary>
		/// Called when the Maximize Menu item has been clicked
		/// </summary>
		private void Maximize_Click(Object sender, RoutedEventArgs e)
		{
			if (Maximize != null)
			{
				Maximize();
			}
		}
		
		/// <summary>
		/// Called when the AutoHide Menu item has been clicked
		/// </summary>
		private void AutoHide_Click(Object sender, RoutedEventArgs e)
		{
			if (AutoHide != null)
			{
				AutoHide();
			}
		}
		
		/// <summary>
		/// Called when the AlwaysOnTop item has been clicked
		/// </summary>
		private void AlwaysOnTop_Click(Object sender, RoutedEventArgs e)
		{
			if (AlwaysOnTop != null)
			{
				AlwaysOnTop();
			}
		}

        /// <summary>
        /// Called when the DockLeft Menu item has been clicked
        /// </summary>
        private void DockLeft_Click(Object sender, RoutedEventArgs e)
        {
            FireDockToPosition(DockingPosition.Left);
        }

        /// <summary>
        /// Called when the DockRight Menu item has been clicked
        /// </summary>
        private void DockRight_Click(Object sender, RoutedEventArgs e)
        {
            FireDockToPosition(DockingPosition.Right);
        }

		/// <summary>
		/// Called when the About Menu item has been clicked
		/// </summary>
		private void About_Click(Object sender, RoutedEventArgs e)
		{
			if (About != null)
			{
				About();
			}
		}

		/// <summary>
		/// Called when the Close Menu item has been clicked
		/// </summary>
		private void Close_Click(Object sender, RoutedEventArgs e)
		{
			if (Close != null)
			{
				Close();
			}
		}

		/// <summary>
		/// Called when the CheckForUpdates Menu item has been clicked
		/// </summary>
		private void CheckForUpdates_Click(Object sender, RoutedEventArgs e)
		{
			if (CheckForUpdates != null)
			{
				CheckForUpdates();
			}
		}

		/// <summary>
		/// Called when the Invite Menu item has been clicked
		/// </summary>
		private void Invite_Click(Object sender, RoutedEventArgs e)
		{
			if (Invite != null)
			{
				Invite();
			}
		}
		
	}
}
