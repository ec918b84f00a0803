/*
 * Shows a list of picture thumbnails in a wrap panel and keeps each thumbnail's favorites and
 * lightbox buttons in step with the picture's state. Setting Pictures swaps the item source,
 * unhooks every handler and element registration left by the old items, and tunes the panel's
 * vertical alignment. Item templates call the Initialized handlers, which register their grids and
 * buttons with the picture's Thumbnail under this control's unique ID and subscribe to picture
 * events. When a state or bitmap event arrives, the matching element is looked up by that ID and
 * animated. Size changes turn the control's area into a row and column count, reported once
 * through PicturesCountInitialized and afterwards through PicturesCountChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Galvitix.Core.Client.Utils;
using Galvitix.Core.Favorites;
using Galvitix.Core.Lightbox;
using Galvitix.Core.Logging;
using Galvitix.Core.Pictures;
using Galvitix.Core.Utils;
using Image = System.Windows.Controls.Image;

namespace Galvitix.Core.Client.Controls
{
    /// <summary>
    /// Interaction logic for PicturesListBox.xaml
    /// </summary>
    internal partial class PicturesListBox
    {
        /// <summary>
        /// Registered in the static constructor with change callbacks; each instance then sets a
        /// value of 75 in its constructor.
        /// </summary>
        private static readonly DependencyProperty PictureWidthProperty;
        private static readonly DependencyProperty PictureHeightProperty;

        /// <summary>
        /// Serializes the Pictures setter so that unhooking the old source and hooking the new one
        /// do not interleave.
        /// </summary>
        private readonly object m_itemsChangedLock = new object();
        /// <summary>
        /// Row and column counts from the last CalculatePicturesCount; both stay 0 until it runs,
        /// and SetVerticalAlignment returns early while columns is 0.
        /// </summary>
        private int m_rows;
        private int m_columns;
        /// <summary>
        /// Cached the first time SetVerticalAlignment walks the visual tree, so the walk happens at
        /// most once per instance.
        /// </summary>
        private WrapPanel m_wrapPanel;
        /// <summary>
        /// Set once the first positive picture count has been reported; after that, size changes
        /// raise PicturesCountChanged instead.
        /// </summary>
        private bool m_firedPicturesCountInitialized;
        /// <summary>
        /// Key under which this control registers its elements on each Thumbnail, so one Picture
        /// shown in several list boxes keeps a separate grid and button set for each control.
        /// </summary>
        private readonly int m_uniqueID;

        /// <summary>
        /// Next ID to hand out; the first instance gets 2, the next 3, and so on, guarded by
        /// m_uniqueIDLock.
        /// </summary>
        private static int m_lastUniqueID = 2;
        private static readonly object m_uniqueIDLock;

        /// <summary>
        /// Tool tips and button images are static, so every instance swaps its buttons to these
        /// same objects.
        /// </summary>
        private static readonly TextBlock m_inFavoritesToolTip;
        private static readonly TextBlock m_notInFavoritesToolTip;
        private static readonly BitmapImage m_inFavoritesBitmapImage;
        private static readonly BitmapImage m_notInFavoritesBitmapImage;

        private static readonly TextBlock m_inLightboxToolTip;
        private static readonly TextBlock m_notInLightboxToolTip;
        private static readonly BitmapImage m_inLightboxBitmapImage;
        private static readonly BitmapImage m_notInLightboxBitmapImage;

        #region Constructor & Statics
        /// <summary>
        /// Builds the shared tool tips and images, then registers the two dependency properties and
        /// creates the ID lock before any instance constructor can call GetUniqueID.
        /// </summary>
        static PicturesListBox()
        {
            // general tool tip elements
            m_inFavoritesToolTip = new TextBlock
            {
                Text = "Remove from Favorites",
                FontFamily = new FontFamily("Segoe UI"),
                FontSize = 12
            };

            m_notInFavoritesToolTip = new TextBlock
            {
                Text = "Add to Favorites",
                FontFamily = new FontFamily("Segoe UI"),
                FontSize = 12
            };

            // load images from files
            m_inFavoritesBitmapImage =
                new BitmapImage(new Uri(@"..\Resources\Images\PreviewControl\InFavorites.png", UriKind.Relative));

            m_notInFavoritesBitmapImage =
                new BitmapImage(new Uri(@"..\Resources\Images\PreviewControl\NotInFavorites.png", UriKind.Relative));

            m_inLightboxToolTip = new TextBlock
            {
                Text = "Remove from Lightbox",
                FontFamily = new FontFamily("Segoe UI"),
                FontSize = 12
            };

            m_notInLightboxToolTip = new TextBlock
            {
                Text = "Add to Lightbox",
                FontFamily = new FontFamily("Segoe UI"),
                FontSize = 12
            };

            // load images from files
            m_inLightboxBitmapImage =
                new BitmapImage(new Uri(@"..\Resources\Images\PreviewControl\InLightbox.png", UriKind.Relative));

            m_notInLightboxBitmapImage =
                new BitmapImage(new Uri(@"..\Resources\Images\PreviewControl\NotInLightbox.png", UriKind.Relative));

            // The callbacks run whenever PictureWidth or PictureHeight changes on any instance.
            PropertyChangedCallback pictureWidthChangedCallback = PictureWidthChanged;
            PropertyChangedCallback pictureHeightChangedCallback = PictureHeightChanged;

            var pictureWidthMetadata = new PropertyMetadata(pictureWidthChangedCallback);
            var pictureHeightMetadata = new PropertyMetadata(pictureHeightChangedCallback);

            PictureWidthProperty = DependencyProperty.Register("PictureWidth", typeof(double), typeof(PicturesListBox), pictureWidthMetadata);
            PictureHeightProperty = DependencyProperty.Register("PictureHeight", typeof(double), typeof(PicturesListBox), pictureHeightMetadata);
            m_uniqueIDLock = new object();
        }

        /// <summary>
        /// Loads the XAML, gives both picture dimensions their starting value and takes the next
        /// unique ID.
        /// </summary>
        public PicturesListBox()
        {
            InitializeComponent();

            PictureWidth = 75;
            PictureHeight = 75;

            // Must be assigned before any item template initializes, because the Initialized
            // handlers register elements under this ID.
            m_uniqueID = GetUniqueID();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Rows times columns that fit the current size; only written from ListBox_SizeChanged.
        /// </summary>
        public int PicturesCount { get; private set; }

        /// <summary>
        /// Write-only source of pictures; the old source is cleaned up before the new one is bound,
        /// and any exception is logged, not rethrown.
        /// </summary>
        public ICollection<Picture> Pictures
        {
            set
            {
                lock (m_itemsChangedLock)
                {
                    try
                    {
                        // Each old picture drops the handlers and element registrations this
                        // control made, so events for it no longer reach this instance.
                        if (ItemsSource != null)
                        {
                            foreach (Picture picture in ItemsSource)
                            {
                                ResetPicture(picture);
                            }

                            // Only an ObservableCollection source was subscribed to, so only that
                            // case needs unsubscribing.
                            var col = ItemsSource as ObservableCollection<Picture>;
                            if (col != null)
                            {
                                col.CollectionChanged -= ObservableItemsCollection_CollectionChanged;
                            }
                        }

                        // Runs before ItemsSource changes so the alignment matches the new count;
                        // an empty or null value leaves the alignment as it was.
                        SetVerticalAlignment(value);
                            
                        ItemsSource = value;

                        // Subscribing lets pictures removed later from the collection be reset one
                        // by one in ObservableItemsCollection_CollectionChanged.
                        var observableCol = value as ObservableCollection<Picture>;
                        if (observableCol != null)
                        {
                            observableCol.CollectionChanged += ObservableItemsCollection_CollectionChanged;
                        }
                    }
                    catch (Exception e)
                    {
                        if (Log.Error())
                        {
                            Log.Error("Exception caught while trying to set pictures on PicturesListBox", e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// CLR wrapper over PictureWidthProperty, so bindings and the change callback apply.
        /// </summary>
        public double PictureWidth
        {
            get { return (double)GetValue(PictureWidthProperty); }
            set { SetValue(PictureWidthProperty, value); }
        }

        public double PictureHeight
        {
            get { return (double)GetValue(PictureHeightProperty); }
            set { SetValue(PictureHeightProperty, value); }
        }

        /// <summary>
        /// Read-only view of the column count worked out by CalculatePicturesCount; 0 before the
        /// first size calculation.
        /// </summary>
        public int Columns
        {
            get { return m_columns; }
        }

        /// <summary>
        /// Hands out increasing IDs under a lock, so instances created on different threads never
        /// share one.
        /// </summary>
        private static int GetUniqueID()
        {
            lock (m_uniqueIDLock)
            {
                int uniqueID = m_lastUniqueID;
                m_lastUniqueID++;

                return uniqueID;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised once, on the first size change that yields a positive count, and only when a
        /// handler is attached at that moment.
        /// </summary>
        public event Action PicturesCountInitialized;
        /// <summary>
        /// Carries the new count whenever a later resize changes it.
        /// </summary>
        public event Action<int> PicturesCountChanged;
        /// <summary>
        /// Arguments are the newly selected picture (null when the selection is cleared), its
        /// index, and the first removed item or null.
        /// </summary>
        public event Action<Picture, int, object> PictureSelected;
        #endregion

        #region Functions

        /// <summary>
        /// Undoes everything the Initialized handlers registered for this control: the bitmap and
        /// state subscriptions and the four elements stored under m_uniqueID.
        /// </summary>
        private void ResetPicture(Picture picture)
        {
            picture.Thumbnail.BitmapImageCreated -= Thumbnail_BitmapImageCreated;
            picture.Thumbnail.RemoveElement(m_uniqueID, ElementContext.DefaultGrid);
            picture.Thumbnail.RemoveElement(m_uniqueID, ElementContext.ImageGrid);
            picture.FavoritesStateChanged -= Picture_FavoritesStateChanged;
            picture.Thumbnail.RemoveElement(m_uniqueID, ElementContext.FavoritesButton);
            picture.LightboxStateChanged -= Picture_LightboxStateChanged;
            picture.Thumbnail.RemoveElement(m_uniqueID, ElementContext.LightboxButton);
        }

        /// <summary>
        /// Centers the panel vertically when the pictures fill at least all visible rows, otherwise
        /// aligns it to the top.
        /// </summary>
        private void SetVerticalAlignment(ICollection<Picture> pictures)
        {
            if (pictures == null || pictures.Count <= 0)
            {
                return;
            }

            // The walk assumes the template's fixed shape: border, decorator, scroll viewer, its
            // second child (the items presenter), the panel, then the WrapPanel;
            // VisualTreeHelper.GetChild throws if a level is missing, and the setter's catch logs
            // it.
            if (m_wrapPanel == null)
            {
                DependencyObject border = VisualTreeHelper.GetChild(this, 0);
                DependencyObject decorator = VisualTreeHelper.GetChild(border, 0);
                DependencyObject scrollViewer = VisualTreeHelper.GetChild(decorator, 0);
                DependencyObject itemsPresenter = VisualTreeHelper.GetChild(scrollViewer, 1);
                DependencyObject virtualizingPanel = VisualTreeHelper.GetChild(itemsPresenter, 0);
                m_wrapPanel = (WrapPanel)VisualTreeHelper.GetChild(virtualizingPanel, 0);
            }

            // Columns are still 0 before the first size calculation, which would make the division
            // below invalid.
            if (m_columns <= 0)
            {
                return;
            }

            // Number of rows the pictures need. Example: 7 pictures and 5 columns give 1.4,
            // rounded up to 2; with 3 visible rows that is Top, while 16 pictures give 4 rows and
            // Center.
            decimal div = new decimal((double)pictures.Count / m_columns);
            decimal ceil = Math.Ceiling(div);
            m_wrapPanel.VerticalAlignment = ceil >= m_rows ? VerticalAlignment.Center : VerticalAlignment.Top;
        }

        /// <summary>
        /// Each cell is taken as 86 pixels after 4 pixels of border. Example: 434 by 262 gives
        /// (430/86)=5 columns and (258/86)=3 rows, so 15 pictures.
        /// </summary>
        private int CalculatePicturesCount()
        {
            m_rows = (int)Math.Floor((ActualHeight - 4) / 86);
            m_columns = (int)Math.Floor((ActualWidth - 4) / 86);

            return m_rows * m_columns;
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Resets only removed pictures; an add leaves OldItems null and returns, and non-Picture
        /// items are skipped.
        /// </summary>
        private void ObservableItemsCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems == null)
            {
                return;
            }

            foreach (object oldObject in e.OldItems)
            {
                var bi = oldObject as Picture;
                if (bi != null)
                {
                    ResetPicture(bi);
                }
            }
        }

        /// <summary>
        /// Before the first report the count is computed only once there is a real size and a
        /// subscriber; afterwards each resize recomputes the grid and raises PicturesCountChanged
        /// only on a change.
        /// </summary>
        private void ListBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!m_firedPicturesCountInitialized)
            {
                // well as long as we didn't fire it already.. and didn't fire some rubbish before it gained actual size
                if (ActualWidth > 0 && ActualHeight > 0 && PicturesCountInitialized != null)
                {
                    // Sets m_rows and m_columns as well, which SetVerticalAlignment later relies
                    // on.
                    PicturesCount = CalculatePicturesCount();
                    // A zero count (area smaller than one cell) is not reported, so the next size
                    // change tries again.
                    if (PicturesCount > 0)
                    {
                        PicturesCountInitialized();
                        m_firedPicturesCountInitialized = true;
                    }
                }

                return;
            }

            // Recomputing always refreshes the row and column fields, even when the count ends up
            // the same.
            int picturesCount = CalculatePicturesCount();
            if (PicturesCount == picturesCount)
            {
                return;
            }

            PicturesCount = picturesCount;

            if (PicturesCountChanged != null)
            {
                PicturesCountChanged(PicturesCount);
            }
        }

        /// <summary>
        /// Passes the selection on only when someone listens; the previously selected item is taken
        /// from RemovedItems.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (PictureSelected == null)
            {
                return;
            }

            var picture = (Picture)SelectedItem;
            PictureSelected(picture, SelectedIndex, e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null);
        }

        /// <summary>
        /// Runs when the favorites button has faded to 0, so the image and tool tip change while it
        /// is invisible, then it fades back as state and mouse position require.
        /// </summary>
        private static void HideFavoritesAnimation_Completed(TaggableDoubleAnimation<Button> sender, Button button)
        {
            sender.Dispose();

            var image = button.Content as Image;
            if (image == null)
            {
                return;
            }

            var picture = button.Tag as Picture;
            if (picture == null)
            {
                return;
            }

            // Reads the picture's current state, not the one from the event that started the fade.
            image.Source = picture.IsInFavorites ? m_inFavoritesBitmapImage : m_notInFavoritesBitmapImage;
            button.ToolTip = picture.IsInFavorites ? m_inFavoritesToolTip : m_notInFavoritesToolTip;

            // A picture in favorites keeps its button partly visible at 0.6 even after the mouse
            // has left.
            if (picture.IsInFavorites)
            {
                var hideAnimation = new DoubleAnimation(0.6, new Duration(TimeSpan.FromMilliseconds(200)));
                button.BeginAnimation(OpacityProperty, hideAnimation, HandoffBehavior.Compose);
            }

            // The flag is kept by gridImage_MouseEnter and gridImage_MouseLeave; with the mouse
            // still over the thumbnail the button fades up to full opacity.
            if (!picture.Thumbnail.IsMouseOver)
            {
                return;
            }

            // start show animation since we are still over this guy
            var showAnimation = new TaggableDoubleAnimation<object>(1.0, new Duration(TimeSpan.FromMilliseconds(200)), null);
            // The show animation carries no tag; its completion handler only disposes it.
            showAnimation.TaggableAnimationCompleted += ShowAnimation_Completed;
            button.BeginAnimation(OpacityProperty, showAnimation, HandoffBehavior.Compose);
        }

        /// <summary>
        /// Same sequence as the favorites handler, driven by IsInLightbox and the lightbox images
        /// and tool tips.
        /// </summary>
        private static void HideLightBoxAnimation_Completed(TaggableDoubleAnimation<Button> sender, Button button)
        {
            sender.Dispose();

            var image = button.Content as Image;
            if (image == null)
            {
                return;
            }

            var picture = button.Tag as Picture;
            if (picture == null)
            {
                return;
            }

            image.Source = picture.IsInLightbox ? m_inLightboxBitmapImage : m_notInLightboxBitmapImage;
            button.ToolTip = picture.IsInLightbox ? m_inLightboxToolTip : m_notInLightboxToolTip;

            if (picture.IsInLightbox)
            {
                var hideAnimation = new DoubleAnimation(0.6, new Duration(TimeSpan.FromMilliseconds(200)));
                button.BeginAnimation(OpacityProperty, hideAnimation, HandoffBehavior.Compose);
            }

            if (!picture.Thumbnail.IsMouseOver)
            {
                return;
            }

            // start show animation since we are still over this guy
            var showAnimation = new TaggableDoubleAnimation<object>(1.0, new Duration(TimeSpan.FromMilliseconds(200)), null);
            showAnimation.TaggableAnimationCompleted += ShowAnimation_Completed;
            button.BeginAnimation(OpacityProperty, showAnimation, HandoffBehavior.Compose);
        }

        /// <summary>
        /// Disposes each show animation once it finishes.
        /// </summary>
        private static void ShowAnimation_Completed(TaggableDoubleAnimation<object> sender, object tag)
        {
            sender.Dispose();
        }

        /// <summary>
        /// Only changes the favorites data; the button's look updates later through
        /// FavoritesStateChanged and Picture_FavoritesStateChanged.
        /// </summary>
        private void btnFavorites_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button == null)
            {
                return;
            }

            var picture = button.Tag as Picture;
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
                // A picture with no earlier tags is tagged with a new Tag built from the query it
                // came from; otherwise its last tags are reused.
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
        /// Toggles lightbox membership; the button updates through LightboxStateChanged.
        /// </summary>
        private void btnLightbox_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button == null)
            {
                return;
            }

            var picture = button.Tag as Picture;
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
        /// Fades both buttons in over a picture; the grid is expected to contain both named buttons
        /// and the picture in the favorites button's Tag, and any missing piece is logged and the
        /// handler stops.
        /// </summary>
        private void gridImage_MouseEnter(object sender, MouseEventArgs e)
        {
            var grid = sender as Grid;
            if (grid == null)
            {
                if (Log.Error())
                {
                    Log.Error("PicturesListBox.gridImage_MouseEnter: failed finding grid");
                }
                return;
            }

            var btnFavorites = grid.FindName("btnFavorites") as Button;
            if (btnFavorites == null)
            {
                if (Log.Error())
                {
                    Log.Error("PicturesListBox.gridImage_MouseEnter: failed finding btnFavorites");
                }
                return;
            }

            var btnLightbox = grid.FindName("btnLightbox") as Button;
            if (btnLightbox == null)
            {
                if (Log.Error())
                {
                    Log.Error("PicturesListBox.gridImage_MouseEnter: failed finding btnLightbox");
                }
                return;
            }

            var picture = btnFavorites.Tag as Picture;
            if (picture == null)
            {
                if (Log.Error())
                {
                    Log.Error("PicturesListBox.gridImage_MouseEnter: failed finding picture from btnFavorites");
                }
                return;
            }

            // Read by the hide-completion handlers to decide whether to fade a button back to full
            // opacity.
            picture.Thumbnail.IsMouseOver = true;
            // One animation instance drives both buttons; Compose hands off smoothly from any fade
            // still running.
            var animation = new DoubleAnimation(1.0, new Duration(TimeSpan.FromMilliseconds(200)));
            btnFavorites.BeginAnimation(OpacityProperty, animation, HandoffBehavior.Compose);
            btnLightbox.BeginAnimation(OpacityProperty, animation, HandoffBehavior.Compose);
        }

        /// <summary>
        /// Reverses MouseEnter with the same lookups and logging; each button's target opacity
        /// depends on the picture's own state.
        /// </summary>
        private void gridImage_MouseLeave(object sender, MouseEventArgs e)
        {
            var grid = sender as Grid;
            if (grid == null)
            {
                if (Log.Error())
                {
                    Log.Error("PicturesListBox.gridImage_MouseLeave: failed finding grid");
                }
                return;
            }

            var btnFavorites = grid.FindName("btnFavorites") as Button;
            if (btnFavorites == null)
            {
                if (Log.Error())
                {
                    Log.Error("PicturesListBox.gridImage_MouseLeave: failed finding btnFavorites");
                }
                return;
            }

            var btnLightbox = grid.FindName("btnLightbox") as Button;
            if (btnLightbox == null)
            {
                if (Log.Error())
                {
                    Log.Error("PicturesListBox.gridImage_MouseLeave: failed finding btnLightbox");
                }
                return;
            }

            var picture = btnFavorites.Tag as Picture;
            if (picture == null)
            {
                if (Log.Error())
                {
                    Log.Error("PicturesListBox.gridImage_MouseLeave: failed finding picture from btnFavorites");
                }
                return;
            }

            // Cleared first so a hide animation finishing during the fade does not bring a button
            // back to full opacity.
            picture.Thumbnail.IsMouseOver = false;

            // 0.6 keeps the marker visible for a picture in favorites; 0 hides the button.
            double opacityFav = picture.IsInFavorites ? 0.6 : 0.0;
            var animationForFavBtn = new DoubleAnimation(opacityFav, new Duration(TimeSpan.FromMilliseconds(200)));
            btnFavorites.BeginAnimation(OpacityProperty, animationForFavBtn, HandoffBehavior.Compose);

            double opacityLightbox = picture.IsInLightbox ? 0.6 : 0.0;
            var animationForLightboxBtn = new DoubleAnimation(opacityLightbox, new Duration(TimeSpan.FromMilliseconds(200)));
            btnLightbox.BeginAnimation(OpacityProperty, animationForLightboxBtn, HandoffBehavior.Compose);
        }

        /// <summary>
        /// Registers the template's default and image grids with the picture's Thumbnail under this
        /// control's ID and subscribes to bitmap creation; ResetPicture undoes both.
        /// </summary>
        private void gridContainer_Initialized(object sender, EventArgs e)
        {
            // let the thumbnail know the grids in this context
            var grid = sender as Grid;
            if (grid == null)
            {
                return;
            }

            var gridDefault = grid.FindName("gridDefault") as Grid;
            if (gridDefault == null)
            {
                if (Log.Error())
                {
                    Log.Error("GridContainer initialized but couldn't find grid default");
                }
                return;
            }

            var gridImage = grid.FindName("gridImage") as Grid;
            if (gridImage == null)
            {
                if (Log.Error())
                {
                    Log.Error("GridContainer initialized but couldn't find grid image");
                }
                return;
            }

            // The picture comes from the container grid's Tag, which the template is expected to
            // bind to the item.
            var picture = grid.Tag as Picture;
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
            picture.Thumbnail.BitmapImageCreated += Thumbnail_BitmapImageCreated;
        }

        /// <summary>
        /// Registers the favorites button for this picture and control and subscribes to its
        /// favorites changes; ResetPicture removes both.
        /// </summary>
        private void btnFavorites_Initialized(object sender, EventArgs e)
        {
            var btn = sender as Button;
            if (btn == null)
            {
                return;
            }

            Picture picture = btn.Tag as Picture;
            if (picture == null)
            {
                return;
            }

            picture.Thumbnail.AddElement(m_uniqueID, ElementContext.FavoritesButton, btn);
            picture.FavoritesStateChanged += Picture_FavoritesStateChanged;
        }

        /// <summary>
        /// Registers the lightbox button and subscribes to lightbox changes, in the same way as the
        /// favorites button.
        /// </summary>
        private void btnLightbox_Initialized(object sender, EventArgs e)
        {
            var btn = sender as Button;
            if (btn == null)
            {
                return;
            }

            Picture picture = btn.Tag as Picture;
            if (picture == null)
            {
                return;
            }

            picture.Thumbnail.AddElement(m_uniqueID, ElementContext.LightboxButton, btn);
            picture.LightboxStateChanged += Picture_LightboxStateChanged;
        }

        /// <summary>
        /// Cross-fades from the placeholder grid to the image grid once the thumbnail's bitmap
        /// exists.
        /// </summary>
        private void Thumbnail_BitmapImageCreated(Thumbnail thumbnail)
        {
            // Passes itself and the thumbnail to GuiDispatcherUtil.InvokeMethod; when that returns
            // true this call ends and the rest does not run here.
            if (GuiDispatcherUtil.InvokeMethod(new Action<Thumbnail>(Thumbnail_BitmapImageCreated), thumbnail))
            {
                return;
            }

            // The grids are looked up by this control's ID, so only the copies registered by this
            // instance are animated.
            var gridDefault = thumbnail.GetElement(m_uniqueID, ElementContext.DefaultGrid) as Grid;
            if (gridDefault == null)
            {
                if (Log.Warn())
                {
                    Log.Warn("BitmapImageCreated, but grid default is null");
                }
                return;
            }

            var gridImage = thumbnail.GetElement(m_uniqueID, ElementContext.ImageGrid) as Grid;
            if (gridImage == null)
            {
                if (Log.Warn())
                {
                    Log.Warn("BitmapImageCreated, but grid image is null");
                }
                return;
            }

            // animate..
            var animationOut = new DoubleAnimation(0.0, new Duration(TimeSpan.FromMilliseconds(500)));
            // Both fades last 500 ms and start together, so the placeholder vanishes while the
            // image appears.
            var animationIn = new DoubleAnimation(1.0, new Duration(TimeSpan.FromMilliseconds(500)));
            gridDefault.BeginAnimation(OpacityProperty, animationOut);
            gridImage.BeginAnimation(OpacityProperty, animationIn);
        }

        /// <summary>
        /// Fades the favorites button to 0 and hands the button to the animation as its tag, so
        /// HideFavoritesAnimation_Completed can swap its image.
        /// </summary>
        private void Picture_FavoritesStateChanged(Picture picture, bool state)
        {
            var btnFavorites = picture.Thumbnail.GetElement(m_uniqueID, ElementContext.FavoritesButton) as Button;
            if (btnFavorites == null)
            {
                if (Log.Warn())
                {
                    Log.Warn("Favorites state changed for picture {0}, but favorites button is null", picture.PreviewURL);
                }
                return;
            }

            // The completion handler decides the new look from the picture when the fade ends, not
            // from the state argument.
            var hideAnimation = new TaggableDoubleAnimation<Button>(0.0, new Duration(TimeSpan.FromMilliseconds(200)), btnFavorites);
            hideAnimation.TaggableAnimationCompleted += HideFavoritesAnimation_Completed;
            btnFavorites.BeginAnimation(OpacityProperty, hideAnimation, HandoffBehavior.Compose);
        }

        /// <summary>
        /// Lightbox version of the same fade-out; HideLightBoxAnimation_Completed picks the new
        /// image.
        /// </summary>
        private void Picture_LightboxStateChanged(Picture picture, bool state)
        {
            var btnLightbox = picture.Thumbnail.GetElement(m_uniqueID, ElementContext.LightboxButton) as Button;
            if (btnLightbox == null)
            {
                if (Log.Warn())
                {
                    Log.Warn("Lightbox state changed for picture {0}, but lightbox button is null", picture.PreviewURL);
                }
                return;
            }

            var hideAnimation = new TaggableDoubleAnimation<Button>(0.0, new Duration(TimeSpan.FromMilliseconds(200)), btnLightbox);
            hideAnimation.TaggableAnimationCompleted += HideLightBoxAnimation_Completed;
            btnLightbox.BeginAnimation(OpacityProperty, hideAnimation, HandoffBehavior.Compose);
        }
        #endregion

        #region PropertyChangedCallbacks

        /// <summary>
        /// Change callback for PictureWidthProperty; it writes the new value to the instance's
        /// PictureWidth.
        /// </summary>
        private static void PictureWidthChanged(DependencyObject property, DependencyPropertyChangedEventArgs args)
        {
            var instance = (PicturesListBox) property;
            instance.PictureWidth = (double)args.NewValue;
        }

        /// <summary>
        /// Change callback for PictureHeightProperty; it writes the new value to the instance's
        /// PictureHeight.
        /// </summary>
        private static void PictureHeightChanged(DependencyObject property, DependencyPropertyChangedEventArgs args)
        {
            var instance = (PicturesListBox) property;
            instance.PictureHeight = (double)args.NewValue;
        }

        #endregion
    }
}
