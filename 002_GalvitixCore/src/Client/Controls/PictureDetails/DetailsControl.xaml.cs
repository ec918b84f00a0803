/*
 * Overlay panel shown over a picture that holds localized captions and, inside an expander, a
 * details element supplied by a provider. It starts hidden, and callers toggle it with Show and
 * Hide. Assigning PictureDetailsControl either hides the expander when the value is the basic
 * details type, or replaces the grid's content with the new element's visual and reveals the
 * expander.
 */
namespace Galvitix.Core.Client.Controls.PictureDetails
{
    using System.Windows;
    using System.Windows.Controls;
    using Galvitix.Core.Pictures;
    using Galvitix.Core.Providers;
    using Galvitix.Core.Utils;

    /// <summary>
    /// Interaction logic for DetailsControl.xaml
    /// </summary>
    internal partial class DetailsControl : CustomControl
    {
        private IProviderPictureDetailsControl m_pictureDetailsControl;

        public DetailsControl()
        {
            this.InitializeComponent();

            // The control starts as Hidden rather than Collapsed, so it keeps its layout space
            // while invisible.
            this.Visibility = Visibility.Hidden;
            this.SetStrings();
        }

        internal IProviderPictureDetailsControl PictureDetailsControl
        {
            set
            {
                this.m_pictureDetailsControl = value;

                // For the basic details type the grid's previous content is left as it was, and
                // only the expander is hidden.
                if (this.m_pictureDetailsControl is PictureDetailsBasicControl)
                {
                    this.expPanel.Visibility = Visibility.Hidden;
                }
                else
                {
                    // The grid is cleared first so it holds only the newest details element
                    // instead of stacking one element per picture.
                    this.grdDetails.Children.Clear();
                    this.grdDetails.Children.Add(value.PictureDetailsControl);

                    this.expPanel.Visibility = Visibility.Visible;
                }
            }
        }

        internal bool IsDetailsExpanded
        {
            get
            {
                return this.expPanel.IsExpanded;
            }
            set
            {
                this.expPanel.IsExpanded = value;
            }
        }

        /// <summary>
        /// Shows the details, while the mouse is over the picture.
        /// </summary>
        internal void Show()
        {
            this.Visibility = Visibility.Visible;
        }

        internal void Hide()
        {
            this.Visibility = Visibility.Hidden;
        }

        private void SetStrings()
        {
            this.txtPictureDetails.Text
                = StringProvider.GetString(Client.Resources.Strings.PreviewControlDetails_PictureDetails);
            this.txtBuyImage.Text = StringProvider.GetString(Client.Resources.Strings.PreviewControlDetails_BuyImage);
            this.txtCopyrightNoticeText.Text
                = StringProvider.GetString(Client.Resources.Strings.PreviewControlDetails_CopyrightNotice);
        }
    }
}
