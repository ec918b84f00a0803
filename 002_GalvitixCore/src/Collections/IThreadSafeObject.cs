using System;

namespace Galvitix.Core.Collections
{
    /// <summary>
    /// An object kept in a <see cref="ThreadSafeCollection{T}"/>, which reports its own changes.
    /// </summary>
    interface IThreadSafeObject<T>
    {
        event Action<T> ObjectChanged;

        void UpdateObjectChanged();
    }
}
