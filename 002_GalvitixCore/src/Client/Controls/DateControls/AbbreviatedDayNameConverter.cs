/*
 * A one-way WPF value converter that turns a DayOfWeek into the culture's abbreviated day name,
 * using the current culture when none is given, and returns an empty string for any other input.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Galvitix.Core.Client.Controls.DateControls
{
    internal sealed class AbbreviatedDayNameConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if( value is DayOfWeek )
            {
                if( culture == null )
                {
                    culture = CultureInfo.CurrentCulture;
                }

                if( culture.DateTimeFormat != null )
                {
                    // DayOfWeek runs from Sunday = 0 to Saturday = 6, so its integer value indexes
                    // AbbreviatedDayNames directly.
                    return culture.DateTimeFormat.AbbreviatedDayNames[ ( int )value ];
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
