/*
 * Sign-up form for the account area. It collects user name, real name, email, two password
 * entries, invitation code, captcha answer and a terms checkbox, and passes them unchecked to
 * whoever subscribes to SignUp when Submit is called. The constructor loads the markup once, and
 * the loader calls Connect for each element that has a connection id. Connect fills the control
 * fields and attaches click, key and focus handlers. SetIsBusy and Reset update these inputs and
 * then call the base versions, so the base class decides when they run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Galvitix.Core.Client.Controls.Account;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Client.Controls.Account {
    internal class SignUpControl : AccountContentControl, System.Windows.Markup.IComponentConnector {

        /// <summary>
        /// Submit raises this event with its arguments in this order: user name, real name, email,
        /// password, repeated password, invitation code, captcha text and terms accepted. Nothing
        /// is compared, trimmed or rejected here, so checking that the two passwords match and
        /// refusing empty values is up to the subscriber.
        /// </summary>
        public event Galvitix.Core.Utils.Action<string, string, string, string, string, string, string, bool> SignUp;

        /// <summary>
        /// The element fields below are assigned in Connect while the markup loads. They stay null
        /// until InitializeComponent has run, so no member may use them before the constructor
        /// finishes.
        /// </summary>
        internal System.Windows.Controls.Grid bodyBefore;

        internal System.Windows.Controls.StackPanel Fields;

        internal System.Windows.Documents.Hyperlink linkHere;

        internal System.Windows.Controls.TextBlock linkSignIn;

        internal System.Windows.Controls.TextBox txtUserName;

        internal System.Windows.Controls.TextBox txtRealName;

        internal System.Windows.Controls.TextBox txtEmail;

        internal System.Windows.Controls.PasswordBox txtPassword;

        internal System.Windows.Controls.PasswordBox txtPassword2;

        internal System.Windows.Controls.TextBox txtInvitationCode;

        internal System.Windows.Controls.TextBox txtCaptcha;

        internal System.Windows.Controls.Image imgCaptcha;

        internal System.Windows.Documents.Hyperlink linkRefreshCaptcha;

        internal System.Windows.Controls.CheckBox chkTerms;

        internal System.Windows.Controls.TextBlock linkTermsOfService;

        internal System.Windows.Controls.Button btnSubmit;

        internal System.Windows.Controls.Button btnCancel;

        internal Galvitix.Core.Client.Controls.Spinner.Spinner spinner;

        internal System.Windows.Controls.TextBlock txtError;

        internal System.Windows.Controls.ScrollViewer bodyAfter;

        internal System.Windows.Controls.StackPanel stackLinks;

        /// <summary>
        /// Set on the first InitializeComponent call so the markup is never loaded twice into the
        /// same instance.
        /// </summary>
        private bool _contentLoaded;

        public SignUpControl() {
            // Loads the markup and assigns every element field; all other members depend on this
            // having run.
            InitializeComponent();
        }

        /// <summary>
        /// With no subscriber, nothing happens and the entered values are dropped. The terms flag
        /// is read through IsChecked.Value, which assumes the checkbox holds true or false rather
        /// than null.
        /// </summary>
        protected override void Submit() {
            if (SignUp != null) {
                SignUp(txtUserName.Text, txtRealName.Text, txtEmail.Text, txtPassword.Password, txtPassword2.Password, txtInvitationCode.Text, txtCaptcha.Text, chkTerms.IsChecked.Value);
            }
        }

        /// <summary>
        /// Disables the text, password and link inputs while busy and re-enables them afterwards.
        /// chkTerms, linkRefreshCaptcha, btnSubmit and btnCancel are not changed by this override.
        /// The base call comes last, after the inputs have been toggled.
        /// </summary>
        protected override void SetIsBusy(bool isBusy) {
            txtEmail.IsEnabled = !isBusy;
            txtCaptcha.IsEnabled = !isBusy;
            txtUserName.IsEnabled = !isBusy;
            txtRealName.IsEnabled = !isBusy;
            txtPassword.IsEnabled = !isBusy;
            txtPassword2.IsEnabled = !isBusy;
            txtInvitationCode.IsEnabled = !isBusy;
            linkTermsOfService.IsEnabled = !isBusy;
            linkSignIn.IsEnabled = !isBusy;
            base.SetIsBusy(isBusy);
        }

        /// <summary>
        /// Clears every typed value, including both password boxes, before the base reset. chkTerms
        /// and imgCaptcha keep their current state.
        /// </summary>
        public override void Reset() {
            txtEmail.Clear();
            txtCaptcha.Clear();
            txtUserName.Clear();
            txtRealName.Clear();
            txtPassword.Clear();
            txtPassword2.Clear();
            txtInvitationCode.Clear();
            base.Reset();
        }

        /// <summary>
        /// The flag makes repeated calls do nothing. LoadComponent parses the markup at the
        /// relative component URI into this instance and calls Connect for each element that
        /// carries a connection id.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (this._contentLoaded) {
                return;
            }
            this._contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Dalmevo.Core;component/client/controls/account/signupcontrol.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        /// <summary>
        /// Builds a delegate of the requested type, bound to this instance, for the method named by
        /// handler, so handlers can be attached by name. Delegate.CreateDelegate throws if no
        /// matching method exists.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        /// <summary>
        /// Called once per connection id while the markup loads. Each id is tied to one element of
        /// the loaded markup, and the cast in each case must match that element's type or an
        /// InvalidCastException is thrown.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
                this.bodyBefore = ((System.Windows.Controls.Grid)(target));
                return;
            case 2:
                this.Fields = ((System.Windows.Controls.StackPanel)(target));
                return;
            // RequestInvitation_Click is attached here and again to the unnamed hyperlink in case
            // 27.
            case 3:
                this.linkHere = ((System.Windows.Documents.Hyperlink)(target));
                
                #line 47 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                this.linkHere.Click += new System.Windows.RoutedEventHandler(this.RequestInvitation_Click);
                
                #line default
                #line hidden
                return;
            case 4:
                this.linkSignIn = ((System.Windows.Controls.TextBlock)(target));
                return;
            // Unnamed elements such as this hyperlink get no field, only a Click handler.
            // SignIn_Click is attached again in case 25.
            case 5:
                
                #line 53 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.SignIn_Click);
                
                #line default
                #line hidden
                return;
            // Cases 6 to 12 give each text and password field the same two handlers,
            // TextBox_KeyDown and TextBox_GotFocus, so a change to either handler affects all
            // seven inputs.
            case 6:
                this.txtUserName = ((System.Windows.Controls.TextBox)(target));
                
                #line 62 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                this.txtUserName.KeyDown += new System.Windows.Input.KeyEventHandler(this.TextBox_KeyDown);
                
                #line default
                #line hidden
                
                #line 62 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                this.txtUserName.GotFocus += new System.Windows.RoutedEventHandler(this.TextBox_GotFocus);
                
                #line default
                #line hidden
                return;
            case 7:
                this.txtRealName = ((System.Windows.Controls.TextBox)(target));
                
                #line 66 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                this.txtRealName.KeyDown += new System.Windows.Input.KeyEventHandler(this.TextBox_KeyDown);
                
                #line default
                #line hidden
                
                #line 66 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                this.txtRealName.GotFocus += new System.Windows.RoutedEventHandler(this.TextBox_GotFocus);
                
                #line default
                #line hidden
                return;
            case 8:
                this.txtEmail = ((System.Windows.Controls.TextBox)(target));
                
                #line 70 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                this.txtEmail.KeyDown += new System.Windows.Input.KeyEventHandler(this.TextBox_KeyDown);
                
                #line default
                #line hidden
                
                #line 70 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                this.txtEmail.GotFocus += new System.Windows.RoutedEventHandler(this.TextBox_GotFocus);
                
                #line default
                #line hidden
                return;
            case 9:
                this.txtPassword = ((System.Windows.Controls.PasswordBox)(target));
                
                #line 75 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                this.txtPassword.KeyDown += new System.Windows.Input.KeyEventHandler(this.TextBox_KeyDown);
                
                #line default
                #line hidden
                
                #line 75 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                this.txtPassword.GotFocus += new System.Windows.RoutedEventHandler(this.TextBox_GotFocus);
                
                #line default
                #line hidden
                return;
            case 10:
                this.txtPassword2 = ((System.Windows.Controls.PasswordBox)(target));
                
                #line 80 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                this.txtPassword2.KeyDown += new System.Windows.Input.KeyEventHandler(this.TextBox_KeyDown);
                
                #line default
                #line hidden
                
                #line 80 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                this.txtPassword2.GotFocus += new System.Windows.RoutedEventHandler(this.TextBox_GotFocus);
                
                #line default
                #line hidden
                return;
            case 11:
                this.txtInvitationCode = ((System.Windows.Controls.TextBox)(target));
                
                #line 85 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                this.txtInvitationCode.KeyDown += new System.Windows.Input.KeyEventHandler(this.TextBox_KeyDown);
                
                #line default
                #line hidden
                
                #line 85 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                this.txtInvitationCode.GotFocus += new System.Windows.RoutedEventHandler(this.TextBox_GotFocus);
                
                #line default
                #line hidden
                return;
            case 12:
                this.txtCaptcha = ((System.Windows.Controls.TextBox)(target));
                
                #line 95 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                this.txtCaptcha.KeyDown += new System.Windows.Input.KeyEventHandler(this.TextBox_KeyDown);
                
                #line default
                #line hidden
                
                #line 95 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                this.txtCaptcha.GotFocus += new System.Windows.RoutedEventHandler(this.TextBox_GotFocus);
                
                #line default
                #line hidden
                return;
            // imgCaptcha gets only a field; the hyperlink in the next case is the one wired to
            // RefreshCaptcha_Click.
            case 13:
                this.imgCaptcha = ((System.Windows.Controls.Image)(target));
                return;
            case 14:
                this.linkRefreshCaptcha = ((System.Windows.Documents.Hyperlink)(target));
                
                #line 108 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                this.linkRefreshCaptcha.Click += new System.Windows.RoutedEventHandler(this.RefreshCaptcha_Click);
                
                #line default
                #line hidden
                return;
            case 15:
                this.chkTerms = ((System.Windows.Controls.CheckBox)(target));
                return;
            case 16:
                this.linkTermsOfService = ((System.Windows.Controls.TextBlock)(target));
                return;
            // TermsOfService_Click goes to an unnamed hyperlink. linkTermsOfService from case 16
            // only gets a field, and that field is what SetIsBusy disables.
            case 17:
                
                #line 113 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.TermsOfService_Click);
                
                #line default
                #line hidden
                return;
            case 18:
                this.btnSubmit = ((System.Windows.Controls.Button)(target));
                
                #line 125 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                this.btnSubmit.Click += new System.Windows.RoutedEventHandler(this.btnSubmit_Click);
                
                #line default
                #line hidden
                return;
            case 19:
                this.btnCancel = ((System.Windows.Controls.Button)(target));
                
                #line 128 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                this.btnCancel.Click += new System.Windows.RoutedEventHandler(this.btnCancel_Click);
                
                #line default
                #line hidden
                return;
            case 20:
                this.spinner = ((Galvitix.Core.Client.Controls.Spinner.Spinner)(target));
                return;
            case 21:
                this.txtError = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 22:
                this.bodyAfter = ((System.Windows.Controls.ScrollViewer)(target));
                return;
            // ActivateAccount_Click is attached to two unnamed hyperlinks, here and in case 26.
            case 23:

                #line 147 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.ActivateAccount_Click);

                #line default
                #line hidden
                return;
            case 24:
                this.stackLinks = ((System.Windows.Controls.StackPanel)(target));
                return;
            // Cases 25 to 28 attach handlers to unnamed hyperlinks. They reuse SignIn_Click,
            // ActivateAccount_Click and RequestInvitation_Click and add VisitWebsite_Click.
            case 25:

                #line 161 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.SignIn_Click);

                #line default
                #line hidden
                return;
            case 26:

                #line 165 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.ActivateAccount_Click);

                #line default
                #line hidden
                return;
            case 27:

                #line 169 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.RequestInvitation_Click);

                #line default
                #line hidden
                return;
            case 28:

                #line 173 "..\..\..\..\Client\Controls\Account\SignUpControl.xaml"
                ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.VisitWebsite_Click);

                #line default
                #line hidden
                return;
            }
            // Reached only for an id that has no case, since every case returns.
            this._contentLoaded = true;
        }
    }
}
