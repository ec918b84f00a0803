using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Galvitix.Core.Client.Controls;
using Galvitix.Core.Client.Windows;
using Galvitix.Core.Pictures;
using Galvitix.Core.Utils;
using Galvitix.Core.Web;
using Galvitix.Core.Web.WebService.Account;
using Size = Galvitix.Core.Pictures.Size;

namespace Galvitix.Core.Controllers.Controls
{
    /// <summary>
    /// Shows the dialog that sends a picture by e-mail, validates the input as the invite dialog
    /// does, sends the request without waiting, and after a fixed delay shows that the e-mail was
    /// sent.
    /// </summary>
    internal class SendEmailController : IDisposable
    {
        private readonly CustomWindow m_sendEmailWindow;
        private readonly SendEmailControl m_sendEmailControl;
        private readonly DispatcherTimer m_sendCompleteTimer = new DispatcherTimer();

        private Picture m_picture;
        private Size m_size;
        private BitmapImage m_bitmapImage;

        public SendEmailController()
        {
            m_sendCompleteTimer.Interval = TimeSpan.FromSeconds(1);
            m_sendCompleteTimer.Tick += SendCompleteTimer_Tick;

            m_sendEmailControl = new SendEmailControl();
            m_sendEmailControl.Send += SendEmailControl_Send;
            m_sendEmailControl.Close += SendEmailControl_Close;

            m_sendEmailWindow = new CustomWindow();
            m_sendEmailWindow.Content = m_sendEmailControl;
            m_sendEmailWindow.CloseOnEscape = true;
            m_sendEmailWindow.KeyDown += SendEmailWindow_KeyDown;
        }

        public string RealName
        {
            get { return m_sendEmailControl.RealName; }
        }

        /// <summary>
        /// Shows the dialog for the picture in the given size, and returns when it is closed.
        /// </summary>
        public void Show(Picture picture, Size size, BitmapImage bitmapImage, string realName)
        {
            m_picture = picture;
            m_size = size;
            m_bitmapImage = bitmapImage;

            m_sendEmailControl.Thumbnail = bitmapImage;
            m_sendEmailControl.RealName = realName;
            m_sendEmailControl.MaskOtherControls();
            m_sendEmailWindow.ShowDialog();
            m_sendEmailControl.UnmaskOtherControls();
        }

        public void Dispose()
        {
            m_sendCompleteTimer.Tick -= SendCompleteTimer_Tick;
            m_sendEmailWindow.KeyDown -= SendEmailWindow_KeyDown;
            m_sendEmailControl.Send -= SendEmailControl_Send;
            m_sendEmailControl.Close -= SendEmailControl_Close;
            m_sendEmailControl.Dispose();
        }

        private void SendEmailControl_Close()
        {
            m_sendEmailWindow.Hide();
        }

        private void SendEmailWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                m_sendEmailControl.DoSend();
            }
        }

        private void SendEmailControl_Send(string senderRealName, string recipients, string personalMessage)
        {
            List<string> emails = InviteController.ParseEmails(recipients);

            ErrorCode validationResult = InviteController.ValidateParams(senderRealName, emails);
            if (validationResult != ErrorCode.None)
            {
                m_sendEmailControl.ErrorMessage = StringProvider.GetString(validationResult);
                return;
            }

            // The service expects the addresses joined by ";sep;", as for invitations.
            var sendEmail = new SendEmail(senderRealName, string.Join(";sep;", emails.ToArray()), personalMessage, m_picture[m_size].Url);
            sendEmail.ExecuteAndForget();

            m_sendEmailControl.IsBusy = true;
            m_sendCompleteTimer.Start();
        }

        /// <summary>
        /// The e-mail counts as sent once the busy state has shown; the dialog makes way for the
        /// notice that shows the picture sent.
        /// </summary>
        private void SendCompleteTimer_Tick(object sender, EventArgs e)
        {
            m_sendCompleteTimer.Stop();
            m_sendEmailControl.IsBusy = false;
            m_sendEmailWindow.Hide();

            var messageBox = new MessageBox(new EmailSentControl(m_bitmapImage), "e-mail sent", MessageBoxButton.Ok, "OK");
            messageBox.MaskOtherControls();
            messageBox.Show();
            messageBox.UnmaskOtherControls();
            messageBox.Dispose();
        }
    }
}
