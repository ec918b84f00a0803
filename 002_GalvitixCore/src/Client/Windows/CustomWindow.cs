using Galvitix.Core.Logging;
using Galvitix.Core.Providers;
using Galvitix.Core.Utils;
using System.Windows;
using System.Windows.Media;

namespace Galvitix.Core.Client.Windows
{
    /// <summary>
    /// Base window for all windows that are not the main window in our application.
    /// Basically provides a reusable application agnostic window for our use.
    /// </summary>
    internal class CustomWindow : ActivatableWindow
    {
        /// <summary>
        /// Initialize CustomWindow
        /// </summary>
        public CustomWindow()
        {   
            // WPF requires AllowsTransparency together with WindowStyle.None, and a transparent
            // background lets templated or glass content shape the window.
            Background                          = Brushes.Transparent;
            ResizeMode                          = ResizeMode.NoResize;
            // Because HideOnClose is set, closing only hides the window, so the same instance can
            // be shown again.
            HideOnClose                         = true;
            WindowStyle                         = WindowStyle.None;
            CloseOnEscape                       = true;
            SizeToContent                       = SizeToContent.WidthAndHeight;
            AllowsTransparency                  = true;
            WindowStartupLocation               = WindowStartupLocation.CenterScreen;
            // Topmost keeps these windows above the docked main window.
            Topmost                             = true;
            
            // the following two shouldn't be important, 
            // but useful for GlassWindow usage
            ShowInAltTab                        = false;
            ShowInTaskbar                       = false;
        }
    }
}
