using System;
using System.Collections.Generic;

namespace DALTALIX.Collections.Generic
{
    /// <summary>
    /// Represents a collection of key/value pairs where 
    /// the value object knows its own key.
    /// It does not throw on set with an invalid key.
    /// If the specified key already exists, the new value replaces it.
    /// It does throw on add where the value is null.
    /// </summary>
    /// <typeparam name="TKey">
    /// The type of keys in the <c>KeyedCollection</c>.
    /// </typeparam>
    /// <typeparam name="TValue">
    /// The type of values in the <c>KeyedCollection</c>.
    /// </typeparam>
    public class NoThrowKeyedDictionary<TKey, TValue> : NoThrowDictionary<TKey, TValue>
        where TKey : IEquatable<TKey>
        where TValue : class, IEquatable<TValue>, IKeyedCollectionItem<TKey>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="NoThrowKeyedDictionary{TKey, TValue}"/> class that is empty, 
        /// has the default initial capacity, and uses the default equality 
        /// comparer for the key type.
        /// </summary>
        public NoThrowKeyedDictionary()
        {
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="NoThrowKeyedDictionary{TKey, TValue}"/> class that is empty, 
        /// has the specified initial capacity, and uses the default equality 
        /// comparer for the key type.
        /// </summary>
        /// <param name="capacity">
        /// The initial number of elements that the 
        /// <see cref="NoThrowKeyedDictionary{TKey, TValue}"/> can contain.
        /// </param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <paramref name="capacity"/> is less than 0.
        /// </exception>
        public NoThrowKeyedDictionary(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="NoThrowKeyedDictionary{TKey, TValue}"/> class that is empty, 
        /// has the default initial capacity, and uses the specified 
        /// <see cref="IEqualityComparer{T}"/>.
        /// </summary>
        /// <param name="comparer">
        /// The <see cref="IEqualityComparer{T}"/> implementation to use when 
        /// comparing keys, or <c>null</c> to use the default 
        /// <see cref="EqualityComparer{T}"/> for the type of the key.
        /// </param>
        public NoThrowKeyedDictionary(IEqualityComparer<TKey> comparer)
            : base(comparer)
        {
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="NoThrowKeyedDictionary{TKey, TValue}"/> class that contains 
        /// values copied from the specified 
        /// <see cref="KeyedCollection{TKey, TValue}"/> and uses the default equality 
        /// comparer for the key type.
        /// </summary>
        /// <param name="dictionary">
        /// The <see cref="KeyedCollection{TKey, TValue}"/> whose elements are copied 
        /// to the new <see cref="NoThrowKeyedDictionary{TKey, TValue}"/>.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// dictionary is null.
        /// </exception>
        public NoThrowKeyedDictionary(IDictionary<TKey, TValue> dictionary)
            : base(dictionary)
        {
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="NoThrowKeyedDictionary{TKey, TValue}"/> class that contains 
        /// values copied from the specified 
        /// <see cref="KeyedCollection{TKey, TValue}"/> and uses the specified 
        /// <see cref="IEqualityComparer{T}"/>.
        /// </summary>
        /// <param name="dictionary">
        /// The <see cref="KeyedCollection{TKey, TValue}"/> whose elements are copied 
        /// to the new <see cref="NoThrowKeyedDictionary{TKey, TValue}"/>.
        /// </param>
        /// <param name="comparer">
        /// The <see cref="IEqualityComparer{T}"/> implementation to use when 
        /// comparing keys, or <c>null</c> to use the default 
        /// <see cref="EqualityComparer{T}"/> for the type of the key.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// dictionary is null.
        /// </exception>
        public NoThrowKeyedDictionary(IDictionary<TKey, TValue> dictionary, 
            IEqualityComparer<TKey> comparer)
            : base(dictionary, comparer)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NoThrowKeyedDictionary{TKey, TValue}"/>
        /// class that is empty, has the specified initial capacity, and uses the specified 
        /// <see cref="IEqualityComparer{T}"/>.
        /// </summary>
        /// <param name="capacity">
        /// The initial number of elements that the 
        /// <see cref="NoThrowKeyedDictionary{TKey, TValue}"/> can contain.
        /// </param>
        /// <param name="comparer">
        /// The <see cref="IEqualityComparer{T}"/> implementation to use when 
        /// comparing keys, or <c>null</c> to use the default 
        /// <see cref="EqualityComparer{T}"/> for the type of the key.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="capacity"/> is less than 0.
        /// </exception>
        public NoThrowKeyedDictionary(int capacity, 
            IEqualityComparer<TKey> comparer)
            : base(capacity, comparer)
        {
        }

        #endregion

        #region NoThrowDictionary members

        /// <summary>
        /// Called by all public Add methods. Throws if the value being 
        /// added is null.
        /// </summary>
        /// <param name="key">
        /// The key to add.
        /// </param>
        /// <param name="value">
        /// The value to add.
        /// </param>
        protected override void AddInternal(TKey key, TValue value)
        {
            // The null check runs here, before the base class stores anything, so a null value
            // never enters the dictionary through any public Add path that goes through this
            // override.
            if (value == null)
            {
                throw new ArgumentNullException("value", 
                    "Value cannot be null.");
            }
            
            // Key and value are passed on unchanged; nothing here checks that key equals
            // value.Key, so callers of the two-argument Add decide which key is used.
            base.AddInternal(key, value);
        }

        /// <summary>
        /// Called by all public Add methods.
        /// </summary>
        /// <param name="key">
        /// The key to add.
        /// </param>
        /// <param name="value">
        /// The value to add.
        /// </param>
        /// <param name="duplicate">
        /// <c>true</c> if key is already in dictionary; otherwise, <c>false</c>.
        /// </param>
        protected override void AddInternal(TKey key, TValue value, 
            out bool duplicate)
        {
            // Same null rule as the other overload; the duplicate flag is left to the base call,
            // which is reached only for a non-null value.
            if (value == null)
            {
                throw new ArgumentNullException("value", 
                    "Value cannot be null.");
            }

            // The base call sets duplicate, so this override never assigns it itself.
            base.AddInternal(key, value, out duplicate);
        }

        #endregion

        #region KeyedCollection members

        /// <summary>
        /// Adds an element with the provided value to the 
        /// <see cref="KeyedCollection{TKey,TValue}"/> object.
        /// The same key already exists in 
        /// <see cref="KeyedCollection{TKey,TValue}"/>, 
        /// replaces it with the new value. 
        /// Throws if value is null.
        /// </summary>
        /// <param name="value">
        /// The <typeparamref name="TValue"/> to add to the 
        /// <see cref="KeyedCollection{TKey,TValue}"/>. 
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// value is null.
        /// </exception>
        public void Add(TValue value)
        {
            // This check must come before value.Key is read; otherwise a null value would fail
            // with a NullReferenceException instead of ArgumentNullException.
            if (value == null)
            {
                throw new ArgumentNullException("value", 
                    "Value cannot be null.");
            }
            
            // The key is taken from the item itself, so an item is always stored under its own
            // Key; an existing entry with that key is replaced rather than rejected.
            Add(value.Key, value);
        }

        /// <summary>
        /// Adds the elements of the specified collection to the end of the 
        /// <see cref="NoThrowKeyedDictionary{TKey, TValue}"/>.
        /// </summary>
        /// <param name="collection">
        /// The <see cref="IEnumerable{TValue}"/> whose elements should be 
        /// added to the end of the <see cref="NoThrowKeyedDictionary{TKey, TValue}"/>. 
        /// Neither the collection nor its elements can be null.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// collection is null, or one of its elements is null.
        /// </exception>
        public void AddRange(IEnumerable<TValue> collection)
        {
            // An empty collection is allowed and adds nothing; only a null collection throws.
            if (collection == null)
            {
                throw new ArgumentNullException("collection", 
                    "Collection cannot be null.");
            }

            // Both branches do the same work; the ICollection test only picks foreach over an
            // explicit enumerator.
            var list = collection as ICollection<TValue>;
            if (list != null)
            {
                foreach (var value in list)
                {
                    // Items are added one by one, so a null element throws after the earlier
                    // elements are already in the dictionary; nothing is rolled back.
                    if (value == null)
                    {
                        throw new ArgumentNullException("value", 
                            "Element value in IEnumerable<TValue> cannot be null.");
                    }
                    // Duplicate keys inside the collection do not throw: a later item replaces an
                    // earlier one with the same Key.
                    Add(value.Key, value);
                }
            }
            else
            {
                // The using block disposes the enumerator even when a null element throws part way
                // through.
                using (var enumerator = collection.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        // Current is read up to three times per step, so an enumerator whose
                        // Current changes between reads could store a different item from the one
                        // checked.
                        if (enumerator.Current == null)
                        {
                            throw new ArgumentNullException("value", 
                                "Element value in IEnumerable<TValue> cannot be null.");
                        }
                        Add(enumerator.Current.Key, enumerator.Current);
                    }
                }
            }
        }

        #endregion
    }
}
