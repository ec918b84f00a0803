/*
 * Serves as the base for the account dialog's content controls. After initialization it looks up a
 * fixed set of named elements, any of which may be absent, and exposes write-only properties that
 * set their text, visibility and enabled state. Click handlers that markup can wire up raise
 * matching Action events for the host. Submit is reached by the submit button or by Enter when not
 * busy, and does nothing unless a subclass overrides it. IsBusy drives SetIsBusy, which subclasses
 * override to disable their own inputs. Reset returns the error, busy, success and captcha state
 * to their defaults.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Galvitix.Core.Utils;
using Image = System.Windows.Controls.Image;

namespace Galvitix.Core.Client.Controls.Account {
    /// <summary>
    /// All user-control elements inside an account dialog should derive from this type.
    /// </summary>
    internal class AccountContentControl : UserControl {
        /// <summary>
        /// KeyDown is a bubbling routed event, so key presses in child text boxes reach this
        /// handler unless a child marks them handled.
        /// </summary>
        public AccountContentControl() {
            KeyDown += AccountContentControl_KeyDown;
        }

        protected override void OnInitialized(EventArgs e) {
            // Each lookup is optional: a name that is missing, or that names an element of another
            // type, leaves its field null, and every later use of these fields checks for null.
            base.OnInitialized(e);

            // Lookup named elements
            object testName = FindName("txtError");
            object buttonSubmitName = FindName("btnSubmit");
            object buttonCancelName = FindName("btnCancel");
            object bodyAfterName = FindName("bodyAfter");
            object bodyBeforeName = FindName("bodyBefore");
            object imgCaptchaName = FindName("imgCaptcha");
            object stackLinksName = FindName("stackLinks");
            object linkHereName = FindName("linkHere");
            object linkRefreshCaptchaName = FindName("linkRefreshCaptcha");
            object spinnerName = FindName("spinner");

            if(testName != null && testName is TextBlock) {
                txtError = (TextBlock)testName;
            }
            if(buttonSubmitName != null && buttonSubmitName is Button) {
                btnSubmit = (Button)buttonSubmitName;
            }
            if(buttonCancelName != null && buttonCancelName is Button) {
                btnCancel = (Button)buttonCancelName;
            }
            if(bodyAfterName != null && bodyAfterName is UIElement) {
                bodyAfter = (UIElement)bodyAfterName;
            }
            if(bodyBeforeName != null && bodyBeforeName is UIElement) {
                bodyBefore = (UIElement)bodyBeforeName;
            }
            if(imgCaptchaName != null && imgCaptchaName is Image) {
                imgCaptcha = (Image)imgCaptchaName;
            }
            if(stackLinksName != null && stackLinksName is UIElement) {
                stackLinks = (UIElement)stackLinksName;
            }
            if(linkHereName != null && linkHereName is UIElement) {
                linkHere = (UIElement)linkHereName;
            }
            if(linkRefreshCaptchaName != null && linkRefreshCaptchaName is UIElement) {
                linkRefreshCaptcha = (UIElement)linkRefreshCaptchaName;
            }
            if(spinnerName != null && spinnerName is UIElement) {
                spinner = (UIElement)spinnerName;
            }
        }


        /// <summary>
        /// Resets everything
        /// </summary>
        public virtual void Reset() {
            // Each assignment goes through its setter. Together they blank the error text, show
            // submit and hide cancel and the spinner, re-enable the links, show bodyBefore and
            // collapse bodyAfter, and remove the captcha image.
            Error = null;
            IsBusy = false;
            Success = false;
            Captcha = null;
        }



        #region Controls

        /// <summary>
        /// These fields are filled only in OnInitialized, and any of them stays null when a derived
        /// control's markup lacks that name.
        /// </summary>
        private Image imgCaptcha;
        private TextBlock txtError;
        /// <summary>
        /// The buttons are stored as UIElement because only their Visibility is used here.
        /// </summary>
        private UIElement btnSubmit, btnCancel;
        private UIElement bodyAfter, bodyBefore;
        private UIElement stackLinks;
        private UIElement linkHere;
        private UIElement linkRefreshCaptcha;
        private UIElement spinner;
        /// <summary>
        /// Holds the last value passed to SetIsBusy; the Enter handler reads it to ignore Enter
        /// while busy.
        /// </summary>
        private bool busy;
        #endregion



        #region Events

        /// <summary>
        /// Cancels primary user action.
        /// </summary>
        public virtual event Action Cancel;



        /// <summary>
        /// Each event below is raised only by its matching _Click handler. A subclass that declares
        /// an event with the same name gets a separate event, which these handlers never raise.
        /// </summary>
        public virtual event Action SignIn;



        public virtual event Action SignUp;



        public virtual event Action ContactUs;



        public virtual event Action VisitWebsite;



        public virtual event Action ResetPassword;



        public virtual event Action ForgotPassword;



        public virtual event Action TermsOfService;



        public virtual event Action RefreshCaptcha;



        public virtual event Action ActivateAccount;



        public virtual event Action RequestInvitation;



        public virtual event Action GetActivationCode;



        public virtual event Action ValidateInvitation;
        #endregion



        #region Event Handlers

        /// <summary>
        /// Any key other than Enter is ignored, and so is Enter while the control is busy.
        /// </summary>
        private void AccountContentControl_KeyDown(object sender, KeyEventArgs e) {
            if(e.Key != Key.Enter || busy) {
                return;
            }
            Submit();
        }



        /// <summary>
        /// Invoked when [[btnSubmit]] is clicked
        /// </summary>
        protected virtual void Submit() {}



        protected void btnSubmit_Click(object sender, RoutedEventArgs e) {
            // A click reaches Submit without the busy check that guards Enter; while busy,
            // SetIsBusy only hides the submit button.
            Submit();
        }


        
        protected void TextBox_KeyDown(object sender, KeyEventArgs e) {}



        protected void TextBox_GotFocus(object sender, RoutedEventArgs e) {
            // Focus selects all content so that typing replaces it. A TextBox selects its full
            // Text range, a PasswordBox uses SelectAll because it has no Text, and any other
            // sender is ignored.
            if(sender is TextBox) {
                var textBox = (TextBox)sender;
                textBox.Select(0, textBox.Text.Length);
                return;
            }
            if(sender is PasswordBox) {
                var textBox = (PasswordBox)sender;
                textBox.SelectAll();
            }
        }



        protected void RequestInvitation_Click(object sender, RoutedEventArgs e) {
            // This null check is needed because raising an event with no subscribers would throw a
            // NullReferenceException; every _Click handler below follows the same pattern.
            if(RequestInvitation != null) {
                RequestInvitation();
            }
        }



        /// <summary>
        /// Invoked when [[btnCancel]] is clicked
        /// </summary>
        protected void btnCancel_Click(object sender, RoutedEventArgs e) {
            if(Cancel != null) {
                Cancel();
            }
        }



        /// <summary>
        /// Invoked when [[ActivateAccount]] clicked
        /// </summary>
        protected void ActivateAccount_Click(object sender, RoutedEventArgs e) {
            if(ActivateAccount != null) {
                ActivateAccount();
            }
        }



        /// <summary>
        /// Invoked when [[SignIn]] is clicked
        /// </summary>
        protected void SignIn_Click(object sender, RoutedEventArgs e) {
            if(SignIn != null) {
                SignIn();
            }
        }



        /// <summary>
        /// Invoked when [[VisitWebsite]] is clicked
        /// </summary>
        protected void VisitWebsite_Click(object sender, RoutedEventArgs e) {
            if(VisitWebsite != null) {
                VisitWebsite();
            }
        }



        /// <summary>
        /// Invoked when [[TermsOfService]] is clicked
        /// </summary>
        protected void TermsOfService_Click(object sender, RoutedEventArgs e) {
            if(TermsOfService != null) {
                TermsOfService();
            }
        }



        /// <summary>
        /// Invoked when [[SignUp]] is clicked
        /// </summary>
        protected void SignUp_Click(object sender, RoutedEventArgs e) {
            if(SignUp != null) {
                SignUp();
            }
        }



        /// <summary>
        /// Invoked when [[ResetPassword]] is clicked
        /// </summary>
        protected void ResetPassword_Click(object sender, RoutedEventArgs e) {
            if(ResetPassword != null) {
                ResetPassword();
            }
        }


        
        /// <summary>
        /// Invoked when [[ForgotPassword]] is clicked
        /// </summary>
        protected void ForgotPassword_Click(object sender, RoutedEventArgs e) {
            if(ForgotPassword != null) {
                ForgotPassword();
            }
        }



        /// <summary>
        /// Invoked when [[ContactUs]] is clicked
        /// </summary>
        protected void ContactUs_Click(object sender, RoutedEventArgs e) {
            if(ContactUs != null) {
                ContactUs();
            }
        }



        /// <summary>
        /// Invoked when [[GetActivationCode]] clicked
        /// </summary>
        protected void GetActivationCode_Click(object sender, RoutedEventArgs e) {
            if(GetActivationCode != null) {
                GetActivationCode();
            }
        }



        /// <summary>
        /// Invoked when [[linkRefreshCaptchaName]] is clicked
        /// </summary>
        protected void RefreshCaptcha_Click(object sender, RoutedEventArgs e) {
            if(RefreshCaptcha != null) {
                RefreshCaptcha();
            }
        }



        /// <summary>
        /// Invoked when [[ValidateInvitation]] is clicked
        /// </summary>
        protected void ValidateInvitation_Click(object sender, RoutedEventArgs e) {
            if(ValidateInvitation != null) {
                ValidateInvitation();
            }
        }
        #endregion



        #region Properties

        public bool Success {
            set {
                // When GuiDispatcherUtil.InvokeProperty returns true, the setter stops here and
                // touches no element; only a false result lets it update the controls below.
                if(GuiDispatcherUtil.InvokeProperty(this, "Success", value)) {
                    return;
                }
                // With value true, bodyBefore becomes Collapsed and bodyAfter Visible; false, as
                // Reset uses, gives the reverse. Since Collapsed takes no layout space, the two
                // bodies take turns in the same area.
                Visibility success = value
                    ? Visibility.Collapsed
                    : Visibility.Visible;
                Visibility failure = value
                    ? Visibility.Visible
                    : Visibility.Collapsed;
                if(bodyBefore != null) {
                    bodyBefore.Visibility = success;
                }
                if(bodyAfter != null) {
                    bodyAfter.Visibility = failure;
                }
            }
        }



        public string Error {
            set {
                if(GuiDispatcherUtil.InvokeProperty(this, "Error", value)) {
                    return;
                }
                if(txtError != null) {
                    // Null becomes an empty string, so Error = null, as in Reset, blanks the
                    // message.
                    txtError.Text = value ?? string.Empty;
                }
            }
        }



        public bool IsBusy {
            set {
                // This setter passes a delegate to SetIsBusy instead of the property name. A
                // delegate to a virtual method binds to the override, so a subclass's SetIsBusy
                // runs on either path.
                if(GuiDispatcherUtil.InvokeMethod(new Action<bool>(SetIsBusy), value)) {
                    return;
                }
                SetIsBusy(value);
            }
        }



        protected virtual void SetIsBusy(bool isBusy) {
            // The flag is set before any element check, so the Enter guard follows IsBusy even
            // when the markup has none of the optional elements.
            busy = isBusy;
            if(btnSubmit != null) {
                // Hidden, unlike Collapsed, keeps each element's layout space, so submit, cancel
                // and the spinner trade places without shifting the dialog.
                btnSubmit.Visibility = isBusy
                    ? Visibility.Hidden
                    : Visibility.Visible;
            }
            if(btnCancel != null) {
                btnCancel.Visibility = isBusy
                    ? Visibility.Visible
                    : Visibility.Hidden;
            }
            if(spinner != null) {
                spinner.Visibility = isBusy
                   ? Visibility.Visible
                   : Visibility.Hidden;
            }
            if(txtError != null) {
                // Only entering busy clears the message. Leaving busy keeps the text, so an Error
                // set before IsBusy = false stays visible.
                if(isBusy) {
                    // Clear errors when busying UI
                    txtError.Text = string.Empty;
                }
            }
            // Controls which can cause violations with timing
            if(stackLinks != null) {
                // In WPF, IsEnabled is inherited, so disabling stackLinks also disables every link
                // inside it.
                stackLinks.IsEnabled = !isBusy;
            }
            if(linkHere != null) {
                linkHere.IsEnabled = !isBusy;
            }
            if(linkRefreshCaptcha != null) {
                linkRefreshCaptcha.IsEnabled = !isBusy;
            }
        }



        public ImageSource Captcha {
            set {
                if(GuiDispatcherUtil.InvokeProperty(this, "Captcha", value)) {
                    return;
                }
                if(imgCaptcha != null) {
                    // A null value clears the image, which Reset relies on.
                    imgCaptcha.Source = value;
                }
            }
        }
        #endregion
    }
}
