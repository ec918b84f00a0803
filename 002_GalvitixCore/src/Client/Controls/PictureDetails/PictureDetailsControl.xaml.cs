using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Galvitix.Core.Utils;
using Galvitix.Core.Providers;
using Galvitix.Core.Pictures;
using Size = Galvitix.Core.Pictures.Size;

namespace Galvitix.Core.Client.Controls.PictureDetails
{
	internal partial class PictureDetailsControl : UserControl, IProviderPictureDetailsControl
	{
		public event Action OpenUrl;
		public event Action OpenLicense;
		public event Action OpenCopyright;


		public PictureDetailsControl()
		{
			InitializeComponent();
		}

		UIElement IProviderPictureDetailsControl.PictureDetailsControl
		{
			get { return this; }
		}


		public void SetDetails(Picture picture, Size size)
		{
			// A null picture leaves the previously shown details unchanged.
			if (picture == null) return;

			SetText(txtTitle, picture.Title);
			txtTitleToolTip.Text = txtTitle.Text;
			SetText(txtPhotographer, picture.Owner.RealName);
			txtPhotographerToolTip.Text = txtPhotographer.Text;

			if (picture[size] != null)
			{
				SetText(txtFileType, picture[size].FileType);
				// A file size of zero or less is passed as null, which hides its line.
				SetText(txtSize, picture[size].FileSizeKb <= 0 ? null : picture[size].FileSizeKb.ToString("n0"));
				// Both dimensions must be positive: width 640 with height 0 passes a null height
				// and hides the line, while 1024 by 768 shows as "1,024 x 768" under comma digit
				// grouping.
				SetText(txtDimensions, "{0} x {1}", picture[size].Width > 0 ? picture[size].Width.ToString("n0") : null,
													picture[size].Height > 0 ? picture[size].Height.ToString("n0") : null);
			}

			// DateTime.MinValue is treated as an unknown date, and that line is hidden.
			SetText(txtDateTaken, picture.DateTaken > DateTime.MinValue ? picture.DateTaken.ToShortDateString() : null);
			SetText(txtDatePublished, picture.DatePublished > DateTime.MinValue ? picture.DatePublished.ToShortDateString() : null);

			SetText(txtUrl, picture.DisplayUrl);
			txtUrlToolTip.Text = txtUrl.Text;

			// Without a license URL, the plain run is shown and the link run is hidden by passing
			// it null; with a URL it is the reverse, so only one of the pair is visible.
			if (StringUtil.IsWhitespaceOrNullOrBlank(picture.License.Url))
			{
				SetText(txtLicense, picture.License.Name);
				SetText(txtLicenseLink, null);
				txtLicenseToolTip.Text = picture.License.Name;
			}
			else
			{
				SetText(txtLicenseLink, picture.License.Name);
				SetText(txtLicense, null);
				txtLicenseLinkToolTip.Text = picture.License.Name;
			}

			if (StringUtil.IsWhitespaceOrNullOrBlank(picture.Copyright.Url))
			{
				SetText(txtCopyright, picture.Copyright.Text);
				SetText(txtCopyrightLink, null);
				txtCopyrightToolTip.Text = picture.Copyright.Text;
			}
			else
			{
				SetText(txtCopyrightLink, picture.Copyright.Text);
				SetText(txtCopyright, null);
				txtCopyrightLinkToolTip.Text = picture.Copyright.Text;
			}
		}


		private void SetText(Run run, string value)
		{
			SetText(run, "{0}", value);
		}


		private void SetText(Run run, string format, params string[] values)
		{
			// The values count as empty when there are none, the first is null, or any one is
			// blank; a single empty value hides the line even if the others are set.
			var valuesAreEmpty = false;

			if ((values.Length > 0) && (values[0] != null))
			{
				foreach (var value in values)
				{
					if (StringUtil.IsWhitespaceOrNullOrBlank(value))
					{
						valuesAreEmpty = true;
						break;
					}
				}
			}
			else
			{
				valuesAreEmpty = true;
			}

			if (valuesAreEmpty)
			{
				// When the line is hidden, the run keeps whatever text it had before.
				SetElementVisibility(run.Parent, Visibility.Collapsed);
			}
			else
			{
				run.Text = string.Format(format, (object[])values);
				SetElementVisibility(run.Parent, Visibility.Visible);
			}
		}


		/// <summary>
		/// Walks up the Parent chain from the run through its enclosing text elements until it
		/// reaches the TextBlock, then sets that block's visibility; a null parent stops the walk.
		/// </summary>
		private void SetElementVisibility(object element, Visibility visibility)
		{
			if (element == null) return;

			if (element is TextBlock)
			{
				((TextBlock)element).Visibility = visibility;
			}
			else
			{
				SetElementVisibility(((TextElement)element).Parent, visibility);
			}
		}


		private void Url_Click(object sender, RoutedEventArgs e)
		{
			// Each link click raises its event only when there is at least one subscriber.
			if (OpenUrl != null) OpenUrl();
		}


		private void Copyright_Click(object sender, RoutedEventArgs e)
		{
			if (OpenCopyright != null) OpenCopyright();
		}


		private void License_Click(object sender, RoutedEventArgs e)
		{
			if (OpenLicense != null) OpenLicense();
		}
	}
}
