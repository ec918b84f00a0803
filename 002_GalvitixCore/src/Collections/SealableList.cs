using System;
using System.Collections.Generic;

namespace Galvitix.Core.Collections
{
    /// <summary>
    /// Like a System.Collections.Generic.List&lt;T&gt; except that once it
    /// is sealed then its contents cannot be changed.
    /// </summary>
    /// <typeparam name="T">Type of item in list.</typeparam>
    internal class SealableList<T> : List<T>
    {
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public SealableList()
        { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="collection">An instance of IEnumerable for initializing the
        /// collection.</param>
        public SealableList(IEnumerable<T> collection) : base(collection)
        { }
        #endregion
        #region Public properties
        /// <summary>
        /// Gets whether the collection is sealed.
        /// </summary>
        public bool IsSealed
        {
            get;
            protected set;
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Once sealed, it cannot be unsealed.
        /// </summary>
        public void Seal()
        {
            // There is no way back; after this every guarded mutator throws
            // InvalidOperationException.
            IsSealed = true;
        } 
        #endregion
        #region Overriden collection methods
        /// <summary>
        /// The method to unconditionally add a new item.
        /// </summary>
        /// <param name="item"></param>
        public new void Add( T item )
        {
            if( IsSealed )
            {
                throw new InvalidOperationException( "Cannot add item to a sealed List." );
            }

            base.Add( item );
        }

        /// <summary>
        /// Adds a range of values
        /// </summary>
        /// <param name="collection">The collection to be added</param>
        public new void AddRange( IEnumerable<T> collection )
        {
            if( IsSealed )
            {
                throw new InvalidOperationException( "Cannot add items to a sealed List." );
            }

            base.AddRange( collection );
        }

        /// <summary>
        /// Clears the collection
        /// </summary>
        public new void Clear()
        {
            if( IsSealed )
            {
                throw new InvalidOperationException( "Cannot clear a sealed List." );
            }

            base.Clear();
        }

        /// <summary>
        /// Inserts an item at a given index
        /// </summary>
        /// <param name="index">The index for insertion</param>
        /// <param name="item">Th item to be inserted</param>
        public new void Insert( int index, T item )
        {
            if( IsSealed )
            {
                throw new InvalidOperationException( "Cannot insert an item to a sealed List." );
            }

            base.Insert( index, item );
        }

        /// <summary>
        /// Inserts a range of items at a given index
        /// </summary>
        /// <param name="index">The index for insertion</param>
        /// <param name="collection">The range of items to be inserted</param>
        public new void InsertRange( int index, IEnumerable<T> collection )
        {
            if( IsSealed )
            {
                throw new InvalidOperationException( "Cannot insert items to a sealed List." );
            }

            base.InsertRange( index, collection );
        }

        /// <summary>
        /// Removes an item
        /// </summary>
        /// <param name="item">The item to be removed</param>
        public new void Remove( T item )
        {
            if( IsSealed )
            {
                throw new InvalidOperationException( "Cannot remove an item from a sealed List." );
            }

            base.Remove( item );
        }

        /// <summary>
        /// Removes multiple items
        /// </summary>
        /// <param name="match">The predicate for the removal</param>
        public new void RemoveAll( Predicate<T> match )
        {
            if( IsSealed )
            {
                throw new InvalidOperationException( "Cannot remove items from a sealed List." );
            }

            base.RemoveAll( match );
        }

        /// <summary>
        /// Removes an item at a given index
        /// </summary>
        /// <param name="index">The index of the item to be removed</param>
        public new void RemoveAt( int index )
        {
            if( IsSealed )
            {
                throw new InvalidOperationException( "Cannot remove an item from a sealed List." );
            }

            base.RemoveAt( index );
        }

        /// <summary>
        /// Removes a range of items at a given index
        /// </summary>
        /// <param name="index">The index</param>
        /// <param name="count">The amount of items to remove</param>
        public new void RemoveRange( int index, int count )
        {
            if( IsSealed )
            {
                throw new InvalidOperationException( "Cannot remove items from a sealed List." );
            }

            base.RemoveRange( index, count );
        } 
        #endregion
    }
}
