/*
 * Wraps arbitrary content in a modal dialog with an OK button and an optional Cancel button, and
 * reports which one the user chose. The constructor fills the XAML parts and creates a
 * CustomWindow, but nothing is shown until Show puts this control into that window and blocks in
 * ShowDialog. The click and key handlers share m_result with Show: each writes the choice and then
 * hides the window, and Show returns whatever m_result holds once ShowDialog returns. Title and
 * the two button captions are dependency properties registered in the static constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Galvitix.Core.Client.Windows;

namespace Galvitix.Core.Client.Controls {
    /// <summary>
    /// Interaction logic for MessageBox.xaml
    /// </summary>
    internal partial class MessageBox : CustomControl {
        /// <summary>
        /// Host window, created once per instance in the constructor; Show reuses it as the dialog.
        /// </summary>
        private readonly CustomWindow m_window;
        /// <summary>
        /// Starts as Cancel, so a dialog closed any way other than the OK button or the Return key
        /// reports Cancel, since only those two paths write Ok.
        /// </summary>
        private MessageBoxResult m_result = MessageBoxResult.Cancel;

        /// <summary>
        /// Overload with no Cancel caption: CancelButtonText is passed as null.
        /// </summary>
        public MessageBox(object content, string title, MessageBoxButton button, string okButtonText)
            : this(content, title, button, okButtonText, null) {
        }

        public MessageBox(object content, string title, MessageBoxButton button, string okButtonText,
                          string cancelButtonText) {
            InitializeComponent();
            this.contentControl.Content = content;
            this.Title = title;
            this.IsMaskable = false;
            // Only MessageBoxButton.Ok hides the Cancel button; every other value leaves it
            // visible.
            this.btnCancel.Visibility = button == MessageBoxButton.Ok ? Visibility.Collapsed : Visibility.Visible;
            OkButtonText = okButtonText;
            CancelButtonText = cancelButtonText;

            // The window is built here but only receives this control as its content in Show.
            m_window = new CustomWindow();
            m_window.CloseOnEscape = true;
        }

        /// <summary>
        /// Blocks in ShowDialog, then returns the choice stored by the handlers; for example,
        /// clicking OK sets m_result to Ok and hides the window, and Show then returns Ok.
        /// </summary>
        public MessageBoxResult Show() {
            m_window.Content = this;
            m_window.ShowDialog();
            return m_result;
        }


        #region Title Property

        private static readonly DependencyProperty TitleProperty;

        public string Title {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Change callback wired up in the static constructor; it writes the new value back through
        /// the Title property.
        /// </summary>
        private static void TitleChanged(DependencyObject property, DependencyPropertyChangedEventArgs args) {
            MessageBox control = (MessageBox)property;
            control.Title = (string)args.NewValue;
        }

        #endregion

        #region OkButtonText Property

        private static readonly DependencyProperty OkButtonTextProperty;

        public string OkButtonText {
            get { return (string)GetValue(OkButtonTextProperty); }
            set { SetValue(OkButtonTextProperty, value); }
        }

        private static void OkButtonTextChanged(DependencyObject property, DependencyPropertyChangedEventArgs args) {
            MessageBox control = (MessageBox)property;
            control.OkButtonText = (string)args.NewValue;
        }

        #endregion

        #region CancelButtonText Property

        private static readonly DependencyProperty CancelButtonTextProperty;

        public string CancelButtonText {
            get { return (string)GetValue(CancelButtonTextProperty); }
            set { SetValue(CancelButtonTextProperty, value); }
        }

        private static void CancelButtonTextChanged(DependencyObject property, DependencyPropertyChangedEventArgs args) {
            MessageBox control = (MessageBox)property;
            control.CancelButtonText = (string)args.NewValue;
        }

        #endregion

        /// <summary>
        /// Registers the three string properties, each with a null default and its change callback.
        /// The static constructor runs before any instance is built, so the readonly fields are set
        /// before the getters and setters use them.
        /// </summary>
        static MessageBox() {
            PropertyChangedCallback titleChanged = TitleChanged;
            PropertyChangedCallback okButtonTextChanged = OkButtonTextChanged;
            PropertyChangedCallback cancelButtonTextChanged = CancelButtonTextChanged;

            var titleMetadata = new PropertyMetadata(titleChanged);
            var okButtonTextMetadata = new PropertyMetadata(okButtonTextChanged);
            var cancelButtonTextMetadata = new PropertyMetadata(cancelButtonTextChanged);

            MessageBox.TitleProperty = DependencyProperty.Register("Title", typeof(string),
                                                                   typeof(MessageBox), titleMetadata);

            MessageBox.OkButtonTextProperty = DependencyProperty.Register("OkButtonText", typeof(string),
                                                                          typeof(MessageBox), okButtonTextMetadata);

            MessageBox.CancelButtonTextProperty = DependencyProperty.Register("CancelButtonText", typeof(string),
                                                                              typeof(MessageBox),
                                                                              cancelButtonTextMetadata);
        }

        private void Cancel_Click(object sender, RoutedEventArgs e) {
            m_result = MessageBoxResult.Cancel;
            m_window.Hide();
        }

        private void Ok_Click(object sender, RoutedEventArgs e) {
            m_result = MessageBoxResult.Ok;
            m_window.Hide();
        }

        /// <summary>
        /// Return acts like the OK button; every other key is ignored by this handler.
        /// </summary>
        private void ThisMessageBox_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                m_result = MessageBoxResult.Ok;
                m_window.Hide();
            }
        }
    }
}
