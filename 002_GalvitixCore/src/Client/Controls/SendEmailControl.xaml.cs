namespace Galvitix.Core.Client.Controls 
{
	using System;
	using System.Windows;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;
	using System.Windows.Controls;
	using log4net;
	using log4net.Config;


	/// <summary>
	/// Interaction logic for SendEmailControl.xaml
	/// </summary>
	internal partial class SendEmailControl : CustomControl 
	{
		/// <summary>
		/// The close event
		/// </summary>
		public override event Action Close;

		/// <summary>
		/// Fired when we press send
		/// </summary>
		public event Action<string, string, string> Send;

		/// <summary>
		/// Sets the picture's thumbnail
		/// </summary>
		public BitmapImage Thumbnail
		{
			set 
			{
				this.imgPreview.Source = value;
			}
		}

		/// <summary>
		/// Gets or sets the real name.
		/// </summary>
		/// <value>The real name.</value>
		public string RealName
		{
			get
			{
				return this.txtName.Text;
			}
			set
			{
				this.txtName.Text = value;
			}
		}

		public string ErrorMessage
		{
			set
			{
				this.txtError.Visibility = Visibility.Visible;
				// Error and success messages share the one text block and differ only by colour.
				this.txtError.Foreground = Brushes.Orange;
				this.txtError.Text = value;
			}
		}

		public string SuccessMessage 
		{
			set
			{
				this.txtError.Visibility = Visibility.Visible;
				this.txtError.Foreground = Brushes.LawnGreen;
				this.txtError.Text = value;

				// Remove we already sent it
				this.txtRecipients.Text = string.Empty;
			}
		}

		public bool IsBusy 
		{
			set
			{
				// Close is disabled along with Send while busy, so the panel cannot be dismissed
				// during a send.
				this.btnSend.IsEnabled = !value;
				this.btnClose.IsEnabled = !value;
				// Any earlier error or success text is hidden whenever the busy state changes, so
				// a result message must be set after IsBusy is turned off.
				this.txtError.Visibility = Visibility.Hidden;
				this.spinner.Visibility = (value == true) ? Visibility.Visible : Visibility.Collapsed;
				if (value == true)
				{
					this.spinner.Start();
				}
				else
				{
					this.spinner.Stop();
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SendEmailControl"/> class.
		/// </summary>
		public SendEmailControl()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Does the send.
		/// </summary>
		public void DoSend()
		{
			// With no handler attached, pressing Send does nothing and gives no feedback.
			if (this.Send != null) 
			{
				// Arguments go out in the order name, recipients, message, and the recipients text
				// is passed as typed, unsplit.
				this.Send(this.txtName.Text, this.txtRecipients.Text, this.txtMessage.Text);
			}
		}

		/// <summary>
		/// Handles the Click event of the btnClose control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void Close_Click(object sender, RoutedEventArgs e)
		{
			if (this.Close != null)
			{
				this.Close();
			}
		}

		/// <summary>
		/// Handles the Click event of the btnSend control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void Send_Click(object sender, RoutedEventArgs e)
		{
			this.DoSend();
		}
	}
}
