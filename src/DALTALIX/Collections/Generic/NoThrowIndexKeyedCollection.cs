/*
 * Adds a second lookup key, IndexKey, on top of the keyed collection. A private map from IndexKey
 * to Key is filled when an item is inserted and emptied on clear, each time after the base class
 * has updated its own list and dictionary through the same internal hooks. An IndexKey is always
 * resolved to a Key first, and that Key then reaches the item through the base dictionary or a
 * scan of the list.
 */
using System;
using System.Collections.Generic;

namespace DALTALIX.Collections.Generic
{
	public class NoThrowIndexKeyedCollection<TIndexKey, TKey, TItem> : NoThrowKeyedCollection<TKey, TItem>
		where TIndexKey : IEquatable<TIndexKey>
		where TKey : IEquatable<TKey>
		where TItem : class, IEquatable<TItem>, IIndexKeyedCollectionItem<TIndexKey, TKey>
	{
		public NoThrowIndexKeyedCollection() : this(null) { }
		public NoThrowIndexKeyedCollection(object owner) : base(owner)
		{
			// This collection has only the owner constructors, so it always starts with an empty
			// list and the base dictionary.
			KeyDictionary = new NoThrowDictionary<TIndexKey, TKey>(List.Capacity);
		}

		/// <summary>
		/// Holds Keys rather than items, so every IndexKey lookup needs a second step through the
		/// base dictionary or the list.
		/// </summary>
		private NoThrowDictionary<TIndexKey, TKey> KeyDictionary { get; set; }

		public TItem this[TIndexKey key]
		{
			// Resolves IndexKey to Key, then Key to the item; an unknown IndexKey gives null.
			get { TKey itemKey; return KeyDictionary.TryGetValue(key, out itemKey) ? Dictionary[itemKey] : null; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Value cannot be null.");
				}

				// An unknown IndexKey gives -1, and SetItem(int) then throws, as the Key indexer does.
				SetItem(IndexOf(key), value);
			}
		}


		protected override void ClearItemsInternal()
		{
			base.ClearItemsInternal();
			KeyDictionary.Clear();
		}

		protected override void InsertItemInternal(int index, TItem item)
		{
			// The base insert checks the index and the null item and registers the Key first; the
			// IndexKey entry is added only after that returns.
			base.InsertItemInternal(index, item);
			KeyDictionary.Add(item.IndexKey, item.Key);
		}


		public bool Contains(TIndexKey key)
		{
			TKey itemKey;
			// Both mappings must hold: the IndexKey must be known and its Key must still be in the
			// base dictionary.
			return KeyDictionary.TryGetValue(key, out itemKey) && Dictionary.ContainsKey(itemKey);
		}

		public int IndexOf(TIndexKey key)
		{
			return IndexOf(key, 0, Count);
		}

		public int IndexOf(TIndexKey key, int index)
		{
			// For Count 5 and index 2 this searches positions 2 to 4; an index above Count gives a
			// negative count, which the range check rejects.
			return IndexOf(key, index, Count - index);
		}

		public int IndexOf(TIndexKey key, int index, int count)
		{
			if (index < 0 || count < 0)
			{
				throw new ArgumentOutOfRangeException((index < 0) ? "index" : "count", string.Format("{0} is less than zero.", (index < 0) ? "Index" : "Count"));
			}

			if (Count - index < count)
			{
				throw new ArgumentException("Offset and length were out of bounds for the array or count is greater than the number of elements from index to the end of the source collection.", "index");
			}

			// An unknown IndexKey matches no item.
			TKey itemKey;
			if (!KeyDictionary.TryGetValue(key, out itemKey))
			{
				return -1;
			}

			for (int i = index; i < index + count; i++)
			{
				TItem storedItem = List[i];
				if (EqualityComparer.Equals(itemKey, storedItem.Key))
				{
					return i;
				}
			}

			return -1;
		}

		public int LastIndexOf(TIndexKey key)
		{
			return LastIndexOf(key, this.Count - 1, this.Count);
		}

		public int LastIndexOf(TIndexKey key, int index)
		{
			return LastIndexOf(key, index, index + 1);
		}

		public int LastIndexOf(TIndexKey key, int index, int count)
		{
			// An empty collection returns -1 before the arguments are checked, so any index is
			// accepted then.
			if (Count == 0)
			{
				return -1;
			}

			if (index < 0 || count < 0)
			{
				throw new ArgumentOutOfRangeException((index < 0) ? "index" : "count", string.Format("{0} is less than zero.", (index < 0) ? "Index" : "Count"));
			}

			if (index >= Count || count > index + 1)
			{
				throw new ArgumentOutOfRangeException(index >= Count ? "index" : "count", "Number must not be greater than the size of the collection");
			}

			TKey itemKey;
			if (!KeyDictionary.TryGetValue(key, out itemKey))
			{
				return -1;
			}

			// Lowest position searched: index 4 with count 3 gives end 2, so positions 4, 3 and 2
			// are checked.
			int end = index - count + 1;
			for (int i = index; i >= end; i--)
			{
				TItem storedItem = List[i];
				if (EqualityComparer.Equals(itemKey, storedItem.Key))
				{
					return i;
				}
			}

			return -1;
		}
	}
}
