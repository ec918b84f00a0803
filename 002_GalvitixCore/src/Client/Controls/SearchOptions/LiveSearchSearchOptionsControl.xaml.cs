namespace Galvitix.Core.Client.Controls.SearchOptions 
{
	using System;
	using System.Windows;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using Galvitix.Core.Providers;
	using Galvitix.Core.Providers.LiveSearch;

	/// <summary>
	/// Interaction logic for LiveSearchSearchOptionsControl.xaml
	/// </summary>
	internal partial class LiveSearchSearchOptionsControl : ProviderSearchOptionsControl
	{
		/// <summary>
		/// Gets or sets the search options.
		/// </summary>
		/// <value>The search options.</value>
		public override ProviderSearchOptions SearchOptions
		{
			get
			{
				LiveSearchSearchOptions options = new LiveSearchSearchOptions();
				options.Size = this.Size;
				options.Face = this.Face;
				options.Color = this.Color;
				options.Style = this.ContentStyle;
				options.SafeSearch = this.SafeSearch;
				options.AspectRation = this.AspectRatio;

				// Parse width
				int width;
				// Text that does not parse as an integer is wiped from the box as a side effect of
				// reading the options, so reading this property can change the UI.
				if (int.TryParse(this.txtWidth.Text, out width) == true) 
				{
					// Width stays at its default when the box is empty or invalid; any integer is
					// accepted here, including zero and negatives.
					options.Width = width;
				}
				else
				{
					this.txtWidth.Text = string.Empty;
				}

				// Parse height
				int height;
				if (int.TryParse(this.txtHeight.Text, out height) == true) 
				{
					options.Height = height;
				}
				else
				{
					this.txtHeight.Text = string.Empty;
				}
				return options;
			}
			set 
			{
				LiveSearchSearchOptions options;
				// Options from another provider, or null, fall back to a fresh default set, so
				// every filter resets instead of throwing.
				if (value != null && value is LiveSearchSearchOptions) 
				{
					options = (LiveSearchSearchOptions)value;
				}
				else
				{
					options = new LiveSearchSearchOptions();
				}

				// Set browser size to display
				this.Size = options.Size;
				this.Face = options.Face;
				this.Color = options.Color;
				this.ContentStyle = options.Style;
				this.SafeSearch = options.SafeSearch;
				this.AspectRatio = options.AspectRation;
				// Zero or negative sizes show as an empty box, so a width of 0 read back stays
				// unset.
				this.txtWidth.Text = (options.Width > 0) ? options.Width.ToString() : null;
				this.txtHeight.Text = (options.Height > 0) ? options.Height.ToString() : null;
			}
		}


		/// <summary>
		/// Gets or sets the face filter.
		/// </summary>
		/// <value>The face filter.</value>
		private LiveSearchFace Face
		{
			get
			{
				if (bool.Equals(this.rdbAnyFace.IsChecked, true)) 
				{
					return LiveSearchFace.Any;
				}
				else if (bool.Equals(this.rdbFace.IsChecked, true)) 
				{
					return LiveSearchFace.Face;
				}
				else if (this.rdbPortrait.IsChecked.Value)
				{
					return LiveSearchFace.Portrait;
				}
				// Reached only when no button in the group is checked.
				return LiveSearchFace.Any;
			}
			set 
			{
				// Unselect all
				this.rdbAnyFace.IsChecked = false;
				this.rdbFace.IsChecked = false;
				this.rdbPortrait.IsChecked = false;

				switch (value) 
				{
					case LiveSearchFace.Any:
						this.rdbAnyFace.IsChecked = true;
						break;
					case LiveSearchFace.Face:
						this.rdbFace.IsChecked = true;
						break;
					case LiveSearchFace.Portrait:
						this.rdbPortrait.IsChecked = true;
						break;
				}
			}
		}

		/// <summary>
		/// Gets or sets the aspect ratio.
		/// </summary>
		/// <value>The aspect ratio.</value>
		private LiveSearchAspectRatio AspectRatio
		{
			get
			{
				if (bool.Equals(this.rdbAnyRatio.IsChecked, true)) 
				{
					return LiveSearchAspectRatio.Any;
				}
				else if (bool.Equals(this.rdbSquare.IsChecked, true)) 
				{
					return LiveSearchAspectRatio.Square;
				}
				else if (bool.Equals(this.rdbVertical.IsChecked, true)) 
				{
					return LiveSearchAspectRatio.Tall;
				}
				else if (bool.Equals(this.rdbHorizontal.IsChecked, true)) 
				{
					return LiveSearchAspectRatio.Wide;
				}
				return LiveSearchAspectRatio.Any;
			}
			set 
			{
				// Unselect all
				this.rdbAnyRatio.IsChecked = false;
				this.rdbSquare.IsChecked = false;
				this.rdbVertical.IsChecked = false;
				this.rdbHorizontal.IsChecked = false;

				switch (value) 
				{
					case LiveSearchAspectRatio.Any:
						this.rdbAnyRatio.IsChecked = true;
						break;
					case LiveSearchAspectRatio.Square:
						this.rdbSquare.IsChecked = true;
						break;
					case LiveSearchAspectRatio.Tall:
						this.rdbVertical.IsChecked = true;
						break;		
					case LiveSearchAspectRatio.Wide:
						this.rdbHorizontal.IsChecked = true;
						break;
				}
			}
		}

		/// <summary>
		/// Gets or sets the content style.
		/// </summary>
		/// <value>The content style.</value>
		private LiveSearchStyle ContentStyle
		{
			get
			{
				if (bool.Equals(this.rdbAnyContent.IsChecked, true)) 
				{
					return LiveSearchStyle.Any;
				}
				else if (bool.Equals(this.rdbPhotos.IsChecked, true)) 
				{
					return LiveSearchStyle.Photo;
				}
				else if (this.rdbGraphics.IsChecked.Value)
				{
					return LiveSearchStyle.Graphics;
				}
				return LiveSearchStyle.Any;
			}
			set 
			{
				// Unselect all
				this.rdbAnyContent.IsChecked = false;
				this.rdbPhotos.IsChecked = false;
				this.rdbGraphics.IsChecked = false;

				switch (value) 
				{
					case LiveSearchStyle.Any:
						this.rdbAnyContent.IsChecked = true;
						break;
					case LiveSearchStyle.Photo:
						this.rdbPhotos.IsChecked = true;
						break;
					case LiveSearchStyle.Graphics:
						this.rdbGraphics.IsChecked = true;
						break;
				}
			}
		}


		/// <summary>
		/// Gets or sets the image size.
		/// </summary>
		/// <value>The image size.</value>
		private LiveSearchSize Size
		{
			get
			{
				if (bool.Equals(this.rdbAnySize.IsChecked, true)) 
				{
					return LiveSearchSize.Any;
				}
				else if (bool.Equals(this.rdbSmall.IsChecked, true)) 
				{
					return LiveSearchSize.Small;
				}
				else if (bool.Equals(this.rdbMedium.IsChecked, true)) 
				{
					return LiveSearchSize.Medium;
				}
				else if (bool.Equals(this.rdbLarge.IsChecked, true)) 
				{
					return LiveSearchSize.Large;
				}
				else if (bool.Equals(this.rdbWallpaper.IsChecked, true)) 
				{
					return LiveSearchSize.Wallpaper;
				}
				else if (this.rdbExactSize.IsChecked.Value)
				{
					return LiveSearchSize.ExactSize;
				}
				return LiveSearchSize.Any;
			}
			set 
			{
				// Unselect all
				this.rdbAnySize.IsChecked = false;
				this.rdbSmall.IsChecked = false;
				this.rdbMedium.IsChecked = false;
				this.rdbLarge.IsChecked = false;
				this.rdbWallpaper.IsChecked = false;
				this.rdbExactSize.IsChecked = false;

				switch (value) 
				{
					case LiveSearchSize.Any:
						this.rdbAnySize.IsChecked = true;
						break;
					case LiveSearchSize.Small:
						this.rdbSmall.IsChecked = true;
						break;
					case LiveSearchSize.Medium:
						this.rdbMedium.IsChecked = true;
						break;		
					case LiveSearchSize.Large:
						this.rdbLarge.IsChecked = true;
						break;		
					case LiveSearchSize.Wallpaper:
						this.rdbWallpaper.IsChecked = true;
						break;		
					case LiveSearchSize.ExactSize:
						this.rdbExactSize.IsChecked = true;
						break;
				}
			}
		}

		/// <summary>
		/// Gets or sets the color.
		/// </summary>
		/// <value>The color.</value>
		private LiveSearchColor Color
		{
			get
			{
				if (bool.Equals(this.rdbAnyColor.IsChecked, true)) 
				{
					return LiveSearchColor.Any;
				}
				else if (bool.Equals(this.rdbBlackAndWhite.IsChecked, true)) 
				{
					return LiveSearchColor.Monochrome;
				}
				else if (this.rdbFullColor.IsChecked.Value)
				{
					return LiveSearchColor.Color;
				}

				return LiveSearchColor.Any;
			}
			set 
			{
				// Unselect all
				this.rdbAnyColor.IsChecked = false;
				this.rdbBlackAndWhite.IsChecked = false;
				this.rdbFullColor.IsChecked = false;

				switch (value) 
				{
					case LiveSearchColor.Any:
						this.rdbAnyColor.IsChecked = true;
						break;
					case LiveSearchColor.Monochrome:
						this.rdbBlackAndWhite.IsChecked = true;
						break;
					case LiveSearchColor.Color:
						this.rdbFullColor.IsChecked = true;
						break;		
				}
			}
		}

		/// <summary>
		/// Gets or sets the safe search.
		/// </summary>
		/// <value>The safe search.</value>
		private LiveSearchSafeSearch SafeSearch
		{
			get
			{
				if (bool.Equals(this.rdbNoFiltering.IsChecked, true)) 
				{
					return LiveSearchSafeSearch.Off;
				}
				else if (bool.Equals(this.rdbModerateFiltering.IsChecked, true)) 
				{
					return LiveSearchSafeSearch.Moderate;
				}
				else if (this.rdbStrictFiltering.IsChecked.Value)
				{
					return LiveSearchSafeSearch.Strict;
				}

				// With no filtering button checked this falls back to Moderate, matching the
				// button checked by default in the layout, not Off.
				return LiveSearchSafeSearch.Moderate;
			}
			set 
			{
				// Unselect all
				this.rdbNoFiltering.IsChecked = false;
				this.rdbModerateFiltering.IsChecked = false;
				this.rdbStrictFiltering.IsChecked = false;

				switch (value) 
				{
					case LiveSearchSafeSearch.Off:
						this.rdbNoFiltering.IsChecked = true;
						break;
					case LiveSearchSafeSearch.Moderate:
						this.rdbModerateFiltering.IsChecked = true;
						break;
					case LiveSearchSafeSearch.Strict:
						this.rdbStrictFiltering.IsChecked = true;
						break;		
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveSearchSearchOptionsControl"/> class.
		/// </summary>
		public LiveSearchSearchOptionsControl()
		{
			this.InitializeComponent();
		}

		#region Methods

		/// <summary>
		/// Handles the Click event of the rdbWallpaper control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void rdbWallpaper_Click(object sender, RoutedEventArgs e)
		{
			// If the primary screen is null, there's no monitors. I don't think this might ever happen
			// but we check it to avoid a NullReferenceException
			if (Screen.PrimaryScreen == null)
			{
				return;
			}

			// Set width and height to primary monitor
			Rectangle resolution = Screen.PrimaryScreen.Bounds;
			this.txtWidth.Text = resolution.Width.ToString();
			this.txtHeight.Text = resolution.Height.ToString();
		}

		/// <summary>
		/// Handles the Click event of the size radio buttons.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void Size_Click(object sender, RoutedEventArgs e)
		{
			// Picking a named size clears any exact dimensions so they are not sent together with
			// it.
			this.txtWidth.Text = null;
			this.txtHeight.Text = null;
		}

		/// <summary>
		/// Handles the GotFocus event of the ExactSizeText control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void ExactSizeText_GotFocus(object sender, RoutedEventArgs e)
		{
			// Focusing either size box switches the group to Exact size, so typed dimensions
			// always go with that choice.
			this.Size = LiveSearchSize.ExactSize;
		}

		#endregion
	}
}
