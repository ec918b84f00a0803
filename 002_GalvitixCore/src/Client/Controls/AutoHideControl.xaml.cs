/*
 * Auto-hide variant of the custom control that turns its header image to match the docking side
 * before applying the shared docking border rules.
 */
using System.Windows.Media;
using Galvitix.Core.Client.Windows.Docking;

namespace Galvitix.Core.Client.Controls {
   internal partial class AutoHideControl : CustomControl {

      public AutoHideControl() {
         InitializeComponent();
      }

      /// <summary>
      /// Left and right docking rotate the image 90 degrees for a vertical strip; top and bottom
      /// set it back to upright.
      /// </summary>
      public override void DockControl(DockingPosition dockingPosition) {
         switch (dockingPosition) {
            case DockingPosition.Right:
               image.LayoutTransform = new RotateTransform(90);
               break;
            case DockingPosition.Left:
               image.LayoutTransform = new RotateTransform(90);
               break;
            case DockingPosition.Top:
               image.LayoutTransform = new RotateTransform(0);
               break;
            case DockingPosition.Bottom:
               image.LayoutTransform = new RotateTransform(0);
               break;
         }

         base.DockControl(dockingPosition);
      }
   }
}
