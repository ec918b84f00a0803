/*
 * One-way binding converter that turns a boolean favorite flag into the relative path of the
 * in-favorites or not-in-favorites button image.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Galvitix.Core.Client.Converters
{
    class ThumbnailFavoriteButtonImageConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed straight to bool, so a null value throws NullReferenceException
            // and a non-bool value throws InvalidCastException.
            if ((bool)value == false)
            {
                return "..\\Resources\\Images\\PreviewControl\\NotInFavorites.png";
            }
            else
            {
                return "..\\Resources\\Images\\PreviewControl\\InFavorites.png";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings can use this converter.
            throw new NotSupportedException("Cannot convert back");
        }

        #endregion
    }
}
