/*
 * WPF preview pane for one picture. It shows the bitmap, the provider, owner, album and licensing
 * notices, the available sizes and hover tags, and turns button and link clicks into events for
 * the host to handle. Each public setter and method first checks GuiDispatcherUtil and returns
 * early when that check succeeds. A typical sequence is Reset, then SetPictureDetails, which also
 * fills the sizes and swaps the details control, then SetPicture once the bitmap arrives. Layout
 * handlers recompute the details overlay position and the image size whenever the control, the
 * picture or the stretch checkbox changes.
 */
namespace Galvitix.Core.Client.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using Galvitix.Core.Client.Controls.Spinner;
    using Galvitix.Core.Client.Controls.SplitButton;
    using Galvitix.Core.Client.Utils;
    using Galvitix.Core.Pictures;
    using Galvitix.Core.Providers;
    using Galvitix.Core.Utils;
    using Resources;
    using Image = Galvitix.Core.Utils.Image;
    using Size = Galvitix.Core.Pictures.Size;

    /// <summary>
    /// Interaction logic for PreviewControl.xaml
    /// </summary>
    internal partial class PreviewControl : CustomControl
    {
        #region Constants

        /// <summary>
        /// This is the length in milliseconds of each half of the favorites and lightbox icon fade.
        /// A full icon swap therefore takes about 400 ms: a 200 ms fade out followed by a 200 ms
        /// fade in.
        /// </summary>
        private const int FAVORITES_ANIMATION_DURATION = 200;
        /// <summary>
        /// Tag hit boxes are squares whose side is this fraction of the image's rendered width. For
        /// example, a 600 px wide image gives 138 px squares.
        /// </summary>
        private const double TAG_SIZE_MULTIPLIER = 0.23d;

        #endregion Constants

        #region Events

        /// <summary>
        /// Each event is raised by the handlers below after a null check, so an event with no
        /// subscriber is skipped. Only ChangeSize and OpenPictureTag carry a value.
        /// </summary>
        public event Action Next;
        public event Action Save;
        public event Action SaveAs;
        public event Action OpenPicture;
        public event Action OpenPictureUrl;
        public event Action OpenPicturePurchaseUrl;
        public event Action OpenOwnerUrl;
        public event Action OpenAlbumUrl;
        public event Action OpenLicenseUrl;
        public event Action OpenCopyrightUrl;
        public event Action Previous;
        public event Action Favorites;
        public event Action Lightbox;
        public event Action FavoritesMenuOpening;
        public event Action DoDragDrop;
        public event Action SetAsWallpaper;
        public event Action CopyLink;
        public event Action CopyLinkMenuOpening;
        public event Action ShareViaEmail;
        public event Action ShareMenuOpening;
        public event Action<Size> ChangeSize;
        public event Action<PictureTag> OpenPictureTag;

        #endregion Events

        #region Variables

        /// <summary>
        /// Guards m_pictureTags, which SetPictureDetails replaces and imgPicture_MouseMove
        /// enumerates.
        /// </summary>
        private readonly object m_pictureTagsLock = new object();
        /// <summary>
        /// Serializes access to sizesControl across SelectPictureSize,
        /// SelectPictureSizeAndSendEvent and SetPictureSizes.
        /// </summary>
        private readonly object m_sizesLock = new object();

        private bool m_stretch;
        /// <summary>
        /// Both flags are nullable so that the first IsInFavorites or IsInLightbox assignment,
        /// whether true or false, is never skipped by the equality check.
        /// </summary>
        private bool? m_isInFavorites;
        private bool? m_isInLightbox;
        /// <summary>
        /// This flag only chooses the cursor; DoDragDrop is raised on mouse down regardless of its
        /// value.
        /// </summary>
        private bool m_isDragDropEnabled;
        /// <summary>
        /// Holds the icon picked by the last state change. It is applied either at once or when the
        /// fade-out animation completes.
        /// </summary>
        private BitmapImage m_favoritesImage;
        private BitmapImage m_lightboxImage;

        /// <summary>
        /// Null until SetPictureDetails first runs, which is also the first point at which the
        /// mouse-move handler can be attached. Items keep the same order as the rectangles built in
        /// imgPicture_MouseMove.
        /// </summary>
        private List<PictureTag> m_pictureTags;
        private IProviderPictureDetailsControl m_pictureDetailsControl;

        /// <summary>
        /// The animations work in pairs: each hide animation's Completed handler swaps in the new
        /// icon and then starts the matching show animation.
        /// </summary>
        private readonly DoubleAnimation m_hideFavoritesAnimation;
        private readonly DoubleAnimation m_showFavoritesAnimation;

        private readonly DoubleAnimation m_hideLightboxAnimation;
        private readonly DoubleAnimation m_showLightboxAnimation;

        /// <summary>
        /// Created once here and attached to brdrPicture by SetPicture; Reset(true) detaches it.
        /// </summary>
        private readonly OuterGlowBitmapEffect m_pictureOuterGlowEffect;
        private readonly StickyBitmapEffect m_buyNowEffect;

        #endregion Variables

        #region Constructors

        /// <summary>
        /// The three context menus are supplied by the host and attached to their split buttons.
        /// Dispose later disposes those buttons.
        /// </summary>
        public PreviewControl(ContextMenu favoritesContextMenu, ContextMenu copyLinkMenu, ContextMenu shareMenu)
        {
            this.InitializeComponent();
            this.SetStrings();

            this.btnFavorites.ContextMenu = favoritesContextMenu;
            this.btnCopyLink.ContextMenu = copyLinkMenu;
            this.btnShare.ContextMenu = shareMenu;

            this.m_showFavoritesAnimation = new DoubleAnimation(
                1, new Duration(TimeSpan.FromMilliseconds(FAVORITES_ANIMATION_DURATION)));
            this.m_hideFavoritesAnimation = new DoubleAnimation(
                0, new Duration(TimeSpan.FromMilliseconds(FAVORITES_ANIMATION_DURATION)));
            this.m_hideFavoritesAnimation.Completed += this.HideFavoritesAnimation_Completed;

            this.m_showLightboxAnimation = new DoubleAnimation(
                1, new Duration(TimeSpan.FromMilliseconds(FAVORITES_ANIMATION_DURATION)));
            this.m_hideLightboxAnimation = new DoubleAnimation(
                0, new Duration(TimeSpan.FromMilliseconds(FAVORITES_ANIMATION_DURATION)));
            this.m_hideLightboxAnimation.Completed += this.HideLightboxAnimation_Completed;

            this.m_pictureOuterGlowEffect = new OuterGlowBitmapEffect();
            this.m_pictureOuterGlowEffect.GlowSize = 7;
            this.m_pictureOuterGlowEffect.GlowColor = Color.FromRgb(255, 255, 255);

            this.m_buyNowEffect = new StickyBitmapEffect(
                this.btnBuyNow, new OuterGlowBitmapEffect { GlowColor = Colors.White, GlowSize = 8 });
        }

        #endregion Constructors

        #region Properties

        public bool IsBusy
        {
            set
            {
                // A true result from GuiDispatcherUtil ends this call without touching any
                // element. The other public setters and methods open with the same check, passing
                // their own name or delegate and arguments.
                if (GuiDispatcherUtil.InvokeProperty(this, "IsBusy", value))
                {
                    return;
                }

                // The spinner is set to Collapsed rather than Hidden, so when idle it takes no
                // layout space.
                this.spinner.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                if (value)
                {
                    this.spinner.Start();
                }
                else
                {
                    this.spinner.Stop();
                }
            }
        }

        public bool IsDragDropEnabled
        {
            set
            {
                if (GuiDispatcherUtil.InvokeProperty(this, "IsDragDropEnabled", value))
                {
                    return;
                }

                this.m_isDragDropEnabled = value;
                // The open hand marks the image as draggable; imgPicture_MouseDown switches to the
                // closed hand when a drag starts.
                this.imgPicture.Cursor = value ? CursorUtil.OpenHand : Cursors.Arrow;
            }
        }

        public bool IsDownloadPercentageVisible
        {
            set
            {
                if (GuiDispatcherUtil.InvokeProperty(this, "IsDownloadPercentageVisible", value))
                {
                    return;
                }

                this.brdrDownloadPercentage.Visibility = value ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public bool IsInFavorites
        {
            set
            {
                if (GuiDispatcherUtil.InvokeProperty(this, "IsInFavorites", value))
                {
                    return;
                }

                // Assigning the current state again does nothing, so no fade starts.
                if (this.m_isInFavorites == value)
                {
                    return;
                }

                this.m_isInFavorites = value;
                this.m_favoritesImage = value
                                            ? ImageUtil.GetImage(Image.InFavorites, false)
                                            : ImageUtil.GetImage(Image.NotInFavorites, false);

                this.txtFavoritesToolTip.Text = value
                                                    ? "Remove from Favorites (Ctrl+F)"
                                                    : "Add to Favorites (Ctrl+F)";

                // When the control is visible, the old icon fades out and
                // HideFavoritesAnimation_Completed sets the new one. When it is not visible, the
                // icon is swapped at once and no animation runs.
                if (this.IsVisible)
                {
                    this.imgFavorites.BeginAnimation(OpacityProperty, this.m_hideFavoritesAnimation);
                }
                else
                {
                    this.imgFavorites.Source = this.m_favoritesImage;
                }
            }
        }

        public bool IsInLightbox
        {
            set
            {
                if (GuiDispatcherUtil.InvokeProperty(this, "IsInLightbox", value))
                {
                    return;
                }

                if (this.m_isInLightbox == value)
                {
                    return;
                }

                this.m_isInLightbox = value;
                this.m_lightboxImage = value
                                          ? ImageUtil.GetImage(Image.InLightbox, false)
                                          : ImageUtil.GetImage(Image.NotInLightbox, false);

                this.txtLightboxToolTip.Text = value
                                                   ? "Remove from Lightbox (Ctrl+L)"
                                                   : "Add to Lightbox (Ctrl+L)";

                // Uses the same fade-or-swap choice as IsInFavorites, completing in
                // HideLightboxAnimation_Completed.
                if (this.IsVisible)
                {
                    this.imgLightbox.BeginAnimation(OpacityProperty, this.m_hideLightboxAnimation);
                }
                else
                {
                    this.imgLightbox.Source = this.m_lightboxImage;
                }
            }
        }

        public bool IsPictureDetailsExpanded
        {
            get
            {
                return this.detailsControl.IsDetailsExpanded;
            }
            set
            {
                if (GuiDispatcherUtil.InvokeProperty(this, "IsPictureDetailsExpanded", value))
                {
                    return;
                }

                this.detailsControl.IsDetailsExpanded = value;
            }
        }

        public PictureSizeDownloadProgress DownloadProgress
        {
            set
            {
                if (GuiDispatcherUtil.InvokeProperty(this, "DownloadProgress", value))
                {
                    return;
                }

                // If value is null, the member access throws and the empty catch leaves the
                // previous text in place.
                try
                {
                    this.txtDownloadPercentage.Text = value.Percentage + "%";
                    // For example, a SpeedInKb of 120 is shown as "(120 KB/sec)".
                    this.txtDownloadSpeed.Text = String.Format("({0} KB/sec)", value.SpeedInKb);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The setter also sets the checkbox. When the value actually changes, the Checked or
        /// Unchecked handler rewrites m_stretch and recomputes the image size.
        /// </summary>
        public bool StretchImage
        {
            get
            {
                return this.m_stretch;
            }
            set
            {
                this.m_stretch = value;
                this.chkStretch.IsChecked = value;
            }
        }

        private double PictureTagSize
        {
            get
            {
                // Recomputed from the current rendered width on every read, so tag boxes scale
                // with the displayed image.
                return this.imgPicture.ActualWidth * TAG_SIZE_MULTIPLIER;
            }
        }

        private bool IsPictureTagVisible
        {
            set
            {
                this.borderTag.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private IProviderPictureDetailsControl PictureDetailsControl
        {
            set
            {
                // The old control's three events are unhooked before the new control's are hooked,
                // so events from a replaced details control no longer reach this pane.
                if (this.m_pictureDetailsControl != null)
                {
                    this.m_pictureDetailsControl.OpenUrl -= this.PictureDetailsControl_OpenUrl;
                    this.m_pictureDetailsControl.OpenLicense -= this.PictureDetailsControl_OpenLicense;
                    this.m_pictureDetailsControl.OpenCopyright -= this.PictureDetailsControl_OpenCopyright;
                }

                this.m_pictureDetailsControl = value;
                // Passed on to DetailsControl, which decides whether its expander is shown.
                this.detailsControl.PictureDetailsControl = value;

                if (this.m_pictureDetailsControl != null)
                {
                    this.m_pictureDetailsControl.OpenUrl += this.PictureDetailsControl_OpenUrl;
                    this.m_pictureDetailsControl.OpenLicense += this.PictureDetailsControl_OpenLicense;
                    this.m_pictureDetailsControl.OpenCopyright += this.PictureDetailsControl_OpenCopyright;
                }
            }
        }

        #endregion Properties

        #region Private

        private void SetStrings()
        {
            this.txtSize.Text = StringProvider.GetString(Strings.PreviewControl_Size);
            this.txtCopyrightNotice.Text = StringProvider.GetString(Strings.PreviewControl_Copyright);
        }

        private void CalculateDetailsMargin()
        {
            // Half the vertical gap between the block and the image is the space below a centred
            // image. For example, a 500 px block with a 400 px image gives 50.
            double marginBottom = (this.gridImageBlock.ActualHeight - this.imgPicture.ActualHeight) / 2;

            // We see if buy now is visible so we can subtract its height.
            if (this.btnBuyNow.IsVisible)
            {
                // When Buy Now is visible its height comes off that space, so the example's 50
                // becomes 31.
                marginBottom -= 19; // MAGICAL NUMBER for ImageButton Size
            }

            this.detailsControl.Margin = new Thickness(0, 0, 0, marginBottom);

            // We substract 10 just in case we don't fill the whole area.
            if (this.imgPicture.ActualHeight > 10)
            {
                // When the image is 10 px tall or less, the previous MaxHeight is left unchanged.
                this.detailsControl.MaxHeight = this.imgPicture.ActualHeight - 10;
            }

            if (marginBottom < 0)
            {
                marginBottom = 0;
            }

            double marginLeft = (this.gridImageBlock.ActualWidth - this.imgPicture.ActualWidth) / 2;

            // For example, an 800 px wide block with a 600 px wide image gives marginLeft 100, so
            // the icon's left margin is 75 and its top margin is the clamped bottom margin plus 5.
            this.imgCopyright.Margin = new Thickness(marginLeft - 25, marginBottom + 5, 0, 0);
        }

        private void ShowDetails()
        {
            this.CalculateDetailsMargin();
            this.detailsControl.Show();
        }

        private void HideDetails()
        {
            this.detailsControl.Hide();
        }

        /// <summary>
        /// Fills the canvas when stretching is on or when the bitmap is larger than the canvas in
        /// either dimension; otherwise it shows the bitmap at its pixel size. For example, a
        /// 300×200 bitmap on an 800×600 canvas stays 300×200 unless stretch is checked.
        /// </summary>
        private void CalculatePictureStretchMode()
        {
            // Layout and load events can arrive before any picture is set; in that case nothing is
            // resized.
            if (this.imgPicture == null || this.imgPicture.Source == null || this.canvasPicture == null)
            {
                return;
            }

            BitmapImage bitMapImage = (BitmapImage)this.imgPicture.Source;

            // In case the picture has an update and still not loaded.
            if (bitMapImage == null)
            {
                return;
            }

            if (this.m_stretch ||
                bitMapImage.PixelWidth > this.canvasPicture.ActualWidth ||
                bitMapImage.PixelHeight > this.canvasPicture.ActualHeight)
            {
                this.imgPicture.Width = this.canvasPicture.ActualWidth;
                this.imgPicture.Height = this.canvasPicture.ActualHeight;
            }
            else
            {
                this.imgPicture.Width = bitMapImage.PixelWidth;
                this.imgPicture.Height = bitMapImage.PixelHeight;
            }
        }

        #endregion Private

        #region Internal

        /// <summary>
        /// With resetPicture false, the current bitmap and glow stay in place. In either case the
        /// progress text, the sizes, the percentage box and the spinner are reset through their
        /// setters.
        /// </summary>
        public void Reset(bool resetPicture)
        {
            if (GuiDispatcherUtil.InvokeMethod(new Action<bool>(this.Reset), new object[] { resetPicture }))
            {
                return;
            }

            if (resetPicture)
            {
                this.imgPicture.Source = null;
                this.brdrPicture.BitmapEffect = null;
            }

            this.DownloadProgress = new PictureSizeDownloadProgress();

            this.sizesControl.Sizes = null;
            this.IsDownloadPercentageVisible = false;
            this.IsBusy = false;
        }

        public void SetPicture(BitmapImage bitmapImage)
        {
            if (GuiDispatcherUtil.InvokeMethod(new Action<BitmapImage>(this.SetPicture), new object[] { bitmapImage }))
            {
                return;
            }

            // The glow is attached only when it is missing, so repeated calls reuse the single
            // effect instance that Reset(true) removes.
            if (this.brdrPicture.BitmapEffect == null)
            {
                this.brdrPicture.BitmapEffect = this.m_pictureOuterGlowEffect;
            }

            this.imgPicture.Source = bitmapImage;

            // The image is sized to the new bitmap at once, rather than waiting for the next
            // resize event.
            this.CalculatePictureStretchMode();
        }

        public void SetPictureDetails(Picture picture, Size size)
        {
            if (GuiDispatcherUtil.InvokeMethod(
                new Action<Picture, Size>(this.SetPictureDetails), new object[] { picture, size }))
            {
                return;
            }

            // Nothing is updated when the picture lacks the requested size, so the pane keeps
            // showing the previous details.
            if (picture == null || picture[size] == null)
            {
                return;
            }

            lock (this.m_pictureTagsLock)
            {
                if (picture.Tags != null)
                {
                    this.m_pictureTags = picture.Tags;

                    // When the picture has tags, the popup is hidden and the handler is unhooked
                    // first, so the += below never attaches it twice.
                    this.IsPictureTagVisible = false;
                    this.imgPicture.MouseMove -= this.imgPicture_MouseMove;
                }
                else
                {
                    // Without tags the list is empty. A handler still attached from an earlier
                    // picture then loops over nothing.
                    this.m_pictureTags = new List<PictureTag>();
                }

                if (this.m_pictureTags.Count > 0)
                {
                    this.imgPicture.MouseMove += this.imgPicture_MouseMove;
                }
            }

            // These visibilities are captured before the branch so that a change can trigger the
            // layout update below.
            Visibility licenseVisibility = this.btnLicense.Visibility;
            Visibility buyNowVisibility = this.btnBuyNow.Visibility;

            if (picture.IsForSale)
            {
                this.txtCopyrightNotice.Visibility = Visibility.Hidden;
                this.btnLicense.Visibility = Visibility.Hidden;
                this.imgCopyright.Visibility = Visibility.Hidden;

                this.btnBuyNow.Visibility = Visibility.Visible;
                this.txtCommercialNotice.Visibility = Visibility.Visible;
            }
            else
            {
                this.txtBuyImage.Visibility = Visibility.Hidden;
                this.txtCopyrightNotice.Visibility = Visibility.Visible;
                this.btnLicense.Visibility = Visibility.Hidden;
                this.imgCopyright.Visibility = Visibility.Hidden;
                this.btnBuyNow.Visibility = Visibility.Hidden;
                this.txtCommercialNotice.Visibility = Visibility.Hidden;
            }

            if (licenseVisibility != this.btnLicense.Visibility || buyNowVisibility != this.btnBuyNow.Visibility)
            {
                // If there's any changes based on this make the picture adjust its size
                // so the details control width is calculated correctly.
                this.imgPicture.UpdateLayout();
            }

            // A new details control is built on every call and passed to the PictureDetailsControl
            // setter, which moves the event subscriptions over to it.
            IProviderPictureDetailsControl detailsControl = new PictureDetails.PictureDetailsControl();
            detailsControl.SetDetails(picture, size);
            this.PictureDetailsControl = detailsControl;

            this.txtProvider.Text = picture.ProviderType.DisplayName;
            this.imgProvider.Source = picture.ProviderType.Icon;

            // With no URL the name goes to plain txtOwner; with a URL it goes to txtOwnerLink. A
            // blank user name hides the "by" label and clears both. A null owner leaves the
            // previous values in place.
            if (picture.Owner != null)
            {
                this.imgCopyrightHolder.Visibility = Visibility.Hidden;
                this.txtCopyrightHolderBy.Visibility = Visibility.Hidden;

                if (picture.Owner.UserName.IsWhitespaceOrNullOrBlank())
                {
                    this.txtBy.Visibility = Visibility.Hidden;
                    this.txtOwner.Text = String.Empty;
                    this.txtOwnerLink.Text = String.Empty;
                }
                else if (picture.Owner.Url.IsWhitespaceOrNullOrBlank())
                {
                    this.txtBy.Visibility = Visibility.Visible;
                    this.txtOwner.Text = picture.Owner.UserName;
                    this.txtOwnerLink.Text = String.Empty;
                }
                else
                {
                    this.txtBy.Visibility = Visibility.Visible;
                    this.txtOwner.Text = String.Empty;
                    this.txtOwnerLink.Text = picture.Owner.UserName;
                }
            }

            // The album follows the same three cases as the owner, and a null album likewise
            // leaves the previous text.
            if (picture.Album != null)
            {
                if (picture.Album.Name.IsWhitespaceOrNullOrBlank())
                {
                    this.txtFromAlbum.Visibility = Visibility.Hidden;
                    this.txtAlbum.Text = String.Empty;
                    this.txtAlbumLink.Text = String.Empty;
                }
                else if (picture.Album.Url.IsWhitespaceOrNullOrBlank())
                {
                    this.txtFromAlbum.Visibility = Visibility.Visible;
                    this.txtAlbum.Text = picture.Album.Name;
                    this.txtAlbumLink.Text = String.Empty;
                }
                else
                {
                    this.txtFromAlbum.Visibility = Visibility.Visible;
                    this.txtAlbum.Text = String.Empty;
                    this.txtAlbumLink.Text = picture.Album.Name;
                }
            }

            // The sizes are filled first. The overlay margin is recomputed last, after the Buy Now
            // visibility that CalculateDetailsMargin reads has been set.
            this.SetPictureSizes(picture);
            this.CalculateDetailsMargin();
        }

        public void SelectPictureSize(Size size)
        {
            if (GuiDispatcherUtil.InvokeMethod(new Action<Size>(this.SelectPictureSize), new object[] { size }))
            {
                return;
            }

            lock (this.m_sizesLock)
            {
                // Assigns the selection directly on the sizes control, without raising this pane's
                // ChangeSize event itself.
                this.sizesControl.SelectedSize = size;
            }
        }

        public void SelectPictureSizeAndSendEvent(Size size)
        {
            if (GuiDispatcherUtil.InvokeMethod(
                new Action<Size>(this.SelectPictureSizeAndSendEvent), new object[] { size }))
            {
                return;
            }

            lock (this.m_sizesLock)
            {
                // Unlike SelectPictureSize, this calls ChangeSizeManually on the sizes control
                // instead of setting SelectedSize.
                this.sizesControl.ChangeSizeManually(size);
            }
        }

        public void SetPictureSizes(Picture picture)
        {
            if (GuiDispatcherUtil.InvokeMethod(new Action<Picture>(this.SetPictureSizes), new object[] { picture }))
            {
                return;
            }

            lock (this.m_sizesLock)
            {
                // The current selection is read before Sizes is replaced, so it can be kept if the
                // new picture also offers that size.
                Size? selectedSize = this.sizesControl.SelectedSize;
                var availableSizes = new Dictionary<Size, System.Windows.Size>();
                // The copy is taken while holding the collection's SyncRoot, inside m_sizesLock.
                // Dictionary.Add throws if two entries share the same Size.
                lock (picture.Sizes.SyncRoot)
                {
                    foreach (PictureSize pictureSize in picture.Sizes.Values)
                    {
                        availableSizes.Add(pictureSize.Size, new System.Windows.Size(pictureSize.Width, pictureSize.Height));
                    }
                }

                this.sizesControl.Sizes = availableSizes;

                if (selectedSize == null)
                {
                    this.sizesControl.SelectedSize = picture.PreviewSize;
                }
                else
                {
                    // A previous selection survives only if the new picture has that size. For
                    // example, if size S was selected and the new picture lacks S, the selection
                    // falls back to PreviewSize.
                    this.sizesControl.SelectedSize = picture.Sizes[(Size)selectedSize] != null
                                                         ? selectedSize
                                                         : picture.PreviewSize;
                }
            }
        }

        public override void Dispose()
        {
            // These are the split buttons holding the context menus passed to the constructor;
            // they are disposed before the base control.
            this.btnFavorites.Dispose();
            this.btnCopyLink.Dispose();
            this.btnShare.Dispose();

            base.Dispose();
        }

        #endregion Internal

        #region Events

        private void imgPicture_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // With no subscriber, or with any button other than the left one pressed, the press is
            // left unhandled.
            if (this.DoDragDrop == null)
            {
                return;
            }

            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            if (this.m_isDragDropEnabled)
            {
                this.imgPicture.Cursor = CursorUtil.ClosedHand;
            }

            // The host performs the drag, and the event is then marked handled so it goes no
            // further.
            this.DoDragDrop();
            e.Handled = true;
        }

        /// <summary>
        /// Hit-tests the pointer against each tag's square and shows the popup over the first
        /// square that contains it.
        /// </summary>
        private void imgPicture_MouseMove(object sender, MouseEventArgs e)
        {
            Point mousePosition = e.GetPosition(this.imgPicture);
            lock (this.m_pictureTagsLock)
            {
                var tagPositions = new List<Rect>();
                foreach (PictureTag pictureTag in this.m_pictureTags)
                {
                    // Tag X and Y are percentages of the image size that mark the square's centre.
                    // For example, X 50 on a 600 px wide image with 138 px squares gives a left
                    // edge of 300 − 69 = 231.
                    var tagPosition = new Rect(
                        ((double)pictureTag.X / 100) * this.imgPicture.ActualWidth - this.PictureTagSize / 2,
                        ((double)pictureTag.Y / 100) * this.imgPicture.ActualHeight - this.PictureTagSize / 2,
                        this.PictureTagSize,
                        this.PictureTagSize);

                    tagPositions.Add(tagPosition);
                }

                if (tagPositions.Count > 1)
                {
                    // The loop below indexes this result in tag order, so it relies on getting
                    // back one rectangle per tag in the same order.
                    tagPositions = RectUtil.SubtractRects(tagPositions);
                }

                for (int i = 0; i < this.m_pictureTags.Count; i++)
                {
                    Rect tagPosition = tagPositions[i];
                    PictureTag pictureTag = this.m_pictureTags[i];

                    // Sometimes because of the rounding, tagPosition is 1px off the
                    // top boundary of the image.
                    if (tagPosition.Top <= 0)
                    {
                        tagPosition.Y = 0;
                    }

                    // A square crossing the bottom edge is shortened to end 20 px above it,
                    // provided some height remains. For example, a 138 px square reaching 30 px
                    // past the bottom becomes 138 − 30 − 20 = 88 tall.
                    if (tagPosition.Bottom >= this.imgPicture.ActualHeight
                        && tagPosition.Height - (tagPosition.Bottom - this.imgPicture.ActualHeight) - 20 > 0)
                    {
                        tagPosition.Height = tagPosition.Height - (tagPosition.Bottom - this.imgPicture.ActualHeight) - 20;
                    }

                    // The same but on the left.
                    if (tagPosition.Left <= 0)
                    {
                        tagPosition.X = 0;
                    }

                    // Applies the same 20 px trim on the right edge, using the width.
                    if (tagPosition.Right >= this.imgPicture.ActualWidth
                        && tagPosition.Width - (tagPosition.Right - this.imgPicture.ActualWidth) - 20 > 0)
                    {
                        tagPosition.Width = tagPosition.Width - (tagPosition.Right - this.imgPicture.ActualWidth) - 20;
                    }

                    if (tagPosition.Contains(mousePosition))
                    {
                        this.txtTag.Text = pictureTag.Name;
                        this.linkTag.Tag = pictureTag;
                        // The popup is placed 20 px above the square's bottom and centred as if it
                        // were 50 px wide.
                        Canvas.SetTop(this.borderTag, tagPosition.Bottom - 20);
                        Canvas.SetLeft(this.borderTag, tagPosition.Left + (tagPosition.Width - 50) / 2);
                        this.IsPictureTagVisible = true;
                        break;
                    }
                    else
                    {
                        // Each miss hides the popup. A later hit shows it again and ends the loop,
                        // so the popup stays visible only when the pointer is over a tag.
                        this.IsPictureTagVisible = false;
                    }
                }
            }
        }

        private void imgPicture_MouseLeave(object sender, MouseEventArgs e)
        {
            Point mousePosition = e.GetPosition(this.imgPicture);
            // The popup is hidden only when the pointer has really left the image bounds; moving
            // onto an overlay that lies within those bounds keeps it open.
            if (mousePosition.X <= 0
                || mousePosition.X >= this.imgPicture.ActualWidth
                || mousePosition.Y <= 0
                || mousePosition.Y >= this.imgPicture.ActualHeight)
            {
                this.IsPictureTagVisible = false;
            }
        }

        private void PictureTag_Click(object sender, RoutedEventArgs e)
        {
            // The hyperlink's Tag holds the PictureTag stored by imgPicture_MouseMove on its last
            // hit.
            var tag = (PictureTag)((Hyperlink)sender).Tag;

            if (this.OpenPictureTag != null)
            {
                this.OpenPictureTag(tag);
            }
        }

        private void btnPicture_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.OpenPicture != null)
            {
                this.OpenPicture();
            }
        }

        /// <summary>
        /// Runs when the fade-out ends: it swaps in the icon picked by the last IsInFavorites
        /// change and fades it back in. The lightbox handler below does the same.
        /// </summary>
        private void HideFavoritesAnimation_Completed(object sender, EventArgs e)
        {
            this.imgFavorites.Source = this.m_favoritesImage;
            this.imgFavorites.BeginAnimation(OpacityProperty, this.m_showFavoritesAnimation);
        }

        private void HideLightboxAnimation_Completed(object sender, EventArgs e)
        {
            this.imgLightbox.Source = this.m_lightboxImage;
            this.imgLightbox.BeginAnimation(OpacityProperty, this.m_showLightboxAnimation);
        }

        private void SizesControl_SizeSelected(Size size)
        {
            // The choice is recorded on the sizes control before it is forwarded to the host as
            // ChangeSize.
            this.sizesControl.SelectedSize = size;

            if (this.ChangeSize != null)
            {
                this.ChangeSize(size);
            }
        }

        /// <summary>
        /// Relays the details control's OpenCopyright to this pane's OpenCopyrightUrl. The next two
        /// handlers do the same for the license and the picture URL.
        /// </summary>
        private void PictureDetailsControl_OpenCopyright()
        {
            if (this.OpenCopyrightUrl != null)
            {
                this.OpenCopyrightUrl();
            }
        }

        private void PictureDetailsControl_OpenLicense()
        {
            if (this.OpenLicenseUrl != null)
            {
                this.OpenLicenseUrl();
            }
        }

        private void PictureDetailsControl_OpenUrl()
        {
            if (this.OpenPictureUrl != null)
            {
                this.OpenPictureUrl();
            }
        }

        /// <summary>
        /// Raises the same OpenPictureUrl event as the details control's OpenUrl relay.
        /// </summary>
        private void btnOpenUrl_Click(object sender, RoutedEventArgs e)
        {
            if (this.OpenPictureUrl != null)
            {
                this.OpenPictureUrl();
            }
        }

        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            if (this.Previous != null)
            {
                this.Previous();
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (this.Next != null)
            {
                this.Next();
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (this.Save != null)
            {
                this.Save();
            }
        }

        private void SaveAs_Click(object sender, RoutedEventArgs e)
        {
            if (this.SaveAs != null)
            {
                this.SaveAs();
            }
        }

        private void OpenPurchaseUrl_Click(object sender, RoutedEventArgs e)
        {
            if (this.OpenPicturePurchaseUrl != null)
            {
                this.OpenPicturePurchaseUrl();
            }
        }

        private void btnFavorites_Click(object sender, RoutedEventArgs e)
        {
            if (this.Favorites != null)
            {
                this.Favorites();
            }
        }

        private void btnLightbox_Click(object sender, RoutedEventArgs e)
        {
            if (this.Lightbox != null)
            {
                this.Lightbox();
            }
        }

        /// <summary>
        /// Raised when the favorites split button opens its menu and passed on unchanged. The
        /// copy-link and share handlers below work the same way.
        /// </summary>
        private void btnFavorites_MenuOpening()
        {
            if (this.FavoritesMenuOpening != null)
            {
                this.FavoritesMenuOpening();
            }
        }

        private void btnSetAsWallpaper_Click(object sender, RoutedEventArgs e)
        {
            if (this.SetAsWallpaper != null)
            {
                this.SetAsWallpaper();
            }
        }

        private void btnCopyLink_Click(object sender, RoutedEventArgs e)
        {
            if (this.CopyLink != null)
            {
                this.CopyLink();
            }
        }

        private void btnCopyLink_MenuOpening()
        {
            if (this.CopyLinkMenuOpening != null)
            {
                this.CopyLinkMenuOpening();
            }
        }

        private void btnShare_Click(object sender, RoutedEventArgs e)
        {
            if (this.ShareViaEmail != null)
            {
                this.ShareViaEmail();
            }
        }

        private void btnShare_MenuOpening()
        {
            if (this.ShareMenuOpening != null)
            {
                this.ShareMenuOpening();
            }
        }

        private void OpenOwnerUrl_Click(object sender, RoutedEventArgs e)
        {
            if (this.OpenOwnerUrl != null)
            {
                this.OpenOwnerUrl();
            }
        }

        private void OpenAlbumUrl_Click(object sender, RoutedEventArgs e)
        {
            if (this.OpenAlbumUrl != null)
            {
                this.OpenAlbumUrl();
            }
        }

        private void detailsControl_MouseLeave(object sender, MouseEventArgs e)
        {
            // The overlay is hidden only if the pointer has not moved back onto the image, so
            // moving from the overlay onto the image keeps it shown.
            if (!this.imgPicture.IsMouseOver)
            {
                this.HideDetails();
            }
        }

        private void brdrPicture_MouseEnter(object sender, MouseEventArgs e)
        {
            // The overlay position is recomputed before it is shown, so it matches the image's
            // current size.
            this.ShowDetails();
        }

        private void brdrPicture_MouseLeave(object sender, MouseEventArgs e)
        {
            this.HideDetails();
        }

        private void imgPicture_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.CalculateDetailsMargin();
        }

        /// <summary>
        /// A change to the whole control's size both re-anchors the overlay and re-evaluates
        /// stretching. Stretching may resize the image, which then fires imgPicture_SizeChanged.
        /// </summary>
        private void CustomControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.CalculateDetailsMargin();
            this.CalculatePictureStretchMode();
        }

        private void Stretch_Checked(object sender, RoutedEventArgs e)
        {
            // The checkbox handlers write m_stretch directly rather than going through
            // StretchImage, then recompute the image size at once.
            this.m_stretch = true;
            this.CalculatePictureStretchMode();
        }

        private void Stretch_Unchecked(object sender, RoutedEventArgs e)
        {
            this.m_stretch = false;
            this.CalculatePictureStretchMode();
        }

        private void CustomControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on load, when the canvas has ActualWidth and ActualHeight values to compare the
            // bitmap against.
            this.CalculatePictureStretchMode();
        }

        #endregion Events
    }
}
