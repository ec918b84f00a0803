using System;
using System.Globalization;

namespace Galvitix.Core.Client.Controls.DateControls
{
    /// <summary>
    /// Computes what a month view shows.
    /// </summary>
    internal static class CalendarDataGenerator
    {
        /// <summary>
        /// The week number of a row of a month view, whose rows are weeks starting on
        /// firstDayOfWeek and the first of which holds the 1st of the month.
        /// </summary>
        /// <param name="row">The row, counted from 0</param>
        /// <returns>The week of the year of the row's first day in the month, or -1 when the row
        /// has no day of the month</returns>
        public static int GetWeekNumber(int year, int month, DayOfWeek firstDayOfWeek, CalendarWeekRule rule, int row, DateTime monthStart, DateTime monthEnd)
        {
            int daysBeforeMonth = ((int)monthStart.DayOfWeek - (int)firstDayOfWeek + 7) % 7;
            DateTime rowStart = monthStart.AddDays(7 * row - daysBeforeMonth);
            DateTime firstDayInMonth = rowStart < monthStart ? monthStart : rowStart;

            if (firstDayInMonth > monthEnd || firstDayInMonth.Year != year || firstDayInMonth.Month != month)
            {
                return -1;
            }

            return CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(firstDayInMonth, rule, firstDayOfWeek);
        }
    }
}
