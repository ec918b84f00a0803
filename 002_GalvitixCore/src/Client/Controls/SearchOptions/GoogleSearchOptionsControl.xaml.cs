/*
 * WPF control that shows Google image search options as radio-button groups, site and size text
 * boxes, and a list of color swatches, and converts between those widgets and a
 * GoogleSearchOptions object. The SearchOptions getter builds a new options object from the
 * private enum properties, each of which reads whichever radio button in its group is checked. The
 * setter pushes stored options back into the widgets through the same properties. Click and focus
 * handlers keep the groups consistent with each other. Clicking a color switches coloration to
 * specific colors, focusing a size box selects exact size, wallpaper fills in the primary screen's
 * dimensions, and Size_Click clears both size boxes.
 */
namespace Galvitix.Core.Client.Controls.SearchOptions
{
	using Galvitix.Core.Providers;
	using Galvitix.Core.Providers.Google;
	using Galvitix.Core.Utils;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Forms;


	internal partial class GoogleSearchOptionsControl : ProviderSearchOptionsControl
	{
		public GoogleSearchOptionsControl()
		{
			InitializeComponent();

			// Each entry pairs a display brush with a GoogleImageColor kept in its Tag, which
			// SearchOptions casts back when reading and matches against when writing.
			List<ColorsListBoxColor> colors = new List<ColorsListBoxColor>()
			{
				new ColorsListBoxColor(System.Windows.Media.Brushes.Red, GoogleImageColor.Red),
				new ColorsListBoxColor(System.Windows.Media.Brushes.Gold, GoogleImageColor.Yellow),
				new ColorsListBoxColor(System.Windows.Media.Brushes.LawnGreen, GoogleImageColor.Green),
				new ColorsListBoxColor(System.Windows.Media.Brushes.DodgerBlue, GoogleImageColor.Blue),
				new ColorsListBoxColor(System.Windows.Media.Brushes.HotPink, GoogleImageColor.Pink),
				new ColorsListBoxColor(System.Windows.Media.Brushes.MediumVioletRed, GoogleImageColor.Purple),
				new ColorsListBoxColor(System.Windows.Media.Brushes.DarkOrange, GoogleImageColor.Orange),
				new ColorsListBoxColor(System.Windows.Media.Brushes.MediumTurquoise, GoogleImageColor.Teal),
				new ColorsListBoxColor(System.Windows.Media.Brushes.Sienna, GoogleImageColor.Brown),
				new ColorsListBoxColor(System.Windows.Media.Brushes.White, GoogleImageColor.White),
				new ColorsListBoxColor(System.Windows.Media.Brushes.DarkGray, GoogleImageColor.Gray),
				new ColorsListBoxColor(ColorUtil.GetBrushFromHex("#333333"), GoogleImageColor.Black),
			};
			// Runs after InitializeComponent because colorsListBox only exists once the XAML is
			// loaded. The SearchOptions setter looks up every stored color here with First, so any
			// GoogleImageColor that can appear in saved options needs an entry in this list.
			this.colorsListBox.Colors = colors;
		}


		/// <summary>
		/// Gets or sets a complete configuration describing
		/// the advanced search options preferences made by the user.
		/// </summary>
		public override ProviderSearchOptions SearchOptions
		{
			get
			{
				// A new object is built on every read, so callers get a snapshot that later edits
				// in the control do not change.
				GoogleSearchOptions searchOptions = new GoogleSearchOptions();
				searchOptions.ImageType = this.ImageType;
				searchOptions.ImageSize = this.ImageSize;
				searchOptions.ImageColor = this.ImageColor;
				searchOptions.FileType = this.FileType;
				searchOptions.SafeSearch = this.SafeSearch;
				searchOptions.Site = this.txtSite.Text;

				// Text that is not a whole number, such as "abc", "12.5" or an empty box, fails to
				// parse. The box is then cleared as a side effect of reading, and Width is left as
				// GoogleSearchOptions sets it. "-3" parses and is stored as it is.
				int width;
				if (int.TryParse(this.txtWidth.Text, out width))
				{
					searchOptions.Width = width;
				}
				else
				{
					this.txtWidth.Text = string.Empty;
				}

				int height;
				if (int.TryParse(this.txtHeight.Text, out height))
				{
					searchOptions.Height = height;
				}
				else
				{
					this.txtHeight.Text = string.Empty;
				}

				// Only ticked swatches are added, each converted back from its Tag.
				foreach (ColorsListBoxColor colorListBoxColor in this.colorsListBox.Colors.Where(c => c.IsChecked))
				{
					searchOptions.Colors.Add((GoogleImageColor)colorListBoxColor.Tag);
				}

				return searchOptions;
			}
			set
			{
				GoogleSearchOptions googleSearchOptions;
				// Null or options of another provider type fall back to a fresh
				// GoogleSearchOptions, so the form is reset to its defaults.
				if (value != null && value is GoogleSearchOptions)
				{
					googleSearchOptions = (GoogleSearchOptions)value;
				}
				else
				{
					googleSearchOptions = new GoogleSearchOptions();
				}

				this.ImageType = googleSearchOptions.ImageType;
				this.ImageSize = googleSearchOptions.ImageSize;
				this.ImageColor = googleSearchOptions.ImageColor;
				this.FileType = googleSearchOptions.FileType;
				this.SafeSearch = googleSearchOptions.SafeSearch;
				this.txtSite.Text = googleSearchOptions.Site;
				// A Width of 1024 shows "1024". A Width of 0 or less leaves the box empty, so the
				// getter's parse fails and Width is not set.
				this.txtWidth.Text = googleSearchOptions.Width > 0 ? googleSearchOptions.Width.ToString() : null;
				this.txtHeight.Text = googleSearchOptions.Height > 0 ? googleSearchOptions.Height.ToString() : null;

				// All swatches are unticked first, so colors from previously loaded options do not
				// remain checked.
				foreach (ColorsListBoxColor colorListBoxColor in this.colorsListBox.Colors)
				{
					colorListBoxColor.IsChecked = false;
				}

				foreach (GoogleImageColor color in googleSearchOptions.Colors)
				{
					// Copied into a local so the lambda captures this iteration's value.
					GoogleImageColor color1 = color;
					// First throws InvalidOperationException if no swatch has a matching Tag.
					ColorsListBoxColor colorListBoxColor = this.colorsListBox.Colors.First(c => c.Tag.Equals(color1));
					colorListBoxColor.IsChecked = true;
				}
			}
		}


		/// <summary>
		/// Gets or sets the image safe seach setting
		/// </summary>
		GoogleImagesSafeSearch SafeSearch
		{
			get
			{
				// IsChecked is a nullable bool, and .Value throws if it is null.
				if (this.rdbNoFiltering.IsChecked.Value)
				{
					return GoogleImagesSafeSearch.Off;
				}
				else if (this.rdbModerateFiltering.IsChecked.Value)
				{
					// Moderate filtering maps to Images and strict filtering maps to Active. If no
					// button is checked, the getter also returns Images.
					return GoogleImagesSafeSearch.Images;
				}
				else if (this.rdbStrictFiltering.IsChecked.Value)
				{
					return GoogleImagesSafeSearch.Active;
				}
				return GoogleImagesSafeSearch.Images;
			}
			set
			{
				// All buttons are cleared before one is checked. A value outside the switch leaves
				// the group empty, and the getter then reports Images.
				this.rdbNoFiltering.IsChecked = false;
				this.rdbModerateFiltering.IsChecked = false;
				this.rdbStrictFiltering.IsChecked = false;
				switch (value)
				{
					case GoogleImagesSafeSearch.Off:
						this.rdbNoFiltering.IsChecked = true;
						break;
					case GoogleImagesSafeSearch.Images:
						this.rdbModerateFiltering.IsChecked = true;
						break;
					case GoogleImagesSafeSearch.Active:
						this.rdbStrictFiltering.IsChecked = true;
						break;
				}
			}
		}


		/// <summary>
		/// Gets or sets the file type filter
		/// </summary>
		GoogleImageFileType FileType
		{
			get
			{
				// Checked in this order; with none checked the result falls back to Any.
				if (this.rdbAnyFileType.IsChecked.Value)
				{
					return GoogleImageFileType.Any;
				}
				else if (this.rdbJpg.IsChecked.Value)
				{
					return GoogleImageFileType.Jpg;
				}
				else if (this.rdbGif.IsChecked.Value)
				{
					return GoogleImageFileType.Gif;
				}
				else if (this.rdbPng.IsChecked.Value)
				{
					return GoogleImageFileType.Png;
				}
				else if (this.rdbBmp.IsChecked.Value)
				{
					return GoogleImageFileType.Bmp;
				}
				return GoogleImageFileType.Any;
			}
			set
			{
				// Same clear-then-check pattern as SafeSearch. An unlisted value leaves no button
				// checked, and the getter then reads Any.
				this.rdbAnyFileType.IsChecked = false;
				this.rdbJpg.IsChecked = false;
				this.rdbGif.IsChecked = false;
				this.rdbPng.IsChecked = false;
				this.rdbBmp.IsChecked = false;
				switch (value)
				{
					case GoogleImageFileType.Any:
						this.rdbAnyFileType.IsChecked = true;
						break;
					case GoogleImageFileType.Jpg:
						this.rdbJpg.IsChecked = true;
						break;
					case GoogleImageFileType.Gif:
						this.rdbGif.IsChecked = true;
						break;
					case GoogleImageFileType.Png:
						this.rdbPng.IsChecked = true;
						break;
					case GoogleImageFileType.Bmp:
						this.rdbBmp.IsChecked = true;
						break;
				}
			}
		}


		/// <summary>
		/// Gets or sets the image coloration
		/// </summary>
		GoogleImageColoration ImageColor
		{
			get
			{
				if (this.rdbAnyColor.IsChecked.Value)
				{
					return GoogleImageColoration.Any;
				}
				else if (this.rdbBlackAndWhite.IsChecked.Value)
				{
					return GoogleImageColoration.Mono;
				}
				else if (this.rdbGrayscale.IsChecked.Value)
				{
					return GoogleImageColoration.Gray;
				}
				else if (this.rdbFullColor.IsChecked.Value)
				{
					return GoogleImageColoration.Color;
				}
				else if (this.rdbColors.IsChecked.Value)
				{
					// rdbColors means the user picked individual swatches, which SearchOptions
					// collects separately into Colors.
					return GoogleImageColoration.SpecificColor;
				}
				return GoogleImageColoration.Any;
			}
			set
			{
				// Clearing every button first leaves exactly one checked for each listed value.
				this.rdbAnyColor.IsChecked = false;
				this.rdbBlackAndWhite.IsChecked = false;
				this.rdbGrayscale.IsChecked = false;
				this.rdbFullColor.IsChecked = false;
				this.rdbColors.IsChecked = false;
				switch (value)
				{
					case GoogleImageColoration.Any:
						this.rdbAnyColor.IsChecked = true;
						break;
					case GoogleImageColoration.Mono:
						this.rdbBlackAndWhite.IsChecked = true;
						break;
					case GoogleImageColoration.Gray:
						this.rdbGrayscale.IsChecked = true;
						break;
					case GoogleImageColoration.Color:
						this.rdbFullColor.IsChecked = true;
						break;
					case GoogleImageColoration.SpecificColor:
						this.rdbColors.IsChecked = true;
						break;
				}
			}
		}


		/// <summary>
		/// Gets or sets the image size
		/// </summary>
		GoogleImageSize ImageSize
		{
			get
			{
				if (this.rdbAnySize.IsChecked.Value)
				{
					return GoogleImageSize.Any;
				}
				else if (this.rdbSmall.IsChecked.Value)
				{
					return GoogleImageSize.Small;
				}
				else if (this.rdbMedium.IsChecked.Value)
				{
					return GoogleImageSize.Medium;
				}
				else if (this.rdbLarge.IsChecked.Value)
				{
					return GoogleImageSize.Large;
				}
				else if (this.rdbExtraLarge.IsChecked.Value)
				{
					return GoogleImageSize.ExtraLarge;
				}
				else if (this.rdbWallpaper.IsChecked.Value)
				{
					return GoogleImageSize.Wallpaper;
				}
				else if (this.rdbExactSize.IsChecked.Value)
				{
					// ExactSize is the state that the width and height boxes go with;
					// ExactSizeText_GotFocus selects it.
					return GoogleImageSize.ExactSize;
				}
				return GoogleImageSize.Any;
			}
			set
			{
				// Each of the seven buttons is cleared before the matching one is checked.
				this.rdbAnySize.IsChecked = false;
				this.rdbSmall.IsChecked = false;
				this.rdbMedium.IsChecked = false;
				this.rdbLarge.IsChecked = false;
				this.rdbExtraLarge.IsChecked = false;
				this.rdbWallpaper.IsChecked = false;
				this.rdbExactSize.IsChecked = false;
				switch (value)
				{
					case GoogleImageSize.Any:
						this.rdbAnySize.IsChecked = true;
						break;
					case GoogleImageSize.Small:
						this.rdbSmall.IsChecked = true;
						break;
					case GoogleImageSize.Medium:
						this.rdbMedium.IsChecked = true;
						break;
					case GoogleImageSize.Large:
						this.rdbLarge.IsChecked = true;
						break;
					case GoogleImageSize.ExtraLarge:
						this.rdbExtraLarge.IsChecked = true;
						break;
					case GoogleImageSize.Wallpaper:
						this.rdbWallpaper.IsChecked = true;
						break;
					case GoogleImageSize.ExactSize:
						this.rdbExactSize.IsChecked = true;
						break;
				}
			}
		}


		/// <summary>
		/// Gets or sets the image type
		/// </summary>
		GoogleImageType ImageType
		{
			get
			{
				if (this.rdbAnyContent.IsChecked.Value)
				{
					return GoogleImageType.Any;
				}
				else if (this.rdbNews.IsChecked.Value)
				{
					return GoogleImageType.News;
				}
				else if (this.rdbFaces.IsChecked.Value)
				{
					// rdbFaces maps to Face and rdbLineDrawings maps to Lineart. With nothing
					// checked the result is Any.
					return GoogleImageType.Face;
				}
				else if (this.rdbPhotos.IsChecked.Value)
				{
					return GoogleImageType.Photo;
				}
				else if (this.rdbClipart.IsChecked.Value)
				{
					return GoogleImageType.Clipart;
				}
				else if (this.rdbLineDrawings.IsChecked.Value)
				{
					return GoogleImageType.Lineart;
				}
				return GoogleImageType.Any;
			}
			set
			{
				// An unlisted value leaves no content button checked, and the getter then returns
				// Any.
				this.rdbAnyContent.IsChecked = false;
				this.rdbNews.IsChecked = false;
				this.rdbFaces.IsChecked = false;
				this.rdbPhotos.IsChecked = false;
				this.rdbClipart.IsChecked = false;
				this.rdbLineDrawings.IsChecked = false;
				switch (value)
				{
					case GoogleImageType.Any:
						this.rdbAnyContent.IsChecked = true;
						break;
					case GoogleImageType.News:
						this.rdbNews.IsChecked = true;
						break;
					case GoogleImageType.Face:
						this.rdbFaces.IsChecked = true;
						break;
					case GoogleImageType.Photo:
						this.rdbPhotos.IsChecked = true;
						break;
					case GoogleImageType.Clipart:
						this.rdbClipart.IsChecked = true;
						break;
					case GoogleImageType.Lineart:
						this.rdbLineDrawings.IsChecked = true;
						break;
				}
			}
		}


		/// <summary>
		/// When the user clicks a color, select the specific colors image coloration type.
		/// </summary>
		void colorsListBox_Click()
		{
			// Going through the ImageColor setter unchecks the other coloration buttons, so
			// picking a swatch moves the coloration group to specific colors.
			this.ImageColor = GoogleImageColoration.SpecificColor;
		}


		/// <summary>
		/// Handles the user clicking the Wallpaper radio button.
		/// </summary>
		/// <param name="sender">Not used</param>
		/// <param name="e">Not used</param>
		private void rdbWallpaper_Click(object sender, RoutedEventArgs e)
		{
			// Screen comes from Windows Forms. Without a primary screen, the size boxes are left
			// untouched.
			if (Screen.PrimaryScreen == null)
			{
				return;
			}

			// Bounds gives the full screen rectangle. A 1920 by 1080 display fills the boxes with
			// "1920" and "1080", which SearchOptions later parses into Width and Height.
			Rectangle primaryMonitorSize = Screen.PrimaryScreen.Bounds;
			this.txtWidth.Text = primaryMonitorSize.Width.ToString();
			this.txtHeight.Text = primaryMonitorSize.Height.ToString();
		}


		/// <summary>
		/// When the user clicks a size, clear any exact size values.
		/// </summary>
		/// <param name="sender">Not used</param>
		/// <param name="e">Not used</param>
		private void Size_Click(object sender, RoutedEventArgs e)
		{
			// Empty boxes fail TryParse in SearchOptions, so no Width or Height is stored.
			this.txtWidth.Text = null;
			this.txtHeight.Text = null;
		}


		/// <summary>
		/// When the user focuses on the exact size text box, select the 
		/// exact size radio button.
		/// </summary>
		private void ExactSizeText_GotFocus(object sender, RoutedEventArgs e)
		{
			// Typing a size implies exact size. The setter unchecks the other size buttons so only
			// ExactSize stays selected.
			this.ImageSize = GoogleImageSize.ExactSize;
		}
	}
}
