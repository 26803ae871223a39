/*
 * Keeps a list of items and a Key-to-item dictionary in step, so items can be found by their Key
 * as well as by position. Changes made through Collection<TItem> (Add, Insert, RemoveAt, Clear,
 * the int indexer) or through InsertRange and RemoveRange land in overrides that first raise
 * KeyedCollectionChange with cancellable args while RaiseCollectionChangeEvents is true. Unless
 * Cancel is set, they then call the matching virtual ...Internal method. Those methods do the
 * actual work on both stores and are the hooks a derived class extends to keep further indexes
 * current. Key lookups read the dictionary, while IndexOf, LastIndexOf and the Find family read
 * the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DALTALIX.Collections.Generic
{
	public class NoThrowKeyedCollection<TKey, TItem> : Collection<TItem>, INoThrowKeyedCollection<TKey, TItem>
		where TKey : IEquatable<TKey>
		where TItem : class, IEquatable<TItem>, IKeyedCollectionItem<TKey>
	{
		/// <summary>
		/// Raised before a change is applied, and only while RaiseCollectionChangeEvents is true; a
		/// handler that sets Cancel on the args stops that change.
		/// </summary>
		public event EventHandler<KeyedCollectionChangeEventArgs<TItem>> KeyedCollectionChange;

		public NoThrowKeyedCollection() : this(null, 0, null) { }
		public NoThrowKeyedCollection(object owner) : this(owner, 0, null) { }
		public NoThrowKeyedCollection(int capacity) : this(null, capacity, null) { }
		public NoThrowKeyedCollection(IEqualityComparer<TKey> comparer) : this(null, 0, comparer) { }
		public NoThrowKeyedCollection(object owner, int capacity) : this(owner, capacity, null) { }
		public NoThrowKeyedCollection(object owner, IEqualityComparer<TKey> comparer) : this(owner, 0, comparer) { }

		/// <summary>
		/// The owner, capacity and comparer constructors all end here; the List given to
		/// Collection&lt;TItem&gt; becomes Items, which the List property reads back.
		/// </summary>
		public NoThrowKeyedCollection(object owner, int capacity, IEqualityComparer<TKey> comparer) : base(new List<TItem>(capacity))
		{
			Initialize(owner, comparer, true);
		}

		public NoThrowKeyedCollection(IDictionary<TKey, TItem> dictionary) : this(null, dictionary, null) { }
		public NoThrowKeyedCollection(object owner, IDictionary<TKey, TItem> dictionary) : this(owner, dictionary, null) { }
		public NoThrowKeyedCollection(IDictionary<TKey, TItem> dictionary, IEqualityComparer<TKey> comparer) : this(null, dictionary, comparer) { }

		public NoThrowKeyedCollection(object owner, IDictionary<TKey, TItem> dictionary, IEqualityComparer<TKey> comparer) : base(new List<TItem>(dictionary != null ? dictionary.Count : 0))
		{
			// A null or empty source dictionary is treated like none: Initialize then builds an
			// empty dictionary with the resolved comparer.
			bool createDictionary = (dictionary == null || dictionary.Count == 0);

			Initialize(owner, comparer, createDictionary);

			if (!createDictionary)
			{
				// Built from the source with the resolved comparer; its Values are then copied
				// into the list directly, so no event is raised and the list order follows the
				// order in which Values enumerates.
				Dictionary = new NoThrowKeyedDictionary<TKey, TItem>(dictionary, EqualityComparer);

				List.AddRange(Dictionary.Values);
			}

			RaiseCollectionChangeEvents = true;
		}

		public NoThrowKeyedCollection(IEnumerable<TItem> collection) : this(null, collection, null) { }
		public NoThrowKeyedCollection(object owner, IEnumerable<TItem> collection) : this(owner, collection, null) { }
		public NoThrowKeyedCollection(IEnumerable<TItem> collection, IEqualityComparer<TKey> comparer) : this(null, collection, comparer) { }
		/// <summary>
		/// The capacity comes from the source only when it implements non-generic ICollection;
		/// otherwise the list starts at 0 and grows during the insert.
		/// </summary>
		public NoThrowKeyedCollection(object owner, IEnumerable<TItem> collection, IEqualityComparer<TKey> comparer) : this(owner, ((collection != null) && (collection is ICollection)) ? ((ICollection)collection).Count : 0, comparer)
		{
			if (collection != null)
			{
				// Goes through InsertRangeInternal rather than InsertRange, so filling the
				// collection raises no events; a null item still throws from InsertItemInternal.
				InsertRangeInternal(this.Count, collection);
			}

			RaiseCollectionChangeEvents = true;
		}


		/// <summary>
		/// Lookups in Dictionary, IndexOf and LastIndexOf all use this comparer, so they agree on
		/// which keys are equal.
		/// </summary>
		public IEqualityComparer<TKey> EqualityComparer { get; protected set; }
		/// <summary>
		/// When false, each change goes straight to its ...Internal method with no event and cannot
		/// be cancelled.
		/// </summary>
		public bool RaiseCollectionChangeEvents { get; set; }

		/// <summary>
		/// Contains, the TKey getter and Keys read only this store, while IndexOf and LastIndexOf
		/// scan the list instead.
		/// </summary>
		protected NoThrowKeyedDictionary<TKey, TItem> Dictionary { get; set; }
		protected List<TItem> List
		{
			// Every constructor passes a List<TItem> to Collection<TItem>, so this cast does not
			// give null.
			get { return (this.Items as List<TItem>); }
		}

		public TItem this[TKey key]
		{
			get { return GetItem(key); }
			// The setter only replaces: it overwrites the first item with that Key. An unknown Key
			// gives index -1, and SetItem throws ArgumentOutOfRangeException, so new Keys must
			// come in through Add or Insert.
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Value cannot be null.");
				}

				SetItem(key, value);
			}
		}

		public object Owner { get; set; }

		public ICollection<TKey> Keys
		{
			get { return Dictionary.Keys; }
		}


		public void AddRange(IEnumerable<TItem> collection)
		{
			InsertRange(Count, collection);
		}

		/// <summary>
		/// Chosen over the IEnumerable overload when the argument's static type is
		/// ICollection&lt;TItem&gt;; both append at Count, so the event reports Add.
		/// </summary>
		public void AddRange(ICollection<TItem> collection)
		{
			InsertRange(Count, collection);
		}

		public bool Contains(TItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item", "Item cannot be null.");
			}

			// Membership is by Key, so a different item carrying the same Key counts as contained.
			return Contains(item.Key);
		}

		public bool Contains(TKey key)
		{
			return ContainsInternal(key);
		}

		public List<TOutput> ConvertAll<TOutput>(Converter<TItem, TOutput> converter)
		{
			if (converter == null)
			{
				throw new ArgumentNullException("converter", "Converter cannot be null.");
			}

			int count = List.Count;
			List<TOutput> list = new List<TOutput>(count);
			for (int i = 0; i < count; i++)
			{
				// Inserting at i into a list of length i appends, so the output keeps the source
				// order.
				list.Insert(i, converter(List[i]));
			}

			return list;
		}

		public bool Exists(Predicate<TItem> match)
		{
			// The Find family hands straight off to List: it raises no events, and List's own
			// argument checks and exceptions apply.
			return List.Exists(match);
		}

		public TItem Find(Predicate<TItem> match)
		{
			return List.Find(match);
		}

		public List<TItem> FindAll(Predicate<TItem> match)
		{
			return List.FindAll(match);
		}

		public int FindIndex(Predicate<TItem> match)
		{
			return List.FindIndex(match);
		}

		public int FindIndex(int startIndex, Predicate<TItem> match)
		{
			return List.FindIndex(startIndex, match);
		}

		public int FindIndex(int startIndex, int count, Predicate<TItem> match)
		{
			return List.FindIndex(startIndex, count, match);
		}

		public TItem FindLast(Predicate<TItem> match)
		{
			return List.FindLast(match);
		}

		public int FindLastIndex(Predicate<TItem> match)
		{
			return List.FindLastIndex(match);
		}

		public int FindLastIndex(int startIndex, Predicate<TItem> match)
		{
			return List.FindLastIndex(startIndex, match);
		}

		public int FindLastIndex(int startIndex, int count, Predicate<TItem> match)
		{
			return List.FindLastIndex(startIndex, count, match);
		}

		public void ForEach(Action<TItem> action)
		{
			List.ForEach(action);
		}

		public List<TItem> GetRange(int startIndex, int count)
		{
			return List.GetRange(startIndex, count);
		}

		public int IndexOf(TItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item", "Item cannot be null.");
			}

			// Items are located by Key, not by item equality, so an item with the same Key as a
			// stored one returns the stored one's position.
			return IndexOf(item.Key, 0, this.Count);
		}

		public int IndexOf(TItem item, int startIndex)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item", "Item cannot be null.");
			}

			return IndexOf(item.Key, startIndex, this.Count - startIndex);
		}

		public int IndexOf(TItem item, int startIndex, int count)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item", "Item cannot be null.");
			}

			return IndexOf(item.Key, startIndex, count);
		}

		public int IndexOf(TKey key)
		{
			return IndexOf(key, 0, this.Count);
		}

		public int IndexOf(TKey key, int startIndex)
		{
			return IndexOf(key, startIndex, this.Count - startIndex);
		}


		public virtual int IndexOf(TKey key, int startIndex, int count)
		{
			if (startIndex < 0 || count < 0)
			{
				throw new ArgumentOutOfRangeException((startIndex < 0) ? "startIndex" : "count", string.Format("{0} is less than zero.", (startIndex < 0) ? "startIndex" : "count"));
			}

			// Example: Count 4, startIndex 1 and count 4 leave only 3 items from startIndex on, so
			// this throws.
			if (this.Count - startIndex < count)
			{
				throw new ArgumentException("Offset and length were out of bounds for the array or count is greater than the number of elements from index to the end of the source collection.", "index");
			}

			// A linear scan of the range that returns the first position whose Key matches.
			for (int i = startIndex; i < startIndex + count; i++)
			{
				TItem item = List[i];

				// The key is compared with the collection's comparer, as the dictionary does.
				if (EqualityComparer.Equals(key, item.Key))
				{
					return i;
				}
			}

			return -1;
		}

		public bool IsIndexInRange(int index)
		{
			return (index >= 0 && index < Count);
		}

		public void InsertRange(int index, IEnumerable<TItem> collection)
		{
			if (RaiseCollectionChangeEvents == false)
			{
				InsertRangeInternal(index, collection);
				return;
			}

			KeyedCollectionChangeAction action = (index == Count) ? KeyedCollectionChangeAction.Add : KeyedCollectionChangeAction.Insert;
			KeyedCollectionChangeEventArgs<TItem> args = new KeyedCollectionChangeEventArgs<TItem>(action, index, collection);
			this.OnCollectionChange(args);

			if (args.Cancel == false)
			{
				InsertRangeInternal(index, collection);
			}
		}

		public void InsertRange(int index, ICollection<TItem> collection)
		{
			if (RaiseCollectionChangeEvents == false)
			{
				InsertRangeInternal(index, collection);
				return;
			}

			KeyedCollectionChangeAction action = (index == Count) ? KeyedCollectionChangeAction.Add : KeyedCollectionChangeAction.Insert;
			KeyedCollectionChangeEventArgs<TItem> args = new KeyedCollectionChangeEventArgs<TItem>(action, index, collection);
			this.OnCollectionChange(args);

			if (args.Cancel == false)
			{
				InsertRangeInternal(index, collection);
			}
		}

		public int LastIndexOf(TItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item", "Item cannot be null.");
			}

			return LastIndexOf(item.Key, this.Count - 1, this.Count);
		}

		public int LastIndexOf(TItem item, int startIndex)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item", "Item cannot be null.");
			}

			return LastIndexOf(item.Key, startIndex);
		}

		public int LastIndexOf(TItem item, int startIndex, int count)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item", "Item cannot be null.");
			}

			return LastIndexOf(item.Key, startIndex, count);
		}

		public int LastIndexOf(TKey key)
		{
			return LastIndexOf(key, this.Count - 1, this.Count);
		}

		/// <summary>
		/// A count of startIndex + 1 searches from startIndex back down to position 0.
		/// </summary>
		public int LastIndexOf(TKey key, int startIndex)
		{
			return LastIndexOf(key, startIndex, startIndex + 1);
		}

		public virtual int LastIndexOf(TKey key, int startIndex, int count)
		{
			// On an empty collection -1 comes back before any argument check, so LastIndexOf(key),
			// which passes a startIndex of -1, does not throw.
			if (Count == 0)
			{
				return -1;
			}

			if (startIndex < 0 || count < 0)
			{
				throw new ArgumentOutOfRangeException((startIndex < 0) ? "startIndex" : "count", string.Format("{0} is less than zero.", (startIndex < 0) ? "startIndex" : "count"));
			}

			// count may not exceed startIndex + 1, which keeps the scan from going below position
			// 0.
			if (startIndex >= Count || count > startIndex + 1)
			{
				throw new ArgumentOutOfRangeException(startIndex >= Count ? "startIndex" : "count", "Number must not be greater than the size of the collection");
			}

			// Lowest position scanned: Count 5, startIndex 4 and count 2 give end 3, so positions
			// 4 and 3 are checked.
			int end = startIndex - count + 1;
			for (int i = startIndex; i >= end; i--)
			{
				TItem item = List[i];

				if (EqualityComparer.Equals(key, item.Key))
				{
					return i;
				}
			}

			return -1;
		}

		public bool Remove(TItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item", "Item cannot be null.");
			}

			return Remove(item.Key);
		}

		public bool Remove(TKey key)
		{
			// The first item with that Key is the one removed; RemoveAt goes through the
			// RemoveItem override, so a Remove event is raised.
			int index = IndexOf(key);
			if (index < 0)
			{
				return false;
			}

			this.RemoveAt(index);
			return true;
		}

		public void RemoveRange(int index, int count)
		{
			if (index < 0 || count < 0)
			{
				throw new ArgumentOutOfRangeException((index < 0) ? "index" : "count", string.Format("{0} is less than zero.", (index < 0) ? "Index" : "Count"));
			}

			// index must point at an existing item even when count is 0, so RemoveRange(Count, 0)
			// throws.
			if (index >= Count)
			{
				throw new ArgumentOutOfRangeException("index", "Index was out of range.");
			}

			if (Count - index < count)
			{
				throw new ArgumentException("Offset and length were out of bounds for the array or count is greater than the number of elements from index to the end of the source collection.", "index");
			}

			if (RaiseCollectionChangeEvents == false)
			{
				RemoveRangeInternal(index, count);
				return;
			}

			// One Remove event covers the whole range; RemoveRangeInternal raises no more.
			KeyedCollectionChangeEventArgs<TItem> args = new KeyedCollectionChangeEventArgs<TItem>(KeyedCollectionChangeAction.Remove, index, count);
			this.OnCollectionChange(args);

			if (args.Cancel == false)
			{
				RemoveRangeInternal(index, count);
			}
		}


		/// <summary>
		/// Called by Collection&lt;TItem&gt;.Clear; a cancelled Clear event leaves both the list
		/// and the dictionary untouched.
		/// </summary>
		protected override void ClearItems()
		{
			if (RaiseCollectionChangeEvents == false)
			{
				ClearItemsInternal();
				return;
			}

			KeyedCollectionChangeEventArgs<TItem> args = new KeyedCollectionChangeEventArgs<TItem>(KeyedCollectionChangeAction.Clear);
			this.OnCollectionChange(args);

			if (args.Cancel == false)
			{
				ClearItemsInternal();
			}

		}

		/// <summary>
		/// A derived class extends this to clear its own indexes once the list and dictionary are
		/// empty.
		/// </summary>
		protected virtual void ClearItemsInternal()
		{
			base.ClearItems();
			Dictionary.Clear();
		}

		protected virtual bool ContainsInternal(TKey key)
		{
			return Dictionary.ContainsKey(key);
		}

		protected virtual TItem GetItem(TKey key)
		{
			return Dictionary[key];
		}

		/// <summary>
		/// Reached from Collection&lt;TItem&gt;.Add and Insert; Add passes index Count, which is
		/// reported as Add rather than Insert.
		/// </summary>
		protected override void InsertItem(int index, TItem item)
		{
			if (RaiseCollectionChangeEvents == false)
			{
				InsertItemInternal(index, item);
				return;
			}

			KeyedCollectionChangeAction action = (index == Count) ? KeyedCollectionChangeAction.Add : KeyedCollectionChangeAction.Insert;
			KeyedCollectionChangeEventArgs<TItem> args = new KeyedCollectionChangeEventArgs<TItem>(action, index, item);
			this.OnCollectionChange(args);

			if (args.Cancel == false)
			{
				InsertItemInternal(index, item);
			}
		}

		protected virtual void InsertItemInternal(int index, TItem item)
		{
			if (index < 0 || index > Count)
			{
				throw new ArgumentOutOfRangeException("index", "Index was out of range. Must be non-negative and less than the size of the collection.");
			}

			if (item == null)
			{
				throw new ArgumentNullException("item", "Item cannot be null.");
			}

			// The dictionary is updated first, then the list. A derived override that calls this
			// and then records more, as NoThrowIndexKeyedCollection does, finds both already
			// updated.
			Dictionary.Add(item.Key, item);

			base.InsertItem(index, item);
		}

		protected virtual void InsertRangeInternal(int index, IEnumerable<TItem> collection)
		{
			if (index < 0 || index > Count)
			{
				throw new ArgumentOutOfRangeException("index", "Index was out of range. Must be non-negative and less than the size of the collection.");
			}

			if (collection == null)
			{
				throw new ArgumentNullException("collection", "Collection cannot be null.");
			}

			ICollection<TItem> c = (collection as ICollection<TItem>);
			if (c != null)
			{
				InsertRangeInternal(index, c);
				return;
			}

			// The length of an arbitrary sequence is unknown, so capacity is only raised to twice
			// Count: Count 10 with capacity 16 becomes 20.
			int capacity = Count * 2;
			if (List.Capacity < capacity)
			{
				List.Capacity = capacity;
			}

			// Items go in one at a time through InsertItemInternal, so each is checked; a failure
			// part way leaves the earlier items inserted, and none of them raises an event.
			using (IEnumerator<TItem> en = collection.GetEnumerator())
			{
				while (en.MoveNext())
				{
					// Each item goes in after the one before, so the source order is kept.
					// Inserting A, B at 0 gives A, B.
					InsertItemInternal(index++, en.Current);
				}
			}
		}

		protected virtual void InsertRangeInternal(int index, ICollection<TItem> collection)
		{
			if (index < 0 || index > Count)
			{
				throw new ArgumentOutOfRangeException("index", "Index was out of range. Must be non-negative and less than the size of the collection.");
			}

			if (collection == null)
			{
				throw new ArgumentNullException("collection", "Collection cannot be null.");
			}

			int newCount = Count + collection.Count;
			// Grows to the larger of the exact new size and double the current count: Count 10
			// plus 3 items gives 20, and plus 25 items gives 35.
			int maxCount = Math.Max(newCount, Count * 2);
			if (List.Capacity < maxCount)
			{
				List.Capacity = maxCount;
			}

			foreach (TItem item in collection)
			{
				// Each item goes in after the one before, which keeps the order of the inserted
				// range.
				InsertItemInternal(index++, item);
			}
		}

		/// <summary>
		/// A derived class can override this to react to changes itself; the change goes ahead only
		/// if Cancel is still false after it returns.
		/// </summary>
		protected virtual void OnCollectionChange(KeyedCollectionChangeEventArgs<TItem> e)
		{
			if (KeyedCollectionChange != null)
			{
				KeyedCollectionChange(this, e);
			}
		}

		protected override void RemoveItem(int index)
		{
			// The index is checked before the event, so handlers never see an out-of-range Remove;
			// the args carry the item about to be removed.
			if (index < 0 || index >= Count)
			{
				throw new ArgumentOutOfRangeException("index", "Index was out of range.");
			}

			if (RaiseCollectionChangeEvents == false)
			{
				RemoveItemInternal(index);
				return;
			}

			KeyedCollectionChangeEventArgs<TItem> args = new KeyedCollectionChangeEventArgs<TItem>(KeyedCollectionChangeAction.Remove, index, this[index]);
			this.OnCollectionChange(args);

			if (args.Cancel == false)
			{
				RemoveItemInternal(index);
			}
		}

		protected virtual void RemoveItemInternal(int index)
		{
			if (index < 0 || index >= Count)
			{
				throw new ArgumentOutOfRangeException("index", "Index was out of range.");
			}

			TItem item = List[index];

			Dictionary.Remove(item.Key);

			base.RemoveItem(index);
		}

		protected virtual void RemoveRangeInternal(int index, int count)
		{
			if (index < 0 || count < 0)
			{
				throw new ArgumentOutOfRangeException((index < 0) ? "index" : "count", string.Format("{0} is less than zero.", (index < 0) ? "Index" : "Count"));
			}

			if (index >= Count)
			{
				throw new ArgumentOutOfRangeException("index", "Index was out of range.");
			}

			if (Count - index < count)
			{
				throw new ArgumentException("Offset and length were out of bounds for the array or count is greater than the number of elements from index to the end of the source collection.", "index");
			}

			// Removing at the same index count times works because later items shift down: index 2
			// and count 3 on six items remove the original positions 2, 3 and 4, each through the
			// virtual RemoveItemInternal.
			for (int i = 0; i < count; i++)
			{
				RemoveItemInternal(index);
			}
		}

		protected virtual void SetItem(TKey key, TItem item)
		{
			// Replaces the first item with that Key; an unknown Key gives -1, which the int
			// overload rejects.
			SetItem(IndexOf(key), item);
		}

		protected override void SetItem(int index, TItem item)
		{
			// Reached from the int indexer setter of Collection<TItem>; unlike InsertItem, this
			// checks the index and the item before the event is raised.
			if (index < 0 || index >= Count)
			{
				throw new ArgumentOutOfRangeException("index", "Index was out of range.");
			}

			if (item == null)
			{
				throw new ArgumentNullException("item", "Item cannot be null.");
			}

			if (RaiseCollectionChangeEvents == false)
			{
				SetItemInternal(index, item);
				return;
			}

			KeyedCollectionChangeEventArgs<TItem> args = new KeyedCollectionChangeEventArgs<TItem>(KeyedCollectionChangeAction.Replace, index, item);
			this.OnCollectionChange(args);

			if (args.Cancel == false)
			{
				SetItemInternal(index, item);
			}
		}

		protected virtual void SetItemInternal(int index, TItem item)
		{
			if (index < 0 || index >= Count)
			{
				throw new ArgumentOutOfRangeException("index", "Index was out of range.");
			}

			if (item == null)
			{
				throw new ArgumentNullException("item", "Item cannot be null.");
			}

			TItem oldItem = List[index];

			TKey newKey = item.Key;
			TKey oldKey = oldItem.Key;

			// Same Key: the dictionary entry is pointed at the new item. Different Key: the new
			// Key is added and the old one removed, so replacing an item keyed A with one keyed B
			// leaves B in the dictionary and A gone. This test uses TKey's own Equals, not
			// EqualityComparer.
			if (oldKey.Equals(newKey))
			{
				if (newKey != null)
				{
					Dictionary[newKey] = item;
				}
			}
			else
			{
				if (newKey != null)
				{
					Dictionary.Add(newKey, item);
				}

				if (oldKey != null)
				{
					Dictionary.Remove(oldKey);
				}
			}

			base.SetItem(index, item);
		}

		private void Initialize(object owner, IEqualityComparer<TKey> comparer, bool createDictionary)
		{
			this.Owner = owner;
			this.RaiseCollectionChangeEvents = true;

			if (comparer != null)
			{
				this.EqualityComparer = comparer;
			}
			else
			{
				this.EqualityComparer = EqualityComparer<TKey>.Default;
			}

			// The dictionary constructor passes false when it will build the dictionary from its
			// source instead.
			if (createDictionary == true)
			{
				this.Dictionary = new NoThrowKeyedDictionary<TKey, TItem>(List.Capacity, EqualityComparer);
			}
		}
	}
}
