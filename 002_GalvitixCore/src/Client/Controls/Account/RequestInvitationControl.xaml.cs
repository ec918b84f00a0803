/*
 * Account form that collects an email address, a real name and a how-did-you-hear answer. On
 * submit it hands them to subscribers of RequestInvitation. The three text boxes are locked while
 * busy and emptied on reset.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Galvitix.Core.Client.Controls.Account
{
    /// <summary>
    /// Interaction logic for RequestInvitationControl.xaml
    /// </summary>
    internal partial class RequestInvitationControl : AccountContentControl
    {
        #region Event

        public event Action<string, string, string> RequestInvitation;

        #endregion

        #region Construction

        public RequestInvitationControl()
        {
            InitializeComponent();
        }

        #endregion
        #region Protected

        protected override void Submit()
        {
            if (RequestInvitation != null)
            {
                // Arguments go in the order email, real name, hear-about-us text, as typed and
                // unvalidated; with no subscriber the submit does nothing.
                RequestInvitation(txtEmail.Text, txtRealName.Text, txtHearAboutUs.Text);
            }
        }
        protected override void SetIsBusy(bool isBusy)
        {
            txtEmail.IsEnabled = !isBusy;
            txtRealName.IsEnabled = !isBusy;
            txtHearAboutUs.IsEnabled = !isBusy;
            base.SetIsBusy(isBusy);
        }

        public override void Reset()
        {
            txtEmail.Clear();
            txtRealName.Clear();
            txtHearAboutUs.Clear();
            base.Reset();
        }

        #endregion
    }
}
