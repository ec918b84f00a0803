/*
 * A ListBox that wraps each item in a new MonthCalendarItem container, unless the item already is
 * a MonthCalendarItem and can serve as its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Galvitix.Core.Client.Controls.DateControls
{
    /// <summary>
    /// Base class for all month calendars.
    /// </summary>
    internal class MonthCalendarContainer : ListBox
    {
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return (item is MonthCalendarItem);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new MonthCalendarItem();
        }
    }
}
