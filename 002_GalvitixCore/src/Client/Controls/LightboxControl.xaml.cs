/*
 * A side panel of pictures that is shown or hidden by animating its border's width between 0 and
 * 192, and whose borders, corners and mask change with the side it is docked to. Button clicks and
 * list selections are not acted on here; they are relayed as the HideClick, ClearAll and
 * PictureSelected events for the owner to handle. HideComplete fires when a hide animation
 * finishes, whether or not it was animated. The properties are setters that write into the named
 * XAML elements, so they need InitializeComponent to have run first.
 */
using System;
using Galvitix.Core.Controllers.Controls;
using Galvitix.Core.Logging;
using Galvitix.Core.Pictures;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace Galvitix.Core.Client.Controls
{
    /// <summary>
    /// Content control that is used to select or remove pictures from the working album.
    /// </summary>
    internal partial class LightboxControl : MaskableControl
    {
        #region Constants
        /// <summary>
        /// Width the border animates to in Show; the hide animations go back to 0.
        /// </summary>
        private const double WINDOW_WIDTH = 192;
        #endregion

        #region Animation
        /// <summary>
        /// The animations are built once and reused on every Show or Hide call. ANIMATION_DURATION
        /// can be used here before its declaration because it is a compile-time constant.
        /// </summary>
        private readonly DoubleAnimation m_showAnimation = new DoubleAnimation(WINDOW_WIDTH, new Duration(TimeSpan.FromMilliseconds(ANIMATION_DURATION)));
        private readonly DoubleAnimation m_hideAnimation = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(ANIMATION_DURATION)));
        /// <summary>
        /// Zero-length hide, so that a hide without animation still ends through Completed and
        /// raises HideComplete the same way as the animated one.
        /// </summary>
        private readonly DoubleAnimation m_hideAnimationInstant = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(0)));
        private const double ANIMATION_DURATION = 500;

        #endregion

        #region Private fields
        /// <summary>
        /// Orange glow effects tied to the two hide buttons; they are kept in fields so Dispose can
        /// release them.
        /// </summary>
        private readonly StickyBitmapEffect m_hideLeftGlowEffect;
        private readonly StickyBitmapEffect m_hideRightGlowEffect;
        #endregion

        #region Events
        /// <summary>
        /// Relayed unchanged from the picture list: the picture, its index and the previously
        /// selected picture.
        /// </summary>
        public event Action<Picture, int, object> PictureSelected;
        public event Action ClearAll;
        public event Action HideClick;
        public event Action HideComplete;
        #endregion

        #region Constructor
        public LightboxControl()
        {
            InitializeComponent();

            // Create glow effects
            m_hideLeftGlowEffect = new StickyBitmapEffect(btnHideLeft, new OuterGlowBitmapEffect { GlowSize = 7, GlowColor = System.Windows.Media.Colors.Orange });
            m_hideRightGlowEffect = new StickyBitmapEffect(btnHideRight, new OuterGlowBitmapEffect { GlowSize = 7, GlowColor = System.Windows.Media.Colors.Orange });
        }
        #endregion

        /// <summary>
        /// Sets the lightbox's side. This is called by the client's frame after loading the controller.
        /// </summary>
        public LightboxPosition Side
        {
            set
            {
                // Left and Right mirror each other: the border is aligned to the opposite edge,
                // rounded on the outer side and has no border on the inner side, and only the
                // matching hide button shows. Internal drops the corners and the bottom margin,
                // keeps a left border line only, and makes the mask fully transparent while
                // leaving its corner radius unchanged. Any other value changes nothing.
                switch(value)
                {
                    case LightboxPosition.Left:
                        border.CornerRadius = new CornerRadius(5, 0, 0, 5);
                        border.BorderThickness = new Thickness(1, 1, 0, 1);
                        border.HorizontalAlignment = HorizontalAlignment.Right;
                        btnHideLeft.Visibility = Visibility.Visible;
                        btnHideRight.Visibility = Visibility.Collapsed;
                        grid.Margin = new Thickness(0, 0, 0, 5);
                        maskBorder.Opacity = 0.5;
                        maskBorder.CornerRadius = new CornerRadius(5, 0, 0, 5);
                        break;
                    case LightboxPosition.Right:
                        border.CornerRadius = new CornerRadius(0, 5, 5, 0);
                        border.BorderThickness = new Thickness(0, 1, 1, 1);
                        border.HorizontalAlignment = HorizontalAlignment.Left;
                        btnHideLeft.Visibility = Visibility.Collapsed;
                        btnHideRight.Visibility = Visibility.Visible;
                        grid.Margin = new Thickness(0, 0, 0, 5);
                        maskBorder.Opacity = 0.5;
                        maskBorder.CornerRadius = new CornerRadius(0, 5, 5, 0);
                        break;
                    case LightboxPosition.Internal:
                        btnHideLeft.Visibility = Visibility.Visible;
                        btnHideRight.Visibility = Visibility.Collapsed;
                        border.BorderThickness = new Thickness(1, 0, 0, 0);
                        border.CornerRadius = new CornerRadius(0);
                        grid.Margin = new Thickness(0);
                        maskBorder.Opacity = 0;
                        break;
                }
            }
        }

        protected override bool IsMasked
        {
            set
            {
                maskBorder.Visibility = (value) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public ObservableCollection<Picture> Pictures
        {
            set
            {
                // A failure while assigning the list's pictures is logged, not rethrown, and only
                // when Log.Error() returns true.
                try
                {
                    lbPictures.Pictures = value;
                }
                catch(Exception e)
                {
                    if(Log.Error())
                        Log.Error("Failed setting LightBox's pictures", e);
                }
            }
        }

        public Picture SelectedPicture
        {
            set
            {
                lbPictures.SelectedItem = value;
            }
        }

        public int SelectedPictureIndex
        {
            get { return lbPictures.SelectedIndex; }
            set
            {
                // The value must index an existing item, since it is also used to fetch the item
                // to scroll to.
                lbPictures.SelectedIndex = value;
                lbPictures.ScrollIntoView(lbPictures.Items[value]);
            }
        }

        public void Show()
        {
            // BeginAnimation replaces any running Width animation, so a Show during a hide
            // continues from the current width instead of jumping.
            border.BeginAnimation(WidthProperty, m_showAnimation);
        }

        public void Hide()
        {
            Hide(true);
        }

        public void Hide(bool animate)
        {
            if (animate)
            {
                // The handler is added on each hide and removed when that hide completes.
                m_hideAnimation.Completed += HideAnimation_Completed;
                border.BeginAnimation(WidthProperty, m_hideAnimation);
            }
            else
            {
                m_hideAnimationInstant.Completed += HideAnimation_Completed;
                border.BeginAnimation(WidthProperty, m_hideAnimationInstant);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // The glow effects are released after the base control has been disposed.
            m_hideLeftGlowEffect.Dispose();
            m_hideRightGlowEffect.Dispose();
        }

        #region private functions

        private void HideAnimation_Completed(object sender, EventArgs e)
        {
            // Both animations are unsubscribed, whichever of them finished, so the handler does
            // not stay attached and HideComplete is not raised again by a later hide.
            m_hideAnimation.Completed -= HideAnimation_Completed;
            m_hideAnimationInstant.Completed -= HideAnimation_Completed;
            if(HideComplete != null)
                HideComplete();
        }

        #endregion

        #region Event handlers

        private void btnHide_Click(object sender, RoutedEventArgs e)
        {
            // Only raises HideClick; the panel hides only if the owner then calls Hide.
            if(HideClick != null)
                HideClick();
        }

        private void lbPictures_PictureSelected(Picture picture, int index, object previousPicture)
        {
            if(PictureSelected != null)
                PictureSelected(picture, index, previousPicture);
        }

        private void btnClearAll_Click(object sender, RoutedEventArgs e)
        {
            if(ClearAll != null)
                ClearAll();
        }

        /// <summary>
        /// Scrolling by the negated wheel delta moves the list down when the wheel turns toward the
        /// user; the event is marked handled.
        /// </summary>
        private void lbPictures_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // By default, ScrollViewer doesn't handle wheel events if it can't scroll.
            // This fix causes the ScrollViewer to always handles it, so it can't be cought by
            // the scroller that's hosting it (in the center panel)
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            e.Handled = true;
        }

        #endregion
    }
}
