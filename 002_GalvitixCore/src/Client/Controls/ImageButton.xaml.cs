/*
 * Button that shows one of four images as its content, depending on whether it is normal, pressed,
 * hovered or disabled. Each image comes from an ImageSource dependency property whose change
 * callback runs the matching CLR setter. That setter wraps the source in a new Image and shows it
 * at once if the button is in that state. Mouse and IsEnabled handlers then swap content through
 * SetContent, which skips null images and is blocked while IsManualClicked holds the pressed
 * image. While hovered the button is lifted to the top z-order, and its old z-index is restored on
 * leave.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Input;

namespace Galvitix.Core.Client.Controls
{
	/// <summary>
	/// Interaction logic for ImageButton.xaml
	/// </summary>
	internal partial class ImageButton : Button
	{
		public ImageButton()
		{
			InitializeComponent();
			IsEnabledChanged += ImageButton_IsEnabledChanged;
		}

		#region Image property

		public ImageSource Image
		{
			get { return (ImageSource)GetValue(ImageProperty); }
			set
			{
				// SetValue with the value already stored doesn't fire the change callback again,
				// so the callback-to-setter path doesn't loop.
				SetValue(ImageProperty, value);
				m_image = new Image();
				m_image.Source = value;
				// The new normal image is shown only if no hover or disabled image should be on
				// display instead.
				if (!IsMouseOver && IsEnabled)
				{
					SetContent(m_image);
				}
			}
		}
		private static readonly DependencyProperty ImageProperty;

		public ImageSource ClickedImage
		{
			get { return (ImageSource)GetValue(ClickedImageProperty); }
			set
			{
				// No content change here; the pressed image appears only on the next mouse-down or
				// when IsManualClicked is set.
				SetValue(ClickedImageProperty, value);
				m_clickedImage = new Image();
				m_clickedImage.Source = value;
			}
		}
		private static readonly DependencyProperty ClickedImageProperty;

		public ImageSource DisabledImage
		{
			get { return (ImageSource)GetValue(DisabledImageProperty); }
			set
			{
				SetValue(DisabledImageProperty, value);
				m_disabledImage = new Image();
				m_disabledImage.Source = value;
				if (!IsEnabled)
				{
					SetContent(m_disabledImage);
				}
			}
		}
		private static readonly DependencyProperty DisabledImageProperty;

		public ImageSource MouseOverImage
		{
			get { return (ImageSource)GetValue(MouseOverImageProperty); }
			set
			{
				SetValue(MouseOverImageProperty, value);
				m_mouseOverImage = new Image();
				m_mouseOverImage.Source = value;
				if (IsMouseOver)
				{
					SetContent(m_mouseOverImage);
				}
			}
		}
		private static readonly DependencyProperty MouseOverImageProperty;
		#endregion

		#region event handler

		protected override void OnMouseEnter(MouseEventArgs e)
		{
			if (IsEnabled)
			{
				SetContent(m_mouseOverImage);
				// Remembers the previous z-index, e.g. 3, and raises it to Int32.MaxValue so
				// overlapping siblings don't cover the hovered button; OnMouseLeave puts 3 back.
				m_zIndex = Canvas.GetZIndex(this);
				Canvas.SetZIndex(this, Int32.MaxValue);
			}
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(MouseEventArgs e)
		{
			if (IsEnabled) 
			{
				SetContent(m_image); 
				Canvas.SetZIndex(this, m_zIndex);
			}
			base.OnMouseLeave(e);
		}

		protected override void OnMouseDown(MouseButtonEventArgs e)
		{
			if (IsEnabled)
			{
				SetContent(m_clickedImage);
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseButtonEventArgs e)
		{
			if (IsEnabled)
			{
				// Releasing outside the button falls back to the normal image rather than the
				// hover one.
				if(IsMouseOver)
				{
					SetContent(m_mouseOverImage);
				}
				else
				{
					SetContent(m_image);
				}
			}
			base.OnMouseUp(e);
		}
		#endregion

		#region Utility

		private void ImageButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (IsEnabled)
			{
				if (IsMouseOver)
					SetContent(m_mouseOverImage);
				else
					SetContent(m_image);
			}
			else
			{
				SetContent(m_disabledImage);
			}
		}

		private void SetContent(Image image)
		{
			// A missing image for a state leaves the current content in place; while manually
			// pressed, every state change is ignored.
			if (image == null || m_isManualClicked)
				return;

			Content = image;
		}

		/// <summary>
		/// 鼠标进入前的z-Index，鼠标离开时恢复。鼠标悬浮时设置为最大值，防止被其他空间覆盖。
		/// </summary>
		private int m_zIndex = 0;

		/// <summary>
		/// 图象A。
		/// </summary>
		private Image m_image = null;

		/// <summary>
		/// 图象B。
		/// </summary>
		private Image m_clickedImage = null;

		/// <summary>
		/// 失效时的图象
		/// </summary>
		private Image m_disabledImage = null;

		/// <summary>
		/// 鼠标悬浮时的图象
		/// </summary>
		private Image m_mouseOverImage = null;

		/// <summary>
		/// 是否手动设置为按下的状态
		/// m_isManualClicked为真时，图片不会随着鼠标动作而变化，只有当调用IsManualClicked=false的时候才能变化
		/// </summary>
		private bool m_isManualClicked = false;

		public bool IsManualClicked
		{
			set
			{
				if(value)
				{
					// Without a pressed image the call does nothing and the flag stays false.
					if (m_clickedImage != null)
					{
						m_isManualClicked = true;
						// Written to Content directly because SetContent refuses changes once the
						// flag is set.
						Content = m_clickedImage;
					}
				}
				else
				{
					// Cleared before choosing an image, otherwise SetContent would still refuse
					// it; disabled takes priority over hover.
					m_isManualClicked = false;

					if (!IsEnabled)
					{
						SetContent(m_disabledImage);
					}
					else if (IsMouseOver)
					{
						SetContent(m_mouseOverImage);
					}
					else
					{
						SetContent(m_image);
					}
				}					
			}
		}

		#endregion

		static ImageButton()
		{
			// Each of the four properties is registered with metadata whose change callback
			// forwards the new value to the CLR setter. Values set by XAML or binding skip the CLR
			// setter, so this forwarding is what still builds their Image.
			PropertyChangedCallback imageChanged = new PropertyChangedCallback(ImageChanged);
			PropertyChangedCallback clickedImageChanged = new PropertyChangedCallback(ClickedImageChanged);
			PropertyChangedCallback disabledImageChanged = new PropertyChangedCallback(DisabledImageChanged);
			PropertyChangedCallback mouseOverImageChanged = new PropertyChangedCallback(MouseOverImageChanged);
			PropertyMetadata imagePropertyMetadata = new PropertyMetadata(imageChanged);
			PropertyMetadata clickedImagePropertyMetadata = new PropertyMetadata(clickedImageChanged);
			PropertyMetadata disabledImagePropertyMetadata = new PropertyMetadata(disabledImageChanged);
			PropertyMetadata mouseOverImagePropertyMetadata = new PropertyMetadata(mouseOverImageChanged);
			ImageProperty = DependencyProperty.Register("Image", typeof(ImageSource), typeof(ImageButton), imagePropertyMetadata);
			ClickedImageProperty = DependencyProperty.Register("ClickedImage", typeof(ImageSource), typeof(ImageButton), clickedImagePropertyMetadata);
			DisabledImageProperty = DependencyProperty.Register("DisabledImage", typeof(ImageSource), typeof(ImageButton), disabledImagePropertyMetadata);
			MouseOverImageProperty = DependencyProperty.Register("MouseOverImage", typeof(ImageSource), typeof(ImageButton), mouseOverImagePropertyMetadata);
		}

		private static void ImageChanged(DependencyObject property, DependencyPropertyChangedEventArgs args)
		{
			((ImageButton)property).Image = (ImageSource)args.NewValue;
		}

		private static void ClickedImageChanged(DependencyObject property, DependencyPropertyChangedEventArgs args)
		{
			((ImageButton)property).ClickedImage = (ImageSource)args.NewValue;
		}

		private static void DisabledImageChanged(DependencyObject property, DependencyPropertyChangedEventArgs args)
		{
			((ImageButton)property).DisabledImage = (ImageSource)args.NewValue;
		}

		private static void MouseOverImageChanged(DependencyObject property, DependencyPropertyChangedEventArgs args)
		{
			((ImageButton)property).MouseOverImage = (ImageSource)args.NewValue;
		}
	}
}
