/*
 * Runs the invite dialog. It wraps an InviteControl in a modal CustomWindow and listens for the
 * control's Invite and Close events and for the Return key. On Invite it parses the recipient
 * text, validates it and the sender's name, and passes the addresses to the Invite web service
 * without waiting for a reply. After that it shows a busy state for one timer tick and then a
 * success message. m_emailsCount carries the recipient count from the send to the tick. Dispose
 * detaches every handler added in the constructor and disposes the control.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Galvitix.Core.Client.Controls;
using Galvitix.Core.Client.Windows;
using Galvitix.Core.Utils;
using Galvitix.Core.Web;
using Galvitix.Core.Web.WebService.Account;
using System.Windows.Threading;

namespace Galvitix.Core.Controllers.Controls
{
    internal class InviteController : IDisposable
    {
        /// <summary>
        /// Recipient count of the last sent invite; the timer tick reads it to choose between the
        /// singular and plural success message.
        /// </summary>
        private int m_emailsCount;

        private readonly CustomWindow m_inviteWindow;
        private readonly InviteControl m_inviteControl;
        /// <summary>
        /// Used as a one-shot delay: it is started after a send and stopped on its first tick, so
        /// the busy state lasts about one second. The success message is shown by this timer alone,
        /// not by any reply from the web service.
        /// </summary>
        private readonly DispatcherTimer m_inviteCompleteTimer = new DispatcherTimer();

        #region Methods

        public InviteController()
        {
            m_inviteCompleteTimer.Interval = TimeSpan.FromSeconds(1);
            m_inviteCompleteTimer.Tick += new EventHandler(InviteCompleteTimer_Tick);

            m_inviteControl = new InviteControl();
            m_inviteControl.Invite += new Action<string, string, string>(InviteControl_Invite);
            m_inviteControl.Close += new Action(InviteControl_Close);

            m_inviteWindow = new CustomWindow();
            m_inviteWindow.Content = m_inviteControl;
            m_inviteWindow.CloseOnEscape = true;
            m_inviteWindow.KeyDown += new KeyEventHandler(InviteWindow_KeyDown);
        }

        public void Show(string realName)
        {
            m_inviteControl.RealName = realName;
            m_inviteControl.MaskOtherControls();
            // ShowDialog blocks until the window is closed or hidden, so the controls are unmasked
            // only after the dialog ends.
            m_inviteWindow.ShowDialog();
            m_inviteControl.UnmaskOtherControls();
        }

        public void Dispose()
        {
            // Each removal builds a new delegate, which still detaches the constructor's handler
            // because delegates compare equal by target and method. The window itself is not
            // closed here.
            m_inviteCompleteTimer.Tick -= new EventHandler(InviteCompleteTimer_Tick);

            m_inviteWindow.KeyDown -= new KeyEventHandler(InviteWindow_KeyDown);

            m_inviteControl.Invite -= new Action<string, string, string>(InviteControl_Invite);
            m_inviteControl.Close -= new Action(InviteControl_Close);
            m_inviteControl.Dispose();
        }

        #endregion

        #region Props

        public string RealName
        {
            get { return m_inviteControl.RealName; }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Hides rather than closes the window, because a closed WPF window cannot be shown again,
        /// and Show reuses this one.
        /// </summary>
        private void InviteControl_Close()
        {
            m_inviteWindow.Hide();
        }

        private void InviteWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Return in the window calls the control's DoInvite.
            if (e.Key == Key.Return)
            {
                m_inviteControl.DoInvite();
            }
        }

        /// <summary>
        /// On a validation error it shows the message and returns before anything is sent.
        /// Otherwise it sends first, then records the count, sets the busy state and starts the
        /// timer.
        /// </summary>
        private void InviteControl_Invite(string inviterRealName, string recipients, string personalMessage)
        {
            List<string> emails = ParseEmails(recipients);

            ErrorCode validationResult = ValidateParams(inviterRealName, emails);

            if (validationResult != ErrorCode.None)
            {
                m_inviteControl.ErrorMessage = StringProvider.GetString(validationResult);
                return;
            }

            Invite(inviterRealName, emails, personalMessage);

            m_emailsCount = emails.Count;
            m_inviteControl.IsBusy = true;
            m_inviteCompleteTimer.Start();
           
        }

        private void InviteCompleteTimer_Tick(object sender, EventArgs e)
        {
            // Stopping on the first tick makes the timer fire once per invite.
            m_inviteCompleteTimer.Stop();
            m_inviteControl.IsBusy = false;

            m_inviteControl.SuccessMessage = m_emailsCount > 1 ?
                "Invitations sent!" :
                "Invitation sent!";
        }

        #endregion

        #region Static

        internal static List<string> ParseEmails(string recipients)
        {
            List<string> emails = new List<string>();

            foreach (string email in recipients.Split(new char[] { ',', ' ', ';' }))
            {
                if (!StringUtil.IsWhitespaceOrNullOrBlank(email))
                {
                    emails.Add(email);
                }
            }

            return emails;
        }

        /// <summary>
        /// Checks the real name first, then that at least one address exists, then each address in
        /// order, and returns the first error found. When every check passes, the last result is
        /// ErrorCode.None.
        /// </summary>
        internal static ErrorCode ValidateParams(string realName, ICollection<string> emails)
        {
            ErrorCode validationResult = ValidationUtil.ValidateRealName(realName);
            if (validationResult != ErrorCode.None)
            {
                return validationResult;
            }

            if (emails.Count == 0)
            {
                return ErrorCode.EmailEmpty;
            }

            foreach (string email in emails)
            {
                validationResult = ValidationUtil.ValidateEmail(email);
                if(validationResult != ErrorCode.None)
                {
                    return validationResult;
                }
            }
            
            return validationResult;
        }

        private static void Invite(string inviterRealName, ICollection<string> emails, string personalMessage)
        {
            // The empty check matters: without it, Remove would get a negative index on an empty
            // string and throw.
            if (emails.Count == 0)
            {
                return;
            }

            string recipients = "";
            foreach (string email in emails)
            {
                // Every address is followed by the five-character separator ";sep;", and the
                // Remove below trims the final one. ["a", "b"] becomes "a;sep;b;sep;" and then
                // "a;sep;b".
                recipients += email + ";sep;";
            }
            recipients = recipients.Remove(recipients.Length - 5);

            Invite webService = new Invite(inviterRealName, recipients, personalMessage);
            webService.ExecuteAndForget();
        }

        #endregion
    }
}
