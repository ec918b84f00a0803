using System;
using System.Globalization;
using System.Windows.Data;

namespace Galvitix.Core.Client.Controls.DateControls
{
    internal sealed class DateTimeValueConverter : IValueConverter
    {
        #region Public methods

        // Convert the datetime to a string based on the culture's 
        // datetime format.
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (culture == null)
            {
                // A null culture is rejected; if it were allowed through, the culture's formatting
                // would not be used.
                throw new ArgumentNullException("culture");
            }

            DateTimeFormatInfo formatInfo = culture.DateTimeFormat;

            if (formatInfo == null)
            {
                throw new ArgumentNullException("culture.DateTimeFormat");
            }

            // Use the culture's ShortDatePattern.
            return (value == null || !(value is DateTime))
                ? String.Empty
                : ((DateTime)value).ToString(formatInfo.ShortDatePattern, formatInfo);
        }

        // Parse the text as a DateTime instance using the given culture's
        // DateTimeFormatInfo.
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (culture == null)
            {
                throw new ArgumentNullException("culture");
            }

            // A null value or one that is not a string gives null; text the parser cannot read
            // makes DateTime.Parse throw FormatException.
            return (value == null || !(value is string))
                ? null
                : DateTime.Parse((string)value, culture.DateTimeFormat);
        }

        #endregion
    }
}
