/*
 * Splash window whose ProgressPercentage reads and writes the progress bar's Value directly,
 * starting at zero once the XAML is loaded.
 */
using System.Windows.Threading;

namespace Galvitix.Core.Client.Controls
{
    /// <summary>
    /// Interaction logic for SplashScreen.xaml
    /// </summary>
    partial class SplashScreen
    {
        public SplashScreen()
        {
            InitializeComponent();
            ProgressPercentage = 0;
        }

        public double ProgressPercentage
        {
            get { return progressBar.Value; }
            set { progressBar.Value = value;}
        }
   }
}
