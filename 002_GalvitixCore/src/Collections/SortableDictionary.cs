/*
 * Adds a Sort that reorders entries by value, largest first, by copying them to a list, sorting
 * it, then emptying and refilling the dictionary.
 */
using System;
using System.Collections.Generic;

namespace Galvitix.Core.Collections
{
	class SortableDictionary<TKey, TValue>
		: Dictionary<TKey, TValue>
		where TValue : IComparable
	{
		public void Sort()
		{
			List<KeyValuePair<TKey, TValue>> vList = new List<KeyValuePair<TKey, TValue>>(this);
			vList.Sort(delegate(KeyValuePair<TKey, TValue> first, KeyValuePair<TKey, TValue> second)
			{
				// Arguments are compared in swapped order, so the sort is descending.
				return second.Value.CompareTo(first.Value);
			});
			Clear();
			foreach (KeyValuePair<TKey, TValue> pair in vList)
			{
				Add(pair.Key, pair.Value);
			}
		}
	}
}
