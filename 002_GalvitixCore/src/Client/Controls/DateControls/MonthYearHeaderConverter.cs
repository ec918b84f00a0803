/*
 * A one-way converter that formats a DateTime as a month-and-year header with the culture's
 * YearMonthPattern, using the current culture when none is given, and returns an empty string for
 * anything else.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Galvitix.Core.Client.Controls.DateControls
{
    internal sealed class MonthYearHeaderConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if( value is DateTime )
            {
                if( culture == null )
                {
                    culture = CultureInfo.CurrentCulture;
                }

                if( culture.DateTimeFormat != null )
                {
                    // With en-US, whose pattern is "MMMM yyyy", any date in March shows as "March"
                    // followed by the year, and the day and time are dropped.
                    return ( ( DateTime )value ).ToString( culture.DateTimeFormat.YearMonthPattern, culture.DateTimeFormat );
                }
            }
            return string.Empty;
        }


        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return null;
        }
    }
}
