using System;
using System.Windows.Media.Animation;
using Galvitix.Core.Client.Controls;
using Galvitix.Core.Client.Windows;
using Galvitix.Core.Client.Windows.Docking;
using Galvitix.Core.Lightbox;
using Galvitix.Core.Pictures;

namespace Galvitix.Core.Controllers.Controls {
	/// <summary>
	/// Keeps one external window and an embedded control over the same picture list, and routes
	/// every call to whichever one m_control points at, chosen by IsMaximized.
	/// </summary>
	internal class LightboxController {
		#region Members
		/// <summary>
		/// Width of the window
		/// </summary>
		private const double WINDOW_WIDTH = 192;
		private const double ANIMATION_DURATION = 300;

		private bool m_isMaximized;

		private bool m_parentIsDocked;
		private double m_parentWindowLeft;
		private double m_parentWindowWidth;
		private DockingPosition m_parentDockingPosition;
		private LightboxPosition m_lightboxPosition;

		private readonly Window m_window;
		private LightboxControl m_control;
		private readonly LightboxControl m_externalControl;
		private readonly LightboxControl m_internalControl;
		#endregion

		#region Events
		public event Action<Picture, int, object> PictureSelected;
		public event Action MouseEnter;
		public event Action MouseLeave;
		public event Action HideComplete;
		public event Action Activated;
		public event Action<bool> IsOpenChanged;
		#endregion

		#region Animations
		/// <summary>
		/// Shared by every auto-hide call; each BeginAnimation replaces the running opacity
		/// animation, so a show during a hide reverses it from the current opacity.
		/// </summary>
		private readonly DoubleAnimation m_showAnimation = new DoubleAnimation(1, TimeSpan.FromMilliseconds(ANIMATION_DURATION));
		private readonly DoubleAnimation m_hideAnimation = new DoubleAnimation(0, TimeSpan.FromMilliseconds(ANIMATION_DURATION));
		#endregion

		public LightboxController(LightboxControl internalControl) {
			// Create external lightbox control
			m_externalControl = new LightboxControl();
			// Both controls bind to the same LightboxManager.Pictures, so a picture added or
			// cleared shows up in both.
			m_externalControl.Pictures = LightboxManager.Pictures;
			m_externalControl.HideClick += Control_HideClick;
			m_externalControl.PictureSelected += Control_PictureSelected;
			m_externalControl.ClearAll += Control_ClearAll;

			// Set reference for internal lightbox control
			m_internalControl = internalControl;
			m_internalControl.Pictures = LightboxManager.Pictures;
			m_internalControl.HideClick += Control_HideClick;
			m_internalControl.PictureSelected += Control_PictureSelected;
			m_internalControl.ClearAll += Control_ClearAll;

			// Set current control to external control
			m_control = m_externalControl;

			// Create window
			m_window = new Window();
			// The window always hosts the external control; when maximized, m_control switches to
			// the internal one but the window content does not change.
			m_window.Content = m_control;
			m_window.Width = WINDOW_WIDTH;
			m_window.Title = "Plus! Image - Search Options";
			m_window.ResizeMode = System.Windows.ResizeMode.NoResize;
			m_window.Background = System.Windows.Media.Brushes.Transparent;
			m_window.WindowStyle = System.Windows.WindowStyle.None;
			m_window.ShowInAltTab = false;
			m_window.ShowInTaskbar = false;
			m_window.MoveOnMouseDown = false;
			m_window.AllowsTransparency = true;

			m_window.Activated += Window_Activated;
			m_window.MouseEnter += Window_MouseEnter;
			m_window.MouseLeave += Window_MouseLeave;
		}

		#region Properties
		/// <summary>
		/// Handles whether the lightbox is maximized or not by setting the reference
		/// to the control based on the given parameter
		/// </summary>
		public bool IsMaximized {
			set {
				m_isMaximized = value;
				// The switch happens even while hidden, so the next Show uses the right control.
				m_control = value ? m_internalControl : m_externalControl;

				if (!this.IsVisible) {
					return;
				}

				if (value) {
					// Hides the control being left without animation-complete handling, then shows
					// the new one; passing false skips LightboxOpened because the lightbox was
					// already open.
					m_externalControl.Hide(false);
				} else {
					m_internalControl.Hide(false);
				}

				ShowInternal(false);
			}
		}

		/// <summary>
		/// Sets whether the lightbox window is on top of other windows
		/// </summary>
		public bool Topmost {
			set {
				m_window.Topmost = value;
			}
		}

		/// <summary>
		/// Returns true if this the external lightbox window is visible; false otherwise
		/// </summary>
		public bool IsExternalWindowVisible {
			get {
				return m_window.IsVisible;
			}
		}

		/// <summary>
		/// Returns / sets whether the lightbox is open or not (if this is the internal one then
		/// the controls might not be visible due to being inside a main window). To check if
		/// the external window is visible check the above property: <see cref="IsExternalWindowVisible"/>
		/// </summary>
		public bool IsVisible {
			get;
			private set;
		}

		/// <summary>
		/// Sets the selected picture for both, the internal and external lightbox controls
		/// </summary>
		public Picture SelectedPicture {
			set {
				// Unsubscribe events before changing
				m_externalControl.PictureSelected -= Control_PictureSelected;
				m_internalControl.PictureSelected -= Control_PictureSelected;

				m_internalControl.SelectedPicture = value;
				m_externalControl.SelectedPicture = value;

				// Resubscribe events
				m_externalControl.PictureSelected += Control_PictureSelected;
				m_internalControl.PictureSelected += Control_PictureSelected;
			}
		}

		/// <summary>
		/// Sets or gets the index of the selected picture
		/// </summary>
		public int SelectedPictureIndex {
			get { return m_control.SelectedPictureIndex; }
			set { m_control.SelectedPictureIndex = value; }
		}

		/// <summary>
		/// Returns the number of pictures held in the selected controls list
		/// </summary>
		public int PicturesCount {
			// Counts only the active control's list, which is the same for both controls because
			// they share one source.
			get { return m_control.lbPictures.Items.Count; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Shows the lightbox or hides it, if the lightbox is visible
		/// </summary>
		public void Show() {
			// If window is visible hide it
			if (this.IsVisible) {
				this.Hide();
				return;
			}

			if (this.IsOpenChanged != null) {
				this.IsOpenChanged(true);
			}

			ShowInternal();
		}

		/// <summary>
		/// Hides the lightbox
		/// </summary>
		public void Hide() {
			// HideComplete is attached before Hide starts so the handler runs when the control's
			// hide animation finishes; ShowInternal detaches it if the lightbox is reopened first.
			this.IsVisible = false;
			m_control.HideComplete += Control_HideComplete;
			m_control.Hide();

			if (this.IsOpenChanged != null) {
				this.IsOpenChanged(false);
			}
		}

		/// <summary>
		/// Docked or not, the window takes the parent's top and height, and its horizontal position
		/// is recomputed from the parent's left and width.
		/// </summary>
		public void ParentWindowSizeDockLocationChanged(double left, double top, double width, double height, bool isDocked, DockingPosition dockingPosition) {
			m_parentWindowLeft = left;
			m_parentWindowWidth = width;
			m_parentIsDocked = isDocked;
			m_parentDockingPosition = dockingPosition;

			this.SetSide();
			m_window.Top = top;

			// Window height should always be the same as Plus!Image here
			m_window.Height = height;
		}

		/// <summary>
		/// Activates the lightbox window
		/// </summary>
		public void Activate() {
			if (!m_window.IsVisible) {
				return;
			}

			m_window.Activate();
			m_window.Focus();
		}

		/// <summary>
		/// Animate the window's opacity to show when on auto hide mode
		/// </summary>
		public void AutoHideShow() {
			m_window.BeginAnimation(Window.OpacityProperty, m_showAnimation);
		}

		/// <summary>
		/// Animate the window's opacity to hide when on auto hide mode
		/// </summary>
		public void AutoHideHide() {
			m_window.BeginAnimation(Window.OpacityProperty, m_hideAnimation);
		}
		#endregion

		#region Event handling
		/// <summary>
		/// Runs once the control's hide animation ends, not when Hide is called.
		/// </summary>
		private void Control_HideComplete() {
			// Any popups should be handled
			LightboxManager.LightboxClosed();

			// Invoke event
			if (this.HideComplete != null) {
				this.HideComplete();
			}

			// If maximized we need not remove the event handler, as it is permanently loaded
			if (m_isMaximized) {
				m_internalControl.Visibility = System.Windows.Visibility.Collapsed;
				return;
			}

			// Remove handler to prevent this from firing again
			m_control.HideComplete -= Control_HideComplete;

			// Lightbox completely hidden, hide window
			m_window.Hide();

			// m_window.Hide deactivates the window so reactivate it here
			m_window.Activate();
		}

		private void Control_HideClick() {
			this.Hide();
		}

		private void Window_Activated(object sender, EventArgs e) {
			// Invoke event
			if (this.Activated != null) {
				this.Activated();
			}
		}

		private void Window_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
			// Invoke event
			if (this.MouseLeave != null) {
				this.MouseLeave();
			}
		}

		private void Window_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
			// Invoke event
			if (this.MouseEnter != null) {
				this.MouseEnter();
			}
		}

		private void Control_PictureSelected(Picture picture, int index, object previousPicture) {
			this.SelectedPicture = picture;

			if (this.PictureSelected != null) {
				this.PictureSelected(picture, index, previousPicture);
			}
		}

		private static void Control_ClearAll() {
			LightboxManager.ClearAllPictures();
		}
		#endregion

		#region Helper methods
		private void ShowInternal() {
			ShowInternal(true);
		}

		/// <summary>
		/// createThumbnails is false when only switching between controls, so
		/// LightboxManager.LightboxOpened runs only on a real open.
		/// </summary>
		private void ShowInternal(bool createThumbnails) {
			this.IsVisible = true;
			// Cancels a pending hide so a hide animation finishing after a reopen does not close
			// the window.
			m_control.HideComplete -= Control_HideComplete;
			SetSide();

			if (!m_isMaximized) {
				m_window.Show();
			} else {
				m_internalControl.Visibility = System.Windows.Visibility.Visible;
			}

			m_control.Show();

			if (!m_isMaximized) {
				m_window.Activate();
			}

			if (!createThumbnails) {
				return;
			}

			LightboxManager.LightboxOpened();
		}

		private void SetSide() {
			// Docked, the lightbox opens on the side away from the screen edge; for any other
			// docking position the previous side is kept.
			if (m_parentIsDocked) {
				switch (m_parentDockingPosition) {
					case DockingPosition.Left:
						m_lightboxPosition = LightboxPosition.Right;
						break;

					case DockingPosition.Right:
						m_lightboxPosition = LightboxPosition.Left;
						break;
				}
			} else {
				// Undocked and not maximized, the window sits to the right of the parent.
				m_lightboxPosition = m_isMaximized ? LightboxPosition.Left : LightboxPosition.Right;
			}

			m_control.Side = m_lightboxPosition;

			this.IsDocked = m_parentIsDocked;

			SetWindowPosition();
		}

		private void SetWindowPosition() {
			switch (m_lightboxPosition) {
				case LightboxPosition.Left:
					// Example: parent left 500 gives window left 500 - 192 = 308, right against
					// the parent's left edge.
					m_window.Left = m_parentWindowLeft - WINDOW_WIDTH;
					break;

				case LightboxPosition.Right:
					// Example: parent left 500, width 800 gives window left 1300, right against
					// the parent's right edge.
					m_window.Left = m_parentWindowLeft + m_parentWindowWidth;
					break;
			}
		}

		private bool IsDocked {
			set {
				// The top margin is 75 when docked and 76 when not; the bottom is always 74.
				m_externalControl.Margin = value ? new System.Windows.Thickness(0, 75, 0, 74) : new System.Windows.Thickness(0, 76, 0, 74);
			}
		}
		#endregion
	}
}
