/*
 * A user control shown when sending a crash report. Its only output is whether the user ticked the
 * restart box, which starts cleared.
 */
using System.Windows;
using System.Windows.Controls;
using Galvitix.Core.Logging;
using Galvitix.Core.Settings.App;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Client.Controls
{
    /// <summary>
    /// Interaction logic for SendCrashReportControl.xaml
    /// </summary>
    internal partial class SendCrashReportControl : UserControl
    {
        #region C'tor

        public SendCrashReportControl()
        {
            InitializeComponent();
            // This runs after InitializeComponent, which creates chkRestart from the XAML. Setting
            // false here keeps IsChecked non-null, so the .Value read in RestartApplication has a
            // value.
            chkRestart.IsChecked = false;
        }
        #endregion

        #region Public properties

        public bool RestartApplication
        {
            get
            {
                return chkRestart.IsChecked.Value;
            }
        }
        #endregion
    }
}
