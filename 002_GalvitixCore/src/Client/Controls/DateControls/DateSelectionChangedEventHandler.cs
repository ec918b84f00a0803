namespace Galvitix.Core.Client.Controls.DateControls
{
    /// <summary>
    /// Handles <see cref="MonthCalendar.DateSelectionChangedEvent"/>.
    /// </summary>
    public delegate void DateSelectionChangedEventHandler(object sender, DateSelectionChangedEventArgs e);

    /// <summary>
    /// Handles an entry a date control could not read.
    /// </summary>
    internal delegate void InvalidEntryEventHandler(object sender, InvalidEntryEventArgs e);
}
