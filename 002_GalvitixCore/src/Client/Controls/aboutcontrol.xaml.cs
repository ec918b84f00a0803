/*
 * Shows an about screen and turns its button clicks into plain Action events: close, feedback,
 * website, send log and check for updates. Each event stores its handlers in its own private
 * delegate field through custom add and remove accessors, and the matching click handler invokes
 * that field. Version is write-only and goes straight into the txtVersion text element.
 */
using System;
using System.Windows;
using Galvitix.Core.Client.Windows;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Client.Controls
{
    internal partial class AboutControl : CustomControl
    {
        private Action m_close;
        private Action m_feedback;
        private Action m_website;
        private Action m_sendLog;
        private Action m_checkForUpdates;

        public AboutControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Overrides the Close event declared by CustomControl; its handlers live in m_close and
        /// are raised by the OK button.
        /// </summary>
        public override event Action Close
        {
            add
            {
                m_close += value;
            }
            remove
            {
                m_close -= value;
            }
        }

        public event Action Feedback
        {
            add
            {
                m_feedback += value;
            }
            remove
            {
                m_feedback -= value;
            }
        }

        public event Action Website
        {
            add
            {
                m_website += value;
            }
            remove
            {
                m_website -= value;
            }
        }

        public event Action SendLog
        {
            add
            {
                m_sendLog += value;
            }
            remove
            {
                m_sendLog -= value;
            }
        }

        public event Action CheckForUpdates
        {
            add
            {
                m_checkForUpdates += value;
            }
            remove
            {
                m_checkForUpdates -= value;
            }
        }

        /// <summary>
        /// Write-only, because the control never needs to read the version back; the text is shown
        /// exactly as given.
        /// </summary>
        public string Version
        {
            set
            {
                txtVersion.Text = value;
            }
        }

        /// <summary>
        /// The null check is needed because invoking a delegate with no subscribers throws
        /// NullReferenceException; with it, a click with no listener does nothing. The other click
        /// handlers follow the same pattern.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            if (m_close != null)
            {
                m_close();
            }
        }

        private void Feedback_Click(object sender, RoutedEventArgs e)
        {
            if (m_feedback != null)
            {
                m_feedback();
            }
        }

        private void Website_Click(object sender, RoutedEventArgs e)
        {
            if (m_website != null)
            {
                m_website();
            }
        }

        private void CheckForUpdates_Click(object sender, RoutedEventArgs e)
        {
            if (m_checkForUpdates != null)
            {
                m_checkForUpdates();
            }
        }

        private void SendLog_Click(object sender, RoutedEventArgs e)
        {
            if (m_sendLog != null)
            {
                m_sendLog();
            }
        }
    }
}
