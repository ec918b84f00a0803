/*
 * A one-way converter that shifts a DayOfWeek forward by an integer offset passed as the string
 * converter parameter, wrapping around the week.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Galvitix.Core.Client.Controls.DateControls
{
    internal sealed class DayHeaderConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if( value is DayOfWeek )
            {
                var firstDayOfWeekOffset = int.Parse( (string)parameter, CultureInfo.InvariantCulture );

                // Example: Saturday (6) with parameter "2" gives (6 + 2) % 7 = 1, which is Monday.
                return ( DayOfWeek )( ( ( int )value + firstDayOfWeekOffset ) % 7 );
            }
            return null;
        }


        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return null;
        }
    }
}
