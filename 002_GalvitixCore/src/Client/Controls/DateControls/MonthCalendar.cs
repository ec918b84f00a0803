using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Galvitix.Core.Client.Controls.DateControls
{
    /// <summary>
    /// A month calendar that raises DateSelectionChanged, with the dates that left and joined
    /// the selection, whenever its selection changes.
    /// </summary>
    internal class MonthCalendar : Calendar
    {
        public static readonly RoutedEvent DateSelectionChangedEvent = EventManager.RegisterRoutedEvent(
            "DateSelectionChanged", RoutingStrategy.Bubble, typeof(DateSelectionChangedEventHandler), typeof(MonthCalendar));

        public event DateSelectionChangedEventHandler DateSelectionChanged
        {
            add { AddHandler(DateSelectionChangedEvent, value); }
            remove { RemoveHandler(DateSelectionChangedEvent, value); }
        }

        protected override void OnSelectedDatesChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectedDatesChanged(e);
            RaiseEvent(new DateSelectionChangedEventArgs(e.RemovedItems.Cast<DateTime>().ToList(), e.AddedItems.Cast<DateTime>().ToList()));
        }
    }

    /// <summary>
    /// The container of a day in a <see cref="MonthCalendarContainer"/>.
    /// </summary>
    internal class MonthCalendarItem : ListBoxItem
    {
    }
}
