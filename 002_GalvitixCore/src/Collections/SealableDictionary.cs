using System;
using System.Collections.Generic;

namespace Galvitix.Core.Collections
{
    /// <summary>
    /// Represents a dictionary that can "seal" its contents so it will hold reference types that
    /// do not change or cannot get "dirty". This prohibits adding, removing, or clearing the collection.
    /// </summary>
    internal class SealableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        #region Properties

        /// <summary>
        /// Gets a boolean value indicating whether this object is sealed or not.
        /// Once an instance of this class is sealed, its sealed state cannot be undone.
        /// </summary>
        public bool IsSealed
        {
            // The setter is protected, so once sealed it can only be unsealed from a subclass.
            get;
            protected set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Seals this instance so no other items can be added, removed, or cleared.
        /// </summary>
        public void Seal()
        {
            IsSealed = true;
        }

        /// <summary>
        /// Adds an item to this instance.
        /// </summary>
        /// <exception cref="InvalidOperationException">If this object is sealed.</exception>
        /// <exception cref="ArgumentException">An element with the same key already exists in this Dictionary.</exception>
        /// <exception cref="ArgumentNullException">key is null.</exception>
        public new void Add(TKey key, TValue value)
        {
            // Only Add, Clear and Remove are hidden with new. Calls through the indexer, or
            // through a base Dictionary or IDictionary reference, bypass the seal.
            if (IsSealed)
                throw new InvalidOperationException("Cannot add items to a sealed Dictionary.");

            base.Add(key, value);
        }

        /// <summary>
        /// Removes all keys and values from the this instance.
        /// </summary>
        /// <exception cref="InvalidOperationException">If this object is sealed.</exception>
        public new void Clear()
        {
            if (IsSealed)
                throw new InvalidOperationException("Cannot clear a sealed Dictionary.");

            base.Clear();
        }

        /// <summary>
        /// Removes the value with the specified key from this instance.
        /// </summary>
        /// <param name="key">The key of the element to remove.</param>
        /// <exception cref="InvalidOperationException">If this object is sealed.</exception>
        /// <exception cref="ArgumentNullException">key is null.</exception>
        public new void Remove(TKey key)
        {
            if (IsSealed)
                throw new InvalidOperationException("Cannot remove a key from a sealed Dictionary.");

            // The boolean result of the base Remove is discarded, so a missing key is silently
            // ignored.
            base.Remove(key);
        }

        #endregion
    }
}
