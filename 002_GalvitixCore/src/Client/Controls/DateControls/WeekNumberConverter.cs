/*
 * A one-way multi-value converter that asks CalendarDataGenerator for a week number from the first
 * day of the week, the displayed month, the culture's week rule and an offset taken from the
 * string parameter. It returns -1 when the values have the wrong types.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Galvitix.Core.Client.Controls.DateControls
{
    internal sealed class WeekNumberConverter : IMultiValueConverter
    {
        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
        {
            if( values == null )
            {
                throw new ArgumentNullException( "values" );
            }

            // Exactly two values are required, in this order: the first day of the week, then the
            // display date.
            if( values.Length != 2 )
            {
                throw new ArgumentException( "Wrong argument number." );
            }

            if( values[ 0 ] is DayOfWeek && values[ 1 ] is DateTime )
            {
                var firstDayOfWeek = ( DayOfWeek )values[ 0 ];
                var displayDate = ( DateTime )values[ 1 ];
                var firstDayOfWeekOffset = int.Parse( (string)parameter, CultureInfo.InvariantCulture );

                DateTime startMonthDay = new DateTime( displayDate.Year, displayDate.Month, 1 );
                // The month runs from midnight on day 1 to one second before the next month
                // starts, so a 30-day month ends on the 30th at 23:59:59.
                DateTime endMonthDay = startMonthDay.AddMonths( 1 ).AddSeconds( -1 );

                int weekNumber = CalendarDataGenerator.GetWeekNumber( displayDate.Year, displayDate.Month, firstDayOfWeek,
                    culture.DateTimeFormat.CalendarWeekRule, firstDayOfWeekOffset, startMonthDay, endMonthDay );

                if( weekNumber != -1 )
                {
                    return weekNumber;
                }
            }
            return -1;
        }


        public object[] ConvertBack( object value, Type[] targetType, object parameter, CultureInfo culture )
        {
            return null;
        }
    }
}
