/*
 * Base for collections filled from a system-information query. The constructor runs the query and
 * sizes a fixed array to the result count; derived classes then fill that array by index through
 * Collection. Indexing, Count and enumeration all read the array.
 */
#region Using Directives

using System;
using System.Collections;
using System.Management;

using Galvitix.Core.Logging;

#endregion

namespace Galvitix.Core.Utils.SystemInformation
{
    internal abstract class CollectionBase<T> : IEnumerable
        where T : new()
    {
        private readonly T[] m_collection;
        private readonly SystemInfoProvider m_provider;

        protected CollectionBase(string queryString)
        {
            try
            {
                m_provider = new SystemInfoProvider(queryString);
                // Slots stay default(T), which is null for reference types, until a subclass
                // assigns them.
                m_collection = new T[m_provider.ManagementObjectCollection.Count];
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error(string.Format("Exception caught while trying to query SystemInfoProvider for '{0}'. Properties will be empty.", queryString), ex);
                }
                // After the error is logged, the object falls back to an empty provider and a
                // zero-length array. Count is then 0, and enumeration yields nothing instead of
                // the constructor throwing.
                m_provider = new SystemInfoProvider();
                m_collection = new T[0];
            }
        }

        protected T[] Collection
        {
            get { return m_collection; }
        }

        protected SystemInfoProvider SystemInfoProvider
        {
            get { return m_provider; }
        }

        public T this[int index]
        {
            get { return m_collection[index]; }
        }

        public int Count
        {
            get { return m_collection.Length; }
        }

        public IEnumerator GetEnumerator()
        {
            return m_collection.GetEnumerator();
        }
    }
}
