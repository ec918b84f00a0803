/*
 * Routed event data that carries the text of a rejected entry and hands it to handlers of the
 * InvalidEntryEventHandler delegate type.
 */
using System;
using System.Windows;

namespace Galvitix.Core.Client.Controls.DateControls
{
    internal class InvalidEntryEventArgs : RoutedEventArgs
    {
        private readonly string _entry;

        public InvalidEntryEventArgs(RoutedEvent id, string entry)
        {
            if (id == null)
                throw new ArgumentNullException("id");

            RoutedEvent = id;
            _entry = entry;
        }

        public string Entry
        {
            get { return _entry; }
        }

        /// <summary>
        /// The cast means every handler attached to this event must be an InvalidEntryEventHandler,
        /// or the call throws.
        /// </summary>
        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            var handler = (InvalidEntryEventHandler)genericHandler;
            handler(genericTarget, this);
        }
    }
}
