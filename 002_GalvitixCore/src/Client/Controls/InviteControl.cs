namespace Galvitix.Core.Client.Controls 
{
	using System;
	using System.Windows;

	/// <summary>
	/// The invite dialog: the e-mail dialog without a picture, whose Send invites.
	/// </summary>
	internal class InviteControl : SendEmailControl 
	{
		/// <summary>
		/// Fired when we press invite, with the name, the recipients and the message
		/// </summary>
		public event Action<string, string, string> Invite
		{
			add { this.Send += value; }
			remove { this.Send -= value; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InviteControl"/> class.
		/// </summary>
		public InviteControl()
		{
			this.imgPreview.Visibility = Visibility.Collapsed;
			this.btnSend.Content = "Invite";
		}

		/// <summary>
		/// Does the invite.
		/// </summary>
		public void DoInvite()
		{
			this.DoSend();
		}
	}
}
