using System;

namespace DALTALIX.Collections.Generic
{
	/// <summary>
	/// A keyed collection of plain <see cref="KeyedCollectionItem{TKey}"/> wrappers, where each
	/// item is its own key. Used as a set of values, for example to find repeated names.
	/// </summary>
	public class NoThrowKeyedItemCollection<TKey> : NoThrowKeyedCollection<TKey, KeyedCollectionItem<TKey>>
		where TKey : IEquatable<TKey>
	{
		public NoThrowKeyedItemCollection() : base() { }
	}
}
