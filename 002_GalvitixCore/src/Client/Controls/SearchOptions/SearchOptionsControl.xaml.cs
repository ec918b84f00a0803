/*
 * Hosts the search panel of the selected provider inside a slide-out border and relays that
 * panel's events. Setting ProviderType fades out the current content, or the "no search options"
 * panel, and asks ProvidersFactory for the new provider's control. When the fade ends,
 * OpacityHideAnimation_Completed detaches and disposes the old control. It then shows the new
 * control or the empty panel, subscribes to the control's events and fades the content in. Show
 * and Hide animate the border width between 200 and 0, and a hide raises HideComplete when it
 * finishes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using Galvitix.Core.Controllers.Controls;
using Galvitix.Core.Providers;
using System.Windows.Media.Effects;

namespace Galvitix.Core.Client.Controls.SearchOptions
{
	internal partial class SearchOptionsControl : MaskableControl
	{
		#region CONSTANTS

		/// <summary>
		/// This is the open width of the border, in device-independent pixels, and it is the target
		/// of the show animation.
		/// </summary>
		private const double WINDOW_WIDTH = 200;
		/// <summary>
		/// Both durations are in milliseconds, so the slide takes 500 ms and the content fade takes
		/// 300 ms.
		/// </summary>
		private const double ANIMATION_DURATION = 500;
		private const double OPACITY_ANIMATION_DURATION = 300;

		#endregion
		#region PRIVATE VARIABLES

		/// <summary>
		/// The animations are built once and reused. Completed handlers are attached for each run
		/// and removed again in the completion handlers.
		/// </summary>
		private readonly DoubleAnimation m_showAnimation = new DoubleAnimation( WINDOW_WIDTH, new Duration(TimeSpan.FromMilliseconds(ANIMATION_DURATION)));
		private readonly DoubleAnimation m_hideAnimation = new DoubleAnimation(0d, new Duration(TimeSpan.FromMilliseconds(ANIMATION_DURATION)));
		/// <summary>
		/// A zero-length animation is used instead of setting Width directly, so a hide without
		/// animation still raises Completed and therefore HideComplete.
		/// </summary>
		private readonly DoubleAnimation m_hideAnimationInstant = new DoubleAnimation(0d, new Duration(TimeSpan.FromMilliseconds(0d)));
		private readonly DoubleAnimation m_opacityShowAnimation = new DoubleAnimation(1d, new Duration(TimeSpan.FromMilliseconds(OPACITY_ANIMATION_DURATION)));
		private readonly DoubleAnimation m_opacityHideAnimation = new DoubleAnimation(0d, new Duration(TimeSpan.FromMilliseconds(OPACITY_ANIMATION_DURATION)));
		/// <summary>
		/// These are the orange glows of the two hide buttons. They are created after
		/// InitializeComponent has created the buttons and are released in Dispose.
		/// </summary>
		private readonly StickyBitmapEffect m_hideLeftGlowEffect;
		private readonly StickyBitmapEffect m_hideRightGlowEffect;

		private IProviderSearchOptionsControl m_providerSearchOptionsControl = null;
		/// <summary>
		/// This holds the control being replaced, from the start of the fade-out until its
		/// completion, where it is unsubscribed and disposed. It is null when the empty panel was
		/// the visible content.
		/// </summary>
		private IProviderSearchOptionsControl m_previousProviderSearchOptionsControl = null;

		#endregion
		#region EVENTS

		public event Action Search;
		public event Action HideClick;
		public event Action HideComplete;
		public event Action ResetSearchOptions;

		#endregion
		#region CONSTRUCTOR
		public SearchOptionsControl()
		{
			this.InitializeComponent();
			this.m_hideLeftGlowEffect = new StickyBitmapEffect(this.btnHideLeft, new OuterGlowBitmapEffect
			{
				GlowSize = 7,
				GlowColor = Colors.Orange,
			});

			this.m_hideRightGlowEffect = new StickyBitmapEffect(this.btnHideRight, new OuterGlowBitmapEffect
			{
				GlowSize = 7,
				GlowColor = Colors.Orange,
			});
		}

		#endregion
		#region PUBLIC METHODS

		public void Show()
		{
			// No From value is given, so the width animates from its current value, including
			// part-way through a running hide.
			this.border.BeginAnimation(WidthProperty, this.m_showAnimation);
		}
		public void Hide()
		{
			this.Hide(true);
		}
		public void Hide(bool animate)
		{
			if( animate)
			{
				// The handler is attached for this run only; HideAnimation_Completed detaches it.
				this.m_hideAnimation.Completed += new EventHandler(this.HideAnimation_Completed);
				this.border.BeginAnimation(WidthProperty, this.m_hideAnimation);
			}
			else
			{
				this.m_hideAnimationInstant.Completed += new EventHandler(this.HideAnimation_Completed);
				this.border.BeginAnimation(WidthProperty, this.m_hideAnimationInstant);
			}
		}
		public override void Dispose()
		{
			base.Dispose();

			// Free the glow effects
			this.m_hideLeftGlowEffect.Dispose();
			this.m_hideRightGlowEffect.Dispose();
		}

		#endregion
		#region PUBLIC PROPERTIES

		public SearchOptionsPosition Side
		{
			set
			{
				// Left and Right round only the outer corners and drop the border edge that faces
				// the content. Each shows the hide button on its own side.
				switch( value)
				{
					case SearchOptionsPosition.Left:
						this.border.CornerRadius = new CornerRadius(5, 0, 0, 5);
						this.border.BorderThickness = new Thickness(1, 1, 0, 1);
						this.border.HorizontalAlignment = HorizontalAlignment.Right;
						this.btnHideLeft.Visibility = Visibility.Visible;
						this.btnHideRight.Visibility = Visibility.Hidden;
						this.grid.Margin = new Thickness(0, 0, 0, 5);
						this.maskBorder.Opacity = 0.5;
						this.maskBorder.CornerRadius = new CornerRadius(5, 0, 0, 5);
						break;
					case SearchOptionsPosition.Right:
						this.border.CornerRadius = new CornerRadius(0, 5, 5, 0);
						this.border.BorderThickness = new Thickness(0, 1, 1, 1);
						this.border.HorizontalAlignment = HorizontalAlignment.Left;
						this.btnHideLeft.Visibility = Visibility.Hidden;
						this.btnHideRight.Visibility = Visibility.Visible;
						this.grid.Margin = new Thickness(0, 0, 0, 5);
						this.maskBorder.Opacity = 0.5;
						this.maskBorder.CornerRadius = new CornerRadius(0, 5, 5, 0);
						break;
					// Internal sets neither HorizontalAlignment nor the mask's corner radius, so
					// both keep the values of an earlier Left or Right setting.
					case SearchOptionsPosition.Internal:
						this.btnHideLeft.Visibility = Visibility.Hidden;
						this.btnHideRight.Visibility = Visibility.Visible;
						this.border.BorderThickness = new Thickness(0, 0, 1, 0);
						this.border.CornerRadius = new CornerRadius(0);
						this.grid.Margin = new Thickness(0);
						this.maskBorder.Opacity = 0;
						break;
				}
			}
		}
		/// <summary>
		/// The setter only starts the swap. The new control is created now but is placed in the
		/// scroll viewer only when the fade-out completes.
		/// </summary>
		public ProviderType ProviderType
		{
			set
			{
				// Fade out current options
				if( this.m_providerSearchOptionsControl != null)
				{
					this.m_previousProviderSearchOptionsControl = this.m_providerSearchOptionsControl;
					this.m_opacityHideAnimation.Completed += new EventHandler(OpacityHideAnimation_Completed);
					this.scrollViewer.BeginAnimation(OpacityProperty, this.m_opacityHideAnimation);
				}
				else
				{
					// Without a provider control, the empty-options panel is the visible content,
					// so that panel is faded instead.
					this.m_previousProviderSearchOptionsControl = null;
					this.m_opacityHideAnimation.Completed += new EventHandler(OpacityHideAnimation_Completed);
					this.stackNoSearchOptions.BeginAnimation(OpacityProperty, this.m_opacityHideAnimation);
				}

				// Set the active control and provider icon
				this.m_providerSearchOptionsControl = Providers.ProvidersFactory.GetProviderSearchOptionsControl( value);
				this.imgProviderIcon.Source = value.Icon;
				this.txtProviderDisplayName.Text = value.DisplayName;
			}
		}
		public ProviderSearchOptions SearchOptions
		{
			get
			{
				// This is null when no provider control is active, for example before ProviderType
				// is first set.
				if( this.m_providerSearchOptionsControl == null)
					return (( ProviderSearchOptions)null);

				return (( ProviderSearchOptions )this.m_providerSearchOptionsControl.SearchOptions);
			}
			set
			{
				// The assignment is ignored without an active control. Because ProviderType sets
				// the new control at once, options assigned right after a switch reach the new
				// control while the old one is still fading.
				if (this.m_providerSearchOptionsControl != null)
					this.m_providerSearchOptionsControl.SearchOptions = value;
			}
		}
		protected override bool IsMasked
		{
			set
			{
				// The mask's tint comes from Side: 0.5 opacity beside the content, 0 when
				// Internal.
				if( value)
					this.maskBorder.Visibility = Visibility.Visible;
				else
					this.maskBorder.Visibility = Visibility.Collapsed;
			}
		}

		#endregion
		#region EVENT HANDLERS

			#region ANIMATION

		private void OpacityHideAnimation_Completed(object sender, EventArgs e)
		{
			// The handler is detached first so that later fades of this shared animation do not
			// call it again.
			this.m_opacityHideAnimation.Completed -= new EventHandler(this.OpacityHideAnimation_Completed);

			// Free the previous control
			if (this.m_previousProviderSearchOptionsControl != null)
			{
				this.m_previousProviderSearchOptionsControl.ResetSearchOptions -= new Action(this.ProviderSearchOptionsControl_ResetSearchOptions);
				this.m_previousProviderSearchOptionsControl.ChangeControlTitle -= new Action<ProviderType>(this.ProviderSearchOptionsControl_ChangeControlTitle);
				this.m_previousProviderSearchOptionsControl.Search -= new Action(this.ProviderSearchOptionsControl_Search);
				// All three events are unsubscribed before Dispose, so the discarded control can
				// no longer raise events into this panel.
				this.m_previousProviderSearchOptionsControl.Dispose();
				this.m_previousProviderSearchOptionsControl = null;
			}

			// Display current search options
			this.scrollViewer.Content = this.m_providerSearchOptionsControl;
			if( this.m_providerSearchOptionsControl == null)
			{
				this.stackNoSearchOptions.Visibility = Visibility.Visible;
				this.stackNoSearchOptions.BeginAnimation(OpacityProperty, this.m_opacityShowAnimation);
			}
			else
			{
				this.stackNoSearchOptions.Visibility = Visibility.Collapsed;

				this.m_providerSearchOptionsControl.Search += new Action(this.ProviderSearchOptionsControl_Search);
				this.m_providerSearchOptionsControl.ResetSearchOptions += new Action(this.ProviderSearchOptionsControl_ResetSearchOptions);
				this.m_providerSearchOptionsControl.ChangeControlTitle += new Action<ProviderType>(this.ProviderSearchOptionsControl_ChangeControlTitle);
				this.scrollViewer.BeginAnimation(OpacityProperty, this.m_opacityShowAnimation);
			}
		}
		private void HideAnimation_Completed(object sender, EventArgs e)
		{
			// The handler is removed from both animations because either one may have attached it.
			this.m_hideAnimation.Completed -= new EventHandler(this.HideAnimation_Completed);
			this.m_hideAnimationInstant.Completed -= new EventHandler(this.HideAnimation_Completed);

			if (this.HideComplete != null)
				this.HideComplete();
		}

			#endregion
			#region CONTROLS EVENTS

		private void btnHide_Click(object sender, RoutedEventArgs e)
		{
			if ( this.HideClick != null)
				this.HideClick();
		}

			#endregion
			#region PROVIDER SEARCH OPTIONS CONTROL EVENT HANDLERS

		private void ProviderSearchOptionsControl_ResetSearchOptions()
		{
			if (this.ResetSearchOptions != null)
				this.ResetSearchOptions();
		}
		private void ProviderSearchOptionsControl_Search()
		{
			if (this.Search != null)
				this.Search();
		}
		private void ProviderSearchOptionsControl_ChangeControlTitle(ProviderType providerType)
		{
			// This lets the active provider control replace the icon and name shown in the header.
			this.imgProviderIcon.Source = providerType.Icon;
			this.txtProviderDisplayName.Text = providerType.DisplayName;
		}

			#endregion
		#endregion
		#region OVERRIDES
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			// Enter, pressed in the panel or in a child that leaves the key unhandled, raises
			// Search the same way the provider control's own Search event does.
			if( e.Key == Key.Enter)
			{
				if( this.Search != null)
					this.Search();
			}
		}

		#endregion
	}
}
