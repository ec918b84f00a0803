/*
 * Builds a password-reset form on the shared account base. Submit passes the user name, reset code
 * and both password entries to its own four-string ResetPassword event, separate from the base
 * event of the same name. SetIsBusy and Reset handle these four inputs first, then defer to the
 * base.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Galvitix.Core.Client.Controls.Account {
    internal partial class ResetPasswordControl : AccountContentControl {
        public event Action<string, string, string, string> ResetPassword;



        public ResetPasswordControl() {
            InitializeComponent();
        }


        protected override void Submit() {
            if(ResetPassword != null) {
                ResetPassword(txtUserName.Text, txtResetCode.Text, txtPassword.Password, txtPassword2.Password);
            }
        }


        protected override void SetIsBusy(bool isBusy) {
            txtUserName.IsEnabled = !isBusy;
            txtResetCode.IsEnabled = !isBusy;
            txtPassword.IsEnabled = !isBusy;
            txtPassword2.IsEnabled = !isBusy;
            base.SetIsBusy(isBusy);
        }


        public override void Reset() {
            txtUserName.Clear();
            txtPassword.Clear();
            txtPassword2.Clear();
            txtResetCode.Clear();
            base.Reset();
        }
    }
}
