/*
 * One-way binding converter from bool to opacity: true gives 0.6 and false gives 0.0, which is
 * fully transparent. A null or non-bool value throws, and ConvertBack always throws.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Galvitix.Core.Client.Converters
{
    internal class ThumbnailButtonOpacityConverter : IValueConverter
    {
        #region Functions

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((bool)value) ? 0.6 : 0.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }

        #endregion
    }
}
