/*
 * One-way binding converter that subtracts 10 from a double, so 250.0 becomes 240.0. A value that
 * is not a boxed double throws InvalidCastException, and ConvertBack always throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Galvitix.Core.Client.Converters
{
    internal class MinusTenConverter : IValueConverter
    {
        #region Functions

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (double)value - 10;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }

        #endregion
    }
}
