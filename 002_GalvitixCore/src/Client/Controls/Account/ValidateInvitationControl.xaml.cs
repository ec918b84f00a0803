/*
 * Account form that passes the typed invitation code to Validate subscribers on submit and hides
 * its submit button while busy.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Galvitix.Core.Client.Controls.Account
{
    /// <summary>
    /// Interaction logic for ValidateInvitationControl.xaml
    /// </summary>
    internal partial class ValidateInvitationControl : AccountContentControl
    {
        #region Event

        public event Action<string> Validate;

        #endregion

        #region Construction

        public ValidateInvitationControl()
        {
            InitializeComponent();
        }

        #endregion
        #region Protected

        protected override void Submit()
        {
            if (Validate != null)
            {
                Validate(txtInvitationCode.Text);
            }
        }
        protected override void SetIsBusy(bool isBusy)
        {
            base.SetIsBusy(isBusy);
            // Collapsed rather than Hidden, so the button also gives up its layout space while
            // busy.
            btnSubmit.Visibility = isBusy ? Visibility.Collapsed : Visibility.Visible;
        }

        #endregion
    }
}
