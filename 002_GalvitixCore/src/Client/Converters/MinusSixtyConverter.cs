/*
 * Converts a bound double to that value minus 60, so 200 becomes 140; converting back throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Galvitix.Core.Client.Converters
{
    class MinusSixtyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast needs a boxed double; null or any other type throws.
            return ((double)value) - 60;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }
    }
}
