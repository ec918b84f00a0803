/*
 * Extends the sortable dictionary with a one-way seal: after Seal, calling Add, Clear or Remove
 * through this type throws InvalidOperationException.
 */
using System;

namespace Galvitix.Core.Collections
{
	class SortableSealableDictionary<TKey, TValue>
		: SortableDictionary<TKey, TValue>
		where TValue : IComparable
	{
		public bool IsSealed
		{
			get;
			protected set;
		}

		public void Seal()
		{
			IsSealed = true;
		}

		/// <summary>
		/// These members hide the base ones rather than override them, so the check applies only
		/// when the call is made through a reference of this type.
		/// </summary>
		public new void Add(TKey key, TValue value)
		{
			if (IsSealed)
				throw new InvalidOperationException("Cannot add items to a sealed Dictionary.");

			base.Add(key, value);
		}

		public new void Clear()
		{
			if (IsSealed)
				throw new InvalidOperationException("Cannot clear a sealed Dictionary.");

			base.Clear();
		}

		public new void Remove(TKey key)
		{
			if (IsSealed)
				throw new InvalidOperationException("Cannot remove a key from a sealed Dictionary.");

			base.Remove(key);
		}
	}
}
