/*
 * Hosts the SplashScreen control in a frameless, transparent, topmost window that is centered on
 * screen, sized to its content and kept out of the taskbar and Alt+Tab. Show displays it, and
 * ProgressPercentage passes straight through to the control. Hide closes the window and disposes
 * the control. Both are made only in the constructor, so showing the splash again needs a new
 * controller.
 */
using System.Windows;
using System.Windows.Media;
using Galvitix.Core.Client.Controls;
using Galvitix.Core.Client.Windows;
using Galvitix.Core.Logging;
using Galvitix.Core.Utils;
using Window = Galvitix.Core.Client.Windows.Window;
using SplashScreen = Galvitix.Core.Client.Controls.SplashScreen;

namespace Galvitix.Core.Controllers.Controls
{
    internal class SplashScreenController
    {
        private readonly Window m_splashWindow;
        private readonly SplashScreen m_splashScreen;

        public SplashScreenController()
        {
            m_splashScreen = new SplashScreen();

            m_splashWindow = new Window();
            m_splashWindow.Title = "Plus! Image Splash";
            m_splashWindow.Opacity = 1.0;
            m_splashWindow.Topmost = true;
            m_splashWindow.Content = m_splashScreen;
            m_splashWindow.ResizeMode = ResizeMode.NoResize;
            m_splashWindow.Background = Brushes.Transparent;
            m_splashWindow.Visibility = Visibility.Visible;
            m_splashWindow.WindowStyle = WindowStyle.None;
            m_splashWindow.ShowInAltTab = false;
            m_splashWindow.ShowInTaskbar = false;
            m_splashWindow.SizeToContent = SizeToContent.WidthAndHeight;
            // A transparent background with AllowsTransparency leaves only the splash content
            // visible, with no window chrome around it.
            m_splashWindow.AllowsTransparency = true;
            m_splashWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        public void Show()
        {
            m_splashWindow.Show();
        }

        public void Hide()
        {
            m_splashWindow.Hide();
            m_splashWindow.Close();
            m_splashScreen.Dispose();
        }

        /// <summary>
        /// There is no range check here; the value goes unchanged to the splash control.
        /// </summary>
        public double ProgressPercentage
        {
            get { return m_splashScreen.ProgressPercentage; }
            set { m_splashScreen.ProgressPercentage = value; }
        }
    }
}
