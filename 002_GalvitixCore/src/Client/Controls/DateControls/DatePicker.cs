/*
 * Shows a WPF DatePicker as its content and keeps that picker's SelectedDate and the Value
 * dependency property equal in both directions. A pick in the calendar sets Value. The property
 * callback then writes the date back into the inner picker and raises the bubbling ValueChanged
 * event with the old and new dates, so listeners hear of every change, whether code or the user
 * made it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Galvitix.Core.Client.Controls.DateControls
{
    /// <summary>
    /// A date box with a drop-down calendar, over WPF's own DatePicker. Value is the date
    /// chosen, null for none; ValueChanged is raised when it changes.
    /// </summary>
    internal class DatePicker : ContentControl
    {
        /// <summary>
        /// Defaults to null. Every change runs ValueChangedCallback, which updates the inner picker
        /// and raises ValueChanged.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(DateTime?), typeof(DatePicker), new FrameworkPropertyMetadata(null, ValueChangedCallback));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<DateTime?>), typeof(DatePicker));

        private readonly System.Windows.Controls.DatePicker m_datePicker;

        public DatePicker()
        {
            m_datePicker = new System.Windows.Controls.DatePicker();
            m_datePicker.SelectedDateChanged += DatePicker_SelectedDateChanged;
            Content = m_datePicker;
        }

        public event RoutedPropertyChangedEventHandler<DateTime?> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public bool IsDropDownOpen
        {
            // Write-only: it opens or closes the inner picker's calendar and offers no way to read
            // the state back.
            set { m_datePicker.IsDropDownOpen = value; }
        }

        private void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            Value = m_datePicker.SelectedDate;
        }

        private static void ValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var datePicker = (DatePicker)d;
            // When the change came from the inner picker, this writes back the date it already
            // holds, so no second change follows.
            datePicker.m_datePicker.SelectedDate = (DateTime?)e.NewValue;
            datePicker.RaiseEvent(new RoutedPropertyChangedEventArgs<DateTime?>((DateTime?)e.OldValue, (DateTime?)e.NewValue, ValueChangedEvent));
        }
    }
}
