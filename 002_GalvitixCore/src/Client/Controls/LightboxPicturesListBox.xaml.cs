/*
 * Shows pictures as thumbnails with favorites and lightbox buttons that appear on hover, and
 * reports selection through PictureSelected. As each item's template initializes, its grids and
 * buttons are registered on the Picture's Thumbnail under this list box's numeric ID, and the
 * control subscribes to the picture's state and bitmap events. ResetPicture undoes both when a
 * picture leaves, either because Pictures is replaced or because an observable source removes it.
 * A state change fades the matching button to 0, and a static completion handler then swaps its
 * icon and tooltip and eases it back by state and hover. A created bitmap cross-fades the
 * placeholder grid out and the image grid in.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Controls;

using Galvitix.Core.Utils;
using Galvitix.Core.Pictures;
using Galvitix.Core.Logging;
using Galvitix.Core.Client.Utils;
using Galvitix.Core.Lightbox;
using Galvitix.Core.Favorites;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Galvitix.Core.Client.Controls.DateControls;
using Image = System.Windows.Controls.Image;

namespace Galvitix.Core.Client.Controls
{
    /// <summary>
    /// Interaction logic for LightboxPicturesListBox.xaml
    /// </summary>
    internal partial class LightboxPicturesListBox : ListBox
    {
        #region Dependency Properties
        /// <summary>
        /// Both are registered in the static constructor with change callbacks and no default
        /// value, so they read 0 until the instance constructor sets 75.
        /// </summary>
        private static readonly DependencyProperty PictureWidthProperty;
        private static readonly DependencyProperty PictureHeightProperty;
        #endregion

        #region Static Fields
        /// <summary>
        /// Key passed to every AddElement, GetElement and RemoveElement call on a thumbnail, so two
        /// list boxes showing the same Picture keep separate element entries; assigned once from
        /// GetUniqueID.
        /// </summary>
        private readonly int m_uniqueID;

        /// <summary>
        /// Next ID to hand out. It starts at -1 and counts down, so the first list box gets -1, the
        /// next gets -2, and so on; the IDs never meet those of PicturesListBox, which count up
        /// from 2 and key the same thumbnail element registry.
        /// </summary>
        private static int m_lastUniqueID = -1;
        /// <summary>
        /// Created in the static constructor, so it exists before any instance can call
        /// GetUniqueID.
        /// </summary>
        private static readonly object m_uniqueIDLock;

        /// <summary>
        /// Shared by every instance; the completion handlers pick one of each pair by the picture's
        /// current IsInFavorites or IsInLightbox value.
        /// </summary>
        private static readonly TextBlock m_inFavoritesToolTip;
        private static readonly TextBlock m_notInFavoritesToolTip;

        /// <summary>
        /// Loaded once from relative URIs; one of the pair becomes a favorites button's Image
        /// source after each fade-out.
        /// </summary>
        private static readonly BitmapImage m_inFavoritesBitmapImage;
        private static readonly BitmapImage m_notInFavoritesBitmapImage;

        private static readonly TextBlock m_inLightboxToolTip;
        private static readonly TextBlock m_notInLightboxToolTip;

        private static readonly BitmapImage m_inLightboxBitmapImage;
        private static readonly BitmapImage m_notInLightboxBitmapImage;
        #endregion

        #region Fields
        /// <summary>
        /// Serializes the Pictures setter so two concurrent assignments cannot interleave unhooking
        /// the old source with hooking the new one.
        /// </summary>
        private readonly object m_itemsChangedLock = new object();
        #endregion

        #region Events
        //Occurs when a selection request is made.
        public event Action<Picture, int, object> PictureSelected;
        #endregion

        #region Constructors
        /// <summary>
        /// Builds the shared tooltips and bitmaps, then registers the two dependency properties;
        /// all of it runs once, before the first instance is created.
        /// </summary>
        static LightboxPicturesListBox()
        {
            m_uniqueIDLock = new object();

            m_inFavoritesToolTip = new TextBlock
            {
                Text = "Remove from Favorites",
                FontFamily = new System.Windows.Media.FontFamily("Segoe UI"),
                FontSize = 12
            };

            m_notInFavoritesToolTip = new TextBlock
            {
                Text = "Add to Favorites",
                FontFamily = new System.Windows.Media.FontFamily("Segoe UI"),
                FontSize = 12
            };

            m_inFavoritesBitmapImage = new BitmapImage(new Uri(@"..\Resources\Images\PreviewControl\InFavorites.png", UriKind.Relative));
            m_notInFavoritesBitmapImage = new BitmapImage(new Uri(@"..\Resources\Images\PreviewControl\NotInFavorites.png", UriKind.Relative));

            m_inLightboxToolTip = new TextBlock
            {
                Text = "Remove from Lightbox",
                FontFamily = new System.Windows.Media.FontFamily("Segoe UI"),
                FontSize = 12
            };

            m_notInLightboxToolTip = new TextBlock
            {
                Text = "Add to Lightbox",
                FontFamily = new System.Windows.Media.FontFamily("Segoe UI"),
                FontSize = 12
            };

            m_inLightboxBitmapImage = new BitmapImage(new Uri(@"..\Resources\Images\PreviewControl\InLightbox.png", UriKind.Relative));
            m_notInLightboxBitmapImage = new BitmapImage(new Uri(@"..\Resources\Images\PreviewControl\NotInLightbox.png", UriKind.Relative));


            // Metadata built from a callback alone carries no default, so PropertyMetadata
            // supplies the type default of 0.0.
            PropertyChangedCallback pictureWidthCallback = new PropertyChangedCallback(PictureWidthChanged);
            PropertyChangedCallback pictureHeightCallback = new PropertyChangedCallback(PictureHeightChanged);
            PropertyMetadata pictureWidthMetadata = new PropertyMetadata(pictureWidthCallback);
            PropertyMetadata pictureHeightMetadata = new PropertyMetadata(pictureHeightCallback);
            PictureWidthProperty = DependencyProperty.Register("PictureWidth",
                                                                typeof(double),
                                                                typeof(LightboxPicturesListBox),
                                                                pictureWidthMetadata);

            PictureHeightProperty = DependencyProperty.Register("PictureHeight",
                                                                typeof(double),
                                                                typeof(LightboxPicturesListBox),
                                                                pictureHeightMetadata);
        }

        /// <summary>
        /// Loads the XAML first, then sets the 75 by 75 thumbnail size and takes the next ID from
        /// the shared counter.
        /// </summary>
        public LightboxPicturesListBox()
        {
            InitializeComponent();

            this.PictureWidth = 75;
            this.PictureHeight = 75;

            m_uniqueID = GetUniqueID();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Write-only: setting it unhooks every picture of the old source, swaps ItemsSource and
        /// hooks the new source if it is an ObservableCollection&lt;Picture&gt;. Any exception is
        /// logged and swallowed, leaving the state wherever the steps stopped.
        /// </summary>
        public ICollection<Picture> Pictures
        {
            set
            {
                lock (m_itemsChangedLock)
                {
                    try
                    {
                        if (this.ItemsSource != null)
                        {
                            // The explicit Picture loop variable casts each item, so a non-Picture
                            // item throws InvalidCastException, which the catch below logs.
                            foreach (Picture picture in this.ItemsSource)
                            {
                                ResetPicture(picture);
                            }

                            // Only an ObservableCollection<Picture> ever gets the handler, so only
                            // it is unsubscribed, which stops the replaced source from resetting
                            // pictures later.
                            ObservableCollection<Picture> previousSource = this.ItemsSource as ObservableCollection<Picture>;
                            if (previousSource != null)
                            {
                                previousSource.CollectionChanged -= ObservableItemsCollection_CollectionChanged;
                            }
                        }

                        // A null value clears the list; the cast below then yields null and no
                        // handler is attached.
                        this.ItemsSource = value;

                        ObservableCollection<Picture> source = value as ObservableCollection<Picture>;
                        if (source != null)
                        {
                            // From here on, pictures removed from this collection are reset by
                            // ObservableItemsCollection_CollectionChanged.
                            source.CollectionChanged += this.ObservableItemsCollection_CollectionChanged;
                        }
                    }
                    catch (Exception e)
                    {
                        if (Log.Error())
                        {
                            Log.Error("Exception caught while trying to set pictures on LightboxPicturesListBox", e);
                        }
                    }
                }
            }
        }

        public double PictureWidth
        {
            get
            {
                return (double)GetValue(LightboxPicturesListBox.PictureWidthProperty);
            }
            set
            {
                SetValue(LightboxPicturesListBox.PictureWidthProperty, value);
            }
        }

        public double PictureHeight
        {
            get
            {
                return (double)GetValue(LightboxPicturesListBox.PictureHeightProperty);
            }
            set
            {
                SetValue(LightboxPicturesListBox.PictureHeightProperty, value);
            }
        }

        #endregion

        #region Private Static Methods
        /// <summary>
        /// Post-decrement under a lock, so concurrent callers each get a different value. This
        /// method has no overflow check.
        /// </summary>
        private static int GetUniqueID()
        {
            int result;
            lock (m_uniqueIDLock)
            {
                result = m_lastUniqueID;
                --m_lastUniqueID;
            }
            return result;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Undoes what gridContainer_Initialized, btnFavorites_Initialized and
        /// btnLightbox_Initialized did for this list box: three event subscriptions and four
        /// elements registered under m_uniqueID. Entries that other list boxes registered for the
        /// same picture stay, since only this ID is removed.
        /// </summary>
        private void ResetPicture(Picture picture)
        {
            // Unhooked so a bitmap arriving later no longer calls back into this list box for an
            // item it has dropped.
            picture.Thumbnail.BitmapImageCreated -= this.Thumbnail_BitmapImageCreated;

            picture.Thumbnail.RemoveElement(m_uniqueID, ElementContext.DefaultGrid);
            picture.Thumbnail.RemoveElement(m_uniqueID, ElementContext.ImageGrid);

            picture.FavoritesStateChanged -= this.Picture_FavoritesStateChanged;
            
            picture.Thumbnail.RemoveElement(m_uniqueID, ElementContext.FavoritesButton);
            
            picture.LightboxStateChanged -= this.Picture_LightboxStateChanged;

            picture.Thumbnail.RemoveElement(m_uniqueID, ElementContext.LightboxButton);
        }
        #endregion

        #region Private Static Methods

        /// <summary>
        /// Runs when the 200 ms fade-out started by Picture_FavoritesStateChanged completes, so the
        /// icon and tooltip change while the button is at opacity 0.
        /// </summary>
        private static void HideFavoritesAnimation_Completed(TaggableDoubleAnimation<Button> sender, Button button)
        {
            sender.Dispose();

            Image currentImage = button.Content as Image;

            // If the content is not an Image or the Tag is not a Picture, the button is left at
            // opacity 0.
            if (currentImage == null)
            {
                return;
            }

            Picture currentPicture = button.Tag as Picture;

            if (currentPicture == null)
            {
                return;
            }

            // Reads the picture's state at completion time rather than the value passed with the
            // state event.
            currentImage.Source = currentPicture.IsInFavorites ? m_inFavoritesBitmapImage : m_notInFavoritesBitmapImage;
            button.ToolTip = currentPicture.IsInFavorites ? m_inFavoritesToolTip : m_notInFavoritesToolTip;

            // A favorite stays partly visible at 0.6 even without hover, matching
            // gridImage_MouseLeave; a non-favorite stays at 0.
            if (currentPicture.IsInFavorites)
            {
                DoubleAnimation easing = new DoubleAnimation(0.6, new Duration(TimeSpan.FromMilliseconds(200)));
                button.BeginAnimation(Button.OpacityProperty, easing, HandoffBehavior.Compose);
            }

            // IsMouseOver is set by gridImage_MouseEnter and cleared by gridImage_MouseLeave; when
            // it is set, a further animation composed on top eases the button to full opacity.
            if (currentPicture.Thumbnail.IsMouseOver)
            {
                TaggableDoubleAnimation<object> showEasing = new TaggableDoubleAnimation<object>(1.0, new Duration(TimeSpan.FromMilliseconds(200)), null);
                // Subscribed so ShowAnimation_Completed disposes this animation when it ends.
                showEasing.TaggableAnimationCompleted += ShowAnimation_Completed;
                button.BeginAnimation(Button.OpacityProperty, showEasing, HandoffBehavior.Compose);
            }
        }

        /// <summary>
        /// Same sequence as HideFavoritesAnimation_Completed, driven by IsInLightbox and the
        /// lightbox images and tooltips, leaving an item in the lightbox at 0.6.
        /// </summary>
        private static void HideLightBoxAnimation_Completed(TaggableDoubleAnimation<Button> sender, Button button)
        {
            sender.Dispose();

            Image currentImage = button.Content as Image;

            if (currentImage == null)
            {
                return;
            }

            Picture currentPicture = button.Tag as Picture;

            if (currentPicture == null)
            {
                return;
            }

            currentImage.Source = currentPicture.IsInLightbox ? m_inLightboxBitmapImage : m_notInLightboxBitmapImage;
            button.ToolTip = currentPicture.IsInLightbox ? m_inLightboxToolTip : m_notInLightboxToolTip;

            if (currentPicture.IsInLightbox)
            {
                DoubleAnimation easing = new DoubleAnimation(0.6, new Duration(TimeSpan.FromMilliseconds(200)));
                button.BeginAnimation(Button.OpacityProperty, easing, HandoffBehavior.Compose);
            }

            if (currentPicture.Thumbnail.IsMouseOver)
            {
                TaggableDoubleAnimation<object> showEasing = new TaggableDoubleAnimation<object>(1.0, new Duration(TimeSpan.FromMilliseconds(200)), null);
                showEasing.TaggableAnimationCompleted += ShowAnimation_Completed;
                button.BeginAnimation(Button.OpacityProperty, showEasing, HandoffBehavior.Compose);
            }
        }

        /// <summary>
        /// Its only job is disposing a finished show animation; the null tag it was created with is
        /// ignored.
        /// </summary>
        private static void ShowAnimation_Completed(TaggableDoubleAnimation<object> sender, object tag)
        {
            sender.Dispose();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Resets each removed Picture so it drops this list box's handlers and elements. Add
        /// events carry no OldItems and return at once; Remove and Replace list the items that
        /// left.
        /// </summary>
        private void ObservableItemsCollection_CollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems == null)
            {
                return;
            }

            foreach(Object item in e.OldItems)
            {
                // Non-Picture items are skipped.
                Picture picture = item as Picture;
                if (picture != null)
                {
                    ResetPicture(picture);
                }
            }
        }
        #endregion

        #region Private Methods
        #region Overridden from ListBox
        /// <summary>
        /// Raises PictureSelected with the new item, its index and the item that lost selection, or
        /// null when none did. E.g. moving from item 2 to item 5 passes the picture at 5, the index
        /// 5 and the picture at 2; with nothing selected the picture is null and the index -1.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns when nobody has subscribed, skipping the cast and lookups.
            if (this.PictureSelected == null)
            {
                return;
            }

            // SelectedItem is cast directly, so it must be a Picture or null.
            Picture selectedPicture = (Picture)this.SelectedItem;

            this.PictureSelected.Invoke(selectedPicture, this.SelectedIndex, e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null);
        }
        #endregion
        #endregion
        #region Event Handlers

        /// <summary>
        /// Toggles favorites membership through FavoritesManager. The button's icon is not changed
        /// here; that happens in HideFavoritesAnimation_Completed after
        /// Picture_FavoritesStateChanged fades the button out.
        /// </summary>
        private void btnFavorites_Click(object sender, RoutedEventArgs e)
        {
            Button favoritesButton = sender as Button;
            if (favoritesButton == null)
            {
                return;
            }

            // Without a Button sender and a Picture in its Tag, the click does nothing.
            Picture picture = favoritesButton.Tag as Picture;
            if (picture == null)
            {
                return;
            }

            if (picture.IsInFavorites)
            {
                FavoritesManager.RemovePicture(picture);
            }
            else
            {
                // reusing last Tags if they exist, otherwise using "originatingQuery" as the tag
                if (picture.LastFavoritesTags == null || picture.LastFavoritesTags.Count == 0)
                {
                    FavoritesManager.TagPicture(new Tag(picture.OriginatingQuery), picture);
                }
                else
                {
                    FavoritesManager.TagPicture(picture.LastFavoritesTags, picture);
                }
            }
        }

        /// <summary>
        /// Same toggle as btnFavorites_Click, done through LightboxManager and with no tag
        /// handling.
        /// </summary>
        private void btnLightbox_Click(object sender, RoutedEventArgs e)
        {
            Button lightboxButton = sender as Button;
            if (lightboxButton == null)
            {
                return;
            }

            Picture picture = lightboxButton.Tag as Picture;
            if (picture == null)
            {
                return;
            }

            if (picture.IsInLightbox)
            {
                LightboxManager.RemovePicture(picture);
            }
            else
            {
                LightboxManager.AddPicture(picture);
            }
        }


        /// <summary>
        /// Reveals both buttons over a hovered thumbnail. The grid's name scope must hold
        /// btnFavorites and btnLightbox, and the picture comes from btnFavorites' Tag; any missing
        /// piece is logged and ends the handler with nothing animated.
        /// </summary>
        private void gridImage_MouseEnter(object sender, MouseEventArgs e)
        {
            Grid container = sender as Grid;
            if (container == null)
            {
                if (Log.Error())
                {
                    Log.Error("LightboxPicturesListBox.gridImage_MouseEnter: failed finding grid");
                }
                return;
            }

            Button btnFavorites = container.FindName("btnFavorites") as Button;
            if (btnFavorites == null)
            {
                if (Log.Error())
                {
                    Log.Error("LightboxPicturesListBox.gridImage_MouseEnter: failed finding btnFavorites");
                }
                return;
            }

            Button btnLightbox = container.FindName("btnLightbox") as Button;
            if (btnLightbox == null)
            {
                if (Log.Error())
                {
                    Log.Error("LightboxPicturesListBox.gridImage_MouseEnter: failed finding btnLightbox");
                }
                return;
            }

            Picture picture = btnFavorites.Tag as Picture;
            if (picture == null)
            {
                if (Log.Error())
                {
                    Log.Error("LightboxPicturesListBox.gridImage_MouseEnter: failed finding picture from btnFavorites");
                }
                return;
            }

            // Recorded so the completion handlers bring a button back to full opacity after a
            // state change during the hover.
            picture.Thumbnail.IsMouseOver = true;
            // One animation instance drives both buttons to 1 over 200 ms; Compose starts it from
            // whatever opacity a running animation has reached.
            DoubleAnimation easing = new DoubleAnimation(1, new Duration(TimeSpan.FromMilliseconds(200)));
            btnFavorites.BeginAnimation(Button.OpacityProperty, easing, HandoffBehavior.Compose);
            btnLightbox.BeginAnimation(Button.OpacityProperty, easing, HandoffBehavior.Compose);
        }

        /// <summary>
        /// Hides the buttons when the pointer leaves, using the same lookups and failure handling
        /// as gridImage_MouseEnter.
        /// </summary>
        private void gridImage_MouseLeave(object sender, MouseEventArgs e)
        {
            Grid container = sender as Grid;
            if (container == null)
            {
                if (Log.Error())
                {
                    Log.Error("LightboxPicturesListBox.gridImage_MouseLeave: failed finding grid");
                }
                return;
            }

            Button btnFavorites = container.FindName("btnFavorites") as Button;
            if (btnFavorites == null)
            {
                if (Log.Error())
                {
                    Log.Error("LightboxPicturesListBox.gridImage_MouseLeave: failed finding btnFavorites");
                }
                return;
            }

            Button btnLightbox = container.FindName("btnLightbox") as Button;
            if (btnLightbox == null)
            {
                if (Log.Error())
                {
                    Log.Error("LightboxPicturesListBox.gridImage_MouseLeave: failed finding btnLightbox");
                }
                return;
            }

            Picture picture = btnFavorites.Tag as Picture;
            if (picture == null)
            {
                if (Log.Error())
                {
                    Log.Error("LightboxPicturesListBox.gridImage_MouseLeave: failed finding picture from btnFavorites");
                }
                return;
            }

            picture.Thumbnail.IsMouseOver = false;

            // A favorite's heart stays at 0.6, so favorites remain marked without hover; the
            // lightbox button always fades to 0.
            double heartOpacity = picture.IsInFavorites ? 0.6 : 0;
            DoubleAnimation easing = new DoubleAnimation(heartOpacity, new Duration(TimeSpan.FromMilliseconds(200)));
            btnFavorites.BeginAnimation(Button.OpacityProperty, easing, HandoffBehavior.Compose);
            DoubleAnimation lightboxEasing = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(200)));
            btnLightbox.BeginAnimation(Button.OpacityProperty, lightboxEasing, HandoffBehavior.Compose);
        }


        /// <summary>
        /// Runs when an item's container grid initializes. It registers the placeholder and image
        /// grids under this list box's ID so Thumbnail_BitmapImageCreated can find them, then
        /// subscribes to the thumbnail's bitmap event; the picture comes from the container's Tag.
        /// </summary>
        private void gridContainer_Initialized(object sender, EventArgs e)
        {
            Grid container = sender as Grid;
            if (container == null)
            {
                return;
            }

            Grid gridDefault = container.FindName("gridDefault") as Grid;
            if (gridDefault == null)
            {
                if (Log.Error())
                {
                    Log.Error("GridContainer initialized but couldn't find grid default");
                }
                return;
            }

            Grid gridImage = container.FindName("gridImage") as Grid;
            if (gridImage == null)
            {
                if (Log.Error())
                {
                    Log.Error("GridContainer initialized but couldn't find grid image");
                }
                return;
            }

            Picture picture = container.Tag as Picture;
            if (picture == null)
            {
                if (Log.Error())
                {
                    Log.Error("GridContainer initialized but couldn't get picture");
                }
                return;
            }

            picture.Thumbnail.AddElement(m_uniqueID, ElementContext.DefaultGrid, gridDefault);
            picture.Thumbnail.AddElement(m_uniqueID, ElementContext.ImageGrid, gridImage);
            // Each initialization adds one subscription, and each ResetPicture removes one.
            picture.Thumbnail.BitmapImageCreated += this.Thumbnail_BitmapImageCreated;
        }

        /// <summary>
        /// Registers the favorites button so Picture_FavoritesStateChanged can find it, and
        /// subscribes to the picture's favorites state.
        /// </summary>
        private void btnFavorites_Initialized(object sender, EventArgs e)
        {
            Button btnFavorites = sender as Button;
            if (btnFavorites == null)
            {
                return;
            }

            Picture picture = btnFavorites.Tag as Picture;
            if (picture == null)
            {
                return;
            }

            picture.Thumbnail.AddElement(m_uniqueID, ElementContext.FavoritesButton, btnFavorites);
            picture.FavoritesStateChanged += this.Picture_FavoritesStateChanged;
        }

        /// <summary>
        /// Lightbox counterpart of btnFavorites_Initialized, feeding Picture_LightboxStateChanged.
        /// </summary>
        private void btnLightbox_Initialized(object sender, EventArgs e)
        {
            Button btnLightbox = sender as Button;
            if (btnLightbox == null)
            {
                return;
            }

            Picture picture = btnLightbox.Tag as Picture;
            if (picture == null)
            {
                return;
            }

            picture.Thumbnail.AddElement(m_uniqueID, ElementContext.LightboxButton, btnLightbox);
            picture.LightboxStateChanged += this.Picture_LightboxStateChanged;
        }

        #region Private Methods
        /// <summary>
        /// Cross-fades the item from its placeholder grid to its image grid once the thumbnail's
        /// bitmap exists.
        /// </summary>
        private void Thumbnail_BitmapImageCreated(Thumbnail thumbnail)
        {
            // A true result from GuiDispatcherUtil.InvokeMethod ends this call; it receives this
            // same method and the thumbnail, and the lookups and animations below run only on a
            // false result.
            if (GuiDispatcherUtil.InvokeMethod(new Action<Thumbnail>(Thumbnail_BitmapImageCreated), thumbnail))
            {
                return;
            }

            // Looks up by m_uniqueID, so only this list box's grids for the thumbnail are
            // animated; a missing grid, e.g. after ResetPicture, logs a warning and stops.
            Grid defaultGrid = thumbnail.GetElement(m_uniqueID, ElementContext.DefaultGrid) as Grid;
            if (defaultGrid == null)
            {
                if (Log.Warn())
                {
                    Log.Warn("BitmapImageCreated, but grid default is null");
                }
                return;
            }

            Grid imageGrid = thumbnail.GetElement(m_uniqueID, ElementContext.ImageGrid) as Grid;
            if (imageGrid == null)
            {
                if (Log.Warn())
                {
                    Log.Warn("BitmapImageCreated, but grid image is null");
                }
                return;
            }

            // These fades take 500 ms, slower than the 200 ms button fades; with no
            // HandoffBehavior argument they replace any running opacity animation on the grids.
            DoubleAnimation hideEasing = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(500)));
            DoubleAnimation showEasing = new DoubleAnimation(1, new Duration(TimeSpan.FromMilliseconds(500)));
            defaultGrid.BeginAnimation(Grid.OpacityProperty, hideEasing);
            imageGrid.BeginAnimation(Grid.OpacityProperty, showEasing);
        }


        /// <summary>
        /// Starts a 200 ms fade of this list box's favorites button to 0. The icon swap and return
        /// fade happen in HideFavoritesAnimation_Completed, which reads the picture's state itself,
        /// so the state argument is not used here. E.g. clicking the heart on a hovered
        /// non-favorite fades it from 1 to 0, swaps in the in-favorites icon and tooltip, then
        /// eases it back up.
        /// </summary>
        private void Picture_FavoritesStateChanged(Picture picture, bool state)
        {
            Button renderedButton = picture.Thumbnail.GetElement(m_uniqueID, ElementContext.FavoritesButton) as Button;
            if (renderedButton == null)
            {
                if (Log.Warn())
                {
                    Log.Warn("Favorites state changed for picture {0}, but favorites button is null", picture.PreviewURL);
                }
                return;
            }

            // Compose lets the fade start from the button's current animated opacity instead of
            // jumping.
            TaggableDoubleAnimation<Button> easing = new TaggableDoubleAnimation<Button>(0, new Duration(TimeSpan.FromMilliseconds(200)), renderedButton);
            easing.TaggableAnimationCompleted += HideFavoritesAnimation_Completed;
            renderedButton.BeginAnimation(Button.OpacityProperty, easing, HandoffBehavior.Compose);
        }

        /// <summary>
        /// Lightbox counterpart of Picture_FavoritesStateChanged, ending in
        /// HideLightBoxAnimation_Completed.
        /// </summary>
        private void Picture_LightboxStateChanged(Picture picture, bool state)
        {
            Button renderedButton = picture.Thumbnail.GetElement(m_uniqueID, ElementContext.LightboxButton) as Button;
            if (renderedButton == null)
            {
                if (Log.Warn())
                {
                    Log.Warn("Lightbox state changed for picture {0}, but lightbox button is null", picture.PreviewURL);
                }
                return;
            }

            TaggableDoubleAnimation<Button> easing = new TaggableDoubleAnimation<Button>(0, new Duration(TimeSpan.FromMilliseconds(200)), renderedButton);
            easing.TaggableAnimationCompleted += HideLightBoxAnimation_Completed;
            renderedButton.BeginAnimation(Button.OpacityProperty, easing, HandoffBehavior.Compose);
        }
        #endregion

        #endregion


        /// <summary>
        /// Change callbacks for the two size properties; each casts the owner and assigns the new
        /// value back through its CLR wrapper.
        /// </summary>
        private static void PictureWidthChanged(DependencyObject property, DependencyPropertyChangedEventArgs args)
        {
            LightboxPicturesListBox sender = (LightboxPicturesListBox)property;
            sender.PictureWidth = (double)args.NewValue;
        }

        private static void PictureHeightChanged(DependencyObject property, DependencyPropertyChangedEventArgs args)
        {
            LightboxPicturesListBox sender = (LightboxPicturesListBox)property;
            sender.PictureHeight = (double)args.NewValue;
        }
    }
}
