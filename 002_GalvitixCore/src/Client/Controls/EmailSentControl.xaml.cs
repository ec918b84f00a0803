/*
 * Shows a picture in a control by assigning the image source passed to the constructor to its
 * preview element.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace Galvitix.Core.Client.Controls
{
	/// <summary>
	/// Interaction logic for EmailSentControl.xaml
	/// </summary>
	internal partial class EmailSentControl : UserControl
	{
		public EmailSentControl(ImageSource bitmap)
		{
			InitializeComponent();

			imgPreview.Source = bitmap;
		}
	}
}
