using System;
using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace Galvitix.Core.Client.Controls.Account {
    /// <summary>
    /// User control representing the controls that appear inside the account dialog. This
    /// is a kind of <b>signin.jsp</b> for WPF.
    /// <para>
    /// Controls contained within <see cref="SignInControl" />:
    /// <list type="number">
    /// <item>
    /// <see cref="SignIn" />
    /// </item>
    /// <item>
    /// <see cref="SignUp" />
    /// </item>
    /// <item>
    /// <see cref="Cancel" />
    /// </item>
    /// <item>
    /// <see cref="VisitWebsite" />
    /// </item>
    /// </list>
    /// </para>
    /// </summary>
    internal partial class SignInControl : AccountContentControl {
        /// <summary>
        /// Raised on every checkbox click with the current field values, so a handler can store or
        /// forget the credentials right away.
        /// </summary>
        public event Action<bool, string, string> RememberMe;
        /// <summary>
        /// This event hides the base parameterless SignIn event. The base SignIn_Click still raises
        /// the base event, not this one.
        /// </summary>
        public event Action<string, string, bool> SignIn;


        /// <summary>
        /// SetDetails also calls Focus, so the user name box ends up focused either way.
        /// </summary>
        public SignInControl(string userName, string password, bool rememberMe) {
            InitializeComponent();
            txtUserName.Focus();
            SetDetails(userName, password, rememberMe);
        }



        protected override void Submit() {
            if(SignIn != null) {
                // IsChecked is a nullable bool. Calling .Value assumes the checkbox is never
                // three-state and so never null.
                SignIn(txtUserName.Text, txtPassword.Password, chkRememberMe.IsChecked.Value);
            }
        }



        /// <summary>
        /// The form fields are disabled before the base call handles the buttons, spinner and
        /// links.
        /// </summary>
        protected override void SetIsBusy(bool isBusy) {
            txtUserName.IsEnabled = !isBusy;
            txtPassword.IsEnabled = !isBusy;
            chkRememberMe.IsEnabled = !isBusy;
            linkSignUp.IsEnabled = !isBusy;
            base.SetIsBusy(isBusy);
        }


        #region API

        /// <summary>
        /// Overwrites all three inputs, including the password. Passing null leaves a box empty.
        /// </summary>
        public void SetDetails(string userName, string password, bool rememberMe) {
            txtUserName.Text = userName;
            txtPassword.Password = password;
            chkRememberMe.IsChecked = rememberMe;
            txtUserName.Focus();
        }
        #endregion



        #region Events

        private void chkRememberMe_Click(object sender, RoutedEventArgs e) {
            if(RememberMe != null) {
                RememberMe(chkRememberMe.IsChecked.Value, txtUserName.Text, txtPassword.Password);
            }
        }
        #endregion
    }
}
