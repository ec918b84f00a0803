/*
 * Rounded-corner user control that relays the window header's buttons as its own events and
 * restyles its border and a dimming overlay when it is docked, floated or maximized. The
 * constructor builds the semi-transparent black overlay, and the first Loaded event appends it to
 * the content so masking can show it over the control. OnInitialized looks up the named border and
 * header elements once, and later methods check them for null, so a control without them still
 * works but skips those updates.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Galvitix.Core.Client.Windows.Docking;

namespace Galvitix.Core.Client.Controls {
   //custom user control (Has Header and Content with corners)
   internal class CustomControl : ActivatableControl {
      private const int BORDER_THICKNESS = 1;
      private const int BORDER_CORNER_RADIUS = 5;

      private Border border;
      private bool m_maskBorderAdded;
      /// <summary>
      /// Overlay that dims the control while another control is in front; its corner radius follows
      /// the border so the dimmed area matches the visible shape.
      /// </summary>
      private readonly Border m_maskBorder;
      private WindowHeaderControl windowHeader;

      public virtual event Action Close;
      public event Action Restore;
      public event Action Minimize;
      public event Action Maximize;
      public event Action OpenMenu;
      public event Action ChangeState;

      public CustomControl() {
         m_maskBorder = new Border();
         m_maskBorder.Opacity = 0.5;
         m_maskBorder.Background = Brushes.Black;
         m_maskBorder.Visibility = Visibility.Hidden;
         m_maskBorder.BorderBrush = Brushes.Transparent;
         m_maskBorder.CornerRadius = new CornerRadius(5);
         m_maskBorder.BorderThickness = new Thickness(0);

         Loaded += CustomControl_Loaded;
      }

      private void CustomControl_Loaded(object sender, RoutedEventArgs e) {
         // Loaded can fire again when the control is re-attached to the visual tree, so the flag
         // keeps the overlay from being added twice.
         if (m_maskBorderAdded) {
            return;
         }

         // Only content that accepts children, such as a panel, gets the overlay; otherwise
         // masking has nothing visible to show.
         if (Content is IAddChild) {
            ((IAddChild) Content).AddChild(m_maskBorder);
            m_maskBorderAdded = true;
         }
      }

      protected override void OnInitialized(EventArgs e) {
         base.OnInitialized(e);

         // Extract the "border" element from the ControlTemplate
         object oBorder = FindName("border");
         if (oBorder != null && oBorder is Border) {
            border = (Border) oBorder;
         }

         // Extract the "windowHeader" element from the ControlTemplate
         object oWindowHeader = FindName("windowHeader");
         // The handlers subscribed here are removed in Dispose, and the header is kept so the
         // state setters and activation can reach it.
         if (oWindowHeader != null && oWindowHeader is WindowHeaderControl) {
            windowHeader = (WindowHeaderControl) oWindowHeader;
            windowHeader.Close += WindowHeader_Close;
            windowHeader.Restore += WindowHeader_Restore;
            windowHeader.Minimize += WindowHeader_Minimize;
            windowHeader.Maximize += WindowHeader_Maximize;
            windowHeader.OpenMenu += WindowHeader_OpenMenu;
            windowHeader.ChangeState += WindowHeader_ChangeState;
         }
      }

      private void WindowHeader_OpenMenu() {
         // Each of these handlers re-raises the matching header event to subscribers of this
         // control and does nothing when none are attached.
         if (OpenMenu != null)
            OpenMenu();
      }

      private void WindowHeader_Maximize() {
         if (Maximize != null)
            Maximize();
      }

      private void WindowHeader_Minimize() {
         if (Minimize != null)
            Minimize();
      }

      private void WindowHeader_Restore() {
         if (Restore != null)
            Restore();
      }

      private void WindowHeader_Close() {
         if (Close != null)
            Close();
      }

      private void WindowHeader_ChangeState() {
         if (ChangeState != null)
            ChangeState();
      }

      protected override bool IsMasked {
         // The overlay is shown when masked and collapsed otherwise.
         set { m_maskBorder.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
      }

      public bool IsMenuOpen {
         set {
            if (windowHeader != null)
               windowHeader.IsMenuOpen = value;
         }
      }

      public override void Activate() {
         if (windowHeader != null) {
            windowHeader.Activate();
         }
      }

      public override void Deactivate() {
         if (windowHeader != null) {
            windowHeader.Deactivate();
         }
      }

      public virtual void DockControl(DockingPosition dockingPosition) {
         // Docked controls have square corners, and docking always clears the header's maximized
         // state, even when no border was found.
         m_maskBorder.CornerRadius = new CornerRadius(0);

         if (windowHeader != null) {
            windowHeader.IsMaximized = false;
         }

         if (border == null) return;

         // Only the edge facing the rest of the window keeps a line; for example Left gives
         // Thickness(0, 0, 1, 0), a one-pixel right edge, and any other position leaves the border
         // unchanged.
         switch (dockingPosition) {
            case DockingPosition.Left:
               border.CornerRadius = new CornerRadius(0);
               border.BorderThickness = new Thickness(0, 0, BORDER_THICKNESS, 0);
               break;
            case DockingPosition.Top:
               border.CornerRadius = new CornerRadius(0);
               border.BorderThickness = new Thickness(0, 0, 0, BORDER_THICKNESS);
               break;
            case DockingPosition.Right:
               border.CornerRadius = new CornerRadius(0);
               border.BorderThickness = new Thickness(BORDER_THICKNESS, 0, 0, 0);
               break;
            case DockingPosition.Bottom:
               border.CornerRadius = new CornerRadius(0);
               border.BorderThickness = new Thickness(0, BORDER_THICKNESS, 0, 0);
               break;
         }
      }

      public void FloatControl() {
         if (windowHeader != null) {
            windowHeader.IsMaximized = false;
         }

         // Floating restores the 5-pixel rounded corners and a one-pixel frame on all four sides.
         m_maskBorder.CornerRadius = new CornerRadius(BORDER_CORNER_RADIUS);

         if (border == null) return;
         border.CornerRadius = new CornerRadius(BORDER_CORNER_RADIUS);
         border.BorderThickness = new Thickness(1);
      }

      public void MaximizeControl() {
         if (windowHeader != null) {
            windowHeader.IsMaximized = true;
         }

         // A maximized control fills its area, so corners are square and no frame is drawn.
         m_maskBorder.CornerRadius = new CornerRadius(0);

         if (border == null) return;
         border.CornerRadius = new CornerRadius(0);
         border.BorderThickness = new Thickness(0);
      }

      public override void Dispose() {
         // Base disposal runs first and drops the control from the masking registry before the
         // header is detached and disposed.
         base.Dispose();

         Loaded -= CustomControl_Loaded;
         if (windowHeader != null) {
            windowHeader.Close -= WindowHeader_Close;
            windowHeader.Restore -= WindowHeader_Restore;
            windowHeader.Minimize -= WindowHeader_Minimize;
            windowHeader.Maximize -= WindowHeader_Maximize;
            windowHeader.OpenMenu -= WindowHeader_OpenMenu;
            windowHeader.ChangeState -= WindowHeader_ChangeState;
            windowHeader.Dispose();
         }
      }
   }
}
