using System;
using System.Collections.Generic;
using System.Windows;

namespace Galvitix.Core.Client.Controls.DateControls
{
    /// <summary>
    /// Provides data for the DateSelectionChanged event.
    /// </summary>
    public class DateSelectionChangedEventArgs : RoutedEventArgs
    {
        #region Fields
        private List<DateTime> _addedDates;
        private List<DateTime> _removedDates;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the DateSelectionChangedEventArgs class.
        /// </summary>
        /// <param name="id">The routed event identifier for this instance of the RoutedEventArgs class.</param>
        /// <param name="removedDates">The list of dates that were previously selected but are no longer.</param>
        /// <param name="addedDates">The list of dates that are now selected but weren't previously.</param>
        public DateSelectionChangedEventArgs(RoutedEvent id, IList<DateTime> removedDates, IList<DateTime> addedDates)
        {
            if (removedDates == null)
                throw new ArgumentNullException("removedDates");

            if (addedDates == null)
                throw new ArgumentNullException("addedDates");

            this.RoutedEvent = id;
            // The lists are copied, so later changes to the caller's lists do not show up in the
            // event data.
            _removedDates = new List<DateTime>(removedDates);
            _addedDates = new List<DateTime>(addedDates);
        }

        internal DateSelectionChangedEventArgs(IList<DateTime> removedDates, IList<DateTime> addedDates)
            : this(MonthCalendar.DateSelectionChangedEvent, removedDates, addedDates)
        {
        }

        internal DateSelectionChangedEventArgs()
        {
            this.RoutedEvent = MonthCalendar.DateSelectionChangedEvent;
            // Starts empty, with room for one date each. The lists are exposed as mutable IList,
            // so handlers and the raising code can fill them.
            _removedDates = new List<DateTime>(1);
            _addedDates = new List<DateTime>(1);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the dates that were previously selected but are no longer.
        /// </summary>
        /// <value>The dates that were previously selected but are no longer.</value>
        public IList<DateTime> RemovedDates
        {
            get { return _removedDates; }
        }


        /// <summary>
        /// Gets the dates that are now and weren't previously selected.
        /// </summary>
        /// <value>The dates that are now and weren't previously selected.</value>
        public IList<DateTime> AddedDates
        {
            get { return _addedDates; }
        }
        #endregion
        #region Overrides
        /// <summary>
        /// When overridden in a derived class, invokes event-type-specific handling for an instance of the RoutedEventArgs class.
        /// </summary>
        /// <param name="genericHandler">The handler to invoke.</param>
        /// <param name="genericTarget">The event handler to invoke.</param>
        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            // The cast throws if a handler of a different delegate type was registered for this
            // routed event.
            DateSelectionChangedEventHandler handler = (DateSelectionChangedEventHandler)genericHandler;
            handler(genericTarget, this);
        }
        #endregion
    }
}
