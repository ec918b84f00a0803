using System;
using System.Collections.ObjectModel;
using Galvitix.Core.Logging;

namespace Galvitix.Core.Collections
{
    class ThreadSafeCollection<T> : ObservableCollection<T> where T : IThreadSafeObject<T>
    {
        private readonly System.Windows.Threading.Dispatcher m_dispatcher;
        
        // Everything that changes the collection should lock this object
        private readonly object m_lockCollectionChanging = new object();

        public ThreadSafeCollection(System.Windows.Threading.Dispatcher dispatcher)
        {
            m_dispatcher = dispatcher;
            IsCollectionDisplayed = true;
        }

        /// <summary>
        /// The lock makes the event subscription and the insertion happen together. This keeps them
        /// from racing with Dispose or RemoveItem on another thread.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            // Adding items can occur on different threads (subscribing to the objects events cannot be done on
            // different threads).
            lock (m_lockCollectionChanging)
            {
                // Subscribe to changes of the object
                item.ObjectChanged += Item_ObjectChanged;

                base.InsertItem(index, item);
            }
        }

        protected override void RemoveItem(int index)
        {
            // Removing items can occur on different threads (subscribing to the objects events cannot be done on
            // different threads).
            lock (m_lockCollectionChanging)
            {
                // Unsubscribe from changes of the object
                this[index].ObjectChanged -= Item_ObjectChanged;

                base.RemoveItem(index);
            }

        }

        protected override void ClearItems()
        {
            lock (m_lockCollectionChanging)
            {
                // Unsubscribe from changes of all objects
                foreach (var item in Items)
                {
                    item.ObjectChanged -= Item_ObjectChanged;
                }

                base.ClearItems();
            }
        }

        protected override void SetItem(int index, T item)
        {
            lock (m_lockCollectionChanging)
            {
                // Move the subscription from the replaced object to the new one
                this[index].ObjectChanged -= Item_ObjectChanged;
                item.ObjectChanged += Item_ObjectChanged;

                base.SetItem(index, item);
            }
        }

        // Since subscribing cannot be done on different threads, expose the lock object to use outside the
        // collection
        public object SyncRoot
        {
            get { return m_lockCollectionChanging; }
        }

        public bool IsCollectionDisplayed { get; set; }

        /// <summary>
        /// This clears Items directly and bypasses RemoveItem, so no CollectionChanged event is
        /// raised. Handlers are removed here instead.
        /// </summary>
        public void Dispose()
        {
            IsCollectionDisplayed = false;

            // All must be locked to change the collection itself
            lock (m_lockCollectionChanging)
            {
                // Unsubscribe to changing from the objects
                foreach (var item in Items)
                {
                    item.ObjectChanged -= Item_ObjectChanged;
                }
                Items.Clear();
            }
        }

        /// <summary>
        /// This can be raised on any thread. Invoke blocks the caller until the UI thread has run
        /// the handler, so a caller that already holds a lock the UI thread is waiting for will
        /// deadlock.
        /// </summary>
        private void Item_ObjectChanged(T item)
        {
            // Don't update items in the UI tread if the collection is not displayed
            if (!IsCollectionDisplayed || m_dispatcher == null)
                return;

            // Update items whose state was changed
            m_dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<T>(HandleObjectChanged), item);
        }

        private void HandleObjectChanged(T item)
        {
            // This is checked again because Dispose may have run while the call was queued on the
            // dispatcher.
            if (!IsCollectionDisplayed) return;

            try
            {
                // Exceptions are logged and swallowed so that one bad item cannot break the
                // dispatcher loop.
                item.UpdateObjectChanged();
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error("Item_ObjectChanged: Failed updating object", ex);
                }
            }
        }
    }
}
