/*
 * Hosts the about screen. The constructor puts an AboutControl inside a CustomWindow and
 * subscribes to its five events, which open the website or feedback page, start an update check,
 * send the log file or hide the window. Show masks other controls, fills in the current version
 * string and calls ShowDialog, then unmasks once that call returns. Dispose removes the same five
 * handlers and then disposes the control.
 */
using System;
using Galvitix.Core.Client.Controls;
using Galvitix.Core.Client.Windows;
using Galvitix.Core.Logging;
using Galvitix.Core.Pictures;
using Galvitix.Core.Utils;
using Galvitix.Core.Web;

namespace Galvitix.Core.Controllers.Controls
{
    internal class AboutController : IDisposable
    {
        #region Private variables

        readonly CustomWindow m_aboutWindow;
        readonly AboutControl m_aboutControl;

        #endregion


        #region Constructor(s)

        public AboutController()
        {
            // Create custom window
            m_aboutControl = new AboutControl();
            m_aboutControl.Close += AboutControl_Close;
            m_aboutControl.Website += AboutControl_Website;
            m_aboutControl.Feedback += AboutControl_Feedback;
            m_aboutControl.SendLog += AboutControl_SendLog;
            m_aboutControl.CheckForUpdates += AboutControl_CheckForUpdates;

            m_aboutWindow = new CustomWindow();
            m_aboutWindow.Content = m_aboutControl;
        }

        private void AboutControl_Website()
        {
            // Failure to open the page is caught and logged, not passed back to the control that
            // raised the event; the message is formatted only when Log.Error() returns true.
            try
            {
                BrowserUtil.OpenUrl(WebUtil.WebsiteUrl);
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error(String.Format("Exception caught while trying to open website url site: {0}", WebUtil.WebsiteUrl), ex);
                }
            }
        }

        private void AboutControl_Feedback()
        {
            // Same handling as the website handler, applied to the feedback page.
            try
            {
                BrowserUtil.OpenUrl(WebUtil.FeedbackUrl);
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error(String.Format("Exception caught while trying to open feedback url site: {0}", WebUtil.FeedbackUrl), ex);
                }
            }
        }

        private void AboutControl_Close()
        {
            Hide();
        }

        private void AboutControl_CheckForUpdates()
        {
            // Only starts the update check; this handler neither waits for it nor reports its
            // outcome.
            AutoUpdater.CheckForUpdatesAsync(true);
        }

        private void AboutControl_SendLog()
        {
            // Send log file
            if (Log.Info())
            {
                Log.Info("User requested to send Log file through About screen");
            }

            // Reuses the crash reporting path to send the log, without the crash prompt and marked
            // as sent by the user; the application keeps running.
            CrashUtil.ReportCrash(false, true);
        }

        #endregion


        #region 'Public' methods

        public void Show()
        {
            // Masking comes before the dialog and unmasking after it, so the other controls stay
            // masked until ShowDialog returns.
            m_aboutControl.MaskOtherControls();

            // The version text is refreshed on every Show.
            m_aboutControl.Version = VersionUtil.CurrentVersionString;
            m_aboutWindow.ShowDialog();

            m_aboutControl.UnmaskOtherControls();
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Unsubscribes exactly the handlers the constructor attached, so the control keeps no
            // references to this controller.
            m_aboutControl.Close -= AboutControl_Close;
            m_aboutControl.Website -= AboutControl_Website;
            m_aboutControl.Feedback -= AboutControl_Feedback;
            m_aboutControl.SendLog -= AboutControl_SendLog;
            m_aboutControl.CheckForUpdates -= AboutControl_CheckForUpdates;

            m_aboutControl.Dispose();
        }

        #endregion


        #region Private methods

        private void Hide()
        {
            m_aboutWindow.Hide();
        }
        #endregion
    }
}
