/*
 * Extends the framework dictionary so that adds and reads made through this type skip duplicate
 * keys and return defaults instead of throwing. Each public member delegates to a protected
 * virtual Internal method, so subclasses can change the behaviour in one place. Every constructor
 * turns IgnoreDuplicateKeys on.
 */
namespace DALTALIX.Collections.Generic
{
	using System;
	using System.Collections.Generic;

	public class NoThrowDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
		public NoThrowDictionary()
			: this(0, null)
		{
		}

		public NoThrowDictionary(int capacity)
			: this(capacity, null)
		{
		}

		public NoThrowDictionary(IEqualityComparer<TKey> comparer)
			: this(0, comparer)
		{
		}

		public NoThrowDictionary(IDictionary<TKey, TValue> dictionary)
			: this(dictionary, null)
		{
		}

		public NoThrowDictionary(int capacity, IEqualityComparer<TKey> comparer)
			: base(capacity, comparer)
		{
			IgnoreDuplicateKeys = true;
		}

		public NoThrowDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer)
			: base(dictionary, comparer)
		{
			IgnoreDuplicateKeys = true;
		}

		/// <summary>
		/// Hides the base indexer rather than overriding it, so code that holds a plain Dictionary
		/// reference still gets the throwing lookup.
		/// </summary>
		public TValue this[TKey key]
		{
			get { return GetValueInternal(key); }
			set { SetValueInternal(key, value); }
		}

		public bool IgnoreDuplicateKeys { get; set; }

		public void Add(TKey key, TValue value)
		{
			AddInternal(key, value);
		}

		public void Add(TKey key, TValue value, out bool duplicate)
		{
			AddInternal(key, value, out duplicate);
		}

		public void AddRange(IDictionary<TKey, TValue> dictionary)
		{
			AddRangeInternal(dictionary);
		}

		/// <summary>
		/// With IgnoreDuplicateKeys false, a repeated key reaches base.Add and throws
		/// ArgumentException; with it true, the first stored value is kept.
		/// </summary>
		protected virtual void AddInternal(TKey key, TValue value)
		{
			if (IgnoreDuplicateKeys)
			{
				if (!ContainsKey(key))
					base.Add(key, value);
			}
			else
			{
				base.Add(key, value);
			}
		}

		/// <summary>
		/// Checks for a duplicate whatever IgnoreDuplicateKeys says, and reports it instead of
		/// throwing.
		/// </summary>
		protected virtual void AddInternal(TKey key, TValue value, out bool duplicate)
		{
			duplicate = ContainsKey(key);

			if (!duplicate)
				base.Add(key, value);
		}

		protected virtual void AddRangeInternal(IDictionary<TKey, TValue> dictionary)
		{
			if (dictionary == null)
				throw new ArgumentNullException("dictionary", "Dictionary cannot be null.");

			foreach (KeyValuePair<TKey, TValue> pair in dictionary)
			{
				// Duplicates follow the flag: they are skipped when it is set, otherwise the loop
				// stops at the first clash and the earlier pairs stay added.
				AddInternal(pair.Key, pair.Value);
			}
		}

		protected virtual TValue GetValueInternal(TKey key)
		{
			TValue result;
			// A missing key leaves result at default(TValue), for example 0 for int or null for a
			// reference type.
			TryGetValue(key, out result);

			return result;
		}

		protected virtual void SetValueInternal(TKey key, TValue value)
		{
			// Assignment adds a new key or overwrites an existing one, so setting a value never
			// fails on a duplicate.
			base[key] = value;
		}

	} // class NoThrowDictionary

}
