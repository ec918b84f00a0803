/*
 * Turns a bool binding into an image path: true gives the in-lightbox image, false the other one;
 * binding back always throws.
 */
using System;
using System.Windows.Data;

namespace Galvitix.Core.Client.Converters {
	internal class ThumbnailLightboxButtonImageConverter : IValueConverter {
		#region IValueConverter Members
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			// A null value throws NullReferenceException; a non-bool throws InvalidCastException.
			if (!(bool)value) {
				return "..\\Resources\\Images\\PreviewControl\\NotInLightbox.png";
			} else {

				return "..\\Resources\\Images\\PreviewControl\\InLightbox.png";
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			throw new NotSupportedException("Cannot convert back");
		}
		#endregion
	}
}
