using System;

namespace DALTALIX.Collections.Generic
{
	/// <summary>
	/// Identity comes entirely from the wrapped value: Key, the hash and equality all read Item, so
	/// two wrappers holding equal values are equal and collide as keys.
	/// </summary>
	public class KeyedCollectionItem<TKey> : IKeyedCollectionItem<TKey>,
							IEquatable<KeyedCollectionItem<TKey>>
				where TKey : IEquatable<TKey>
	{
		public KeyedCollectionItem(TKey item)
		{
			this.Item = item;
		}

		/// <summary>
		/// Item is settable and Key returns it, so changing Item while the wrapper sits in a keyed
		/// or hashed collection changes its key and hash there.
		/// </summary>
		public TKey Item
		{
			get;
			set;
		}

		#region IKeyedCollectionItem<TKey> Members

		public TKey Key
		{
			get { return this.Item; }
		}

		#endregion

		#region Equality testers

		/// <summary>
		/// Performs an implicit conversion from <see cref="KeyedCollectionItem{TKey}"/> to its key type.
		/// </summary>
		/// <param name="item">The <see cref="KeyedCollectionItem{TKey}"/> item.</param>
		/// <returns>The key of the item, or the default key when the item is null.</returns>
		public static implicit operator TKey(KeyedCollectionItem<TKey> item)
		{
			// A null wrapper converts to default(TKey), e.g. null for a string key or 0 for an int
			// key.
			if (item != null)
				return item.Key;
			return default(TKey);
		}

		/// <summary>
		/// Determines whether the specified <see cref="object"/> is equal to the current <see cref="KeyedCollectionItem{TKey}"/>.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns>true if the objects are equal; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			return this.Equals(obj as KeyedCollectionItem<TKey>);
		}

		/// <summary>
		/// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"/> is suitable for use in hashing algorithms and data structures like a hash table.
		/// </summary>
		/// <returns>A hash code for the current <see cref="KeyedCollectionItem{TKey}"/>.</returns>
		public override int GetHashCode()
		{
			// Hash and Equals both use Item, so equal items always hash alike.
			return this.Item.GetHashCode();
		}

		public static bool operator ==(KeyedCollectionItem<TKey> lhs,
											KeyedCollectionItem<TKey> rhs)
		{
			// Covers both sides null; the object casts below keep the null tests from re-entering
			// this operator.
			if (object.ReferenceEquals(lhs, rhs))
				return true;
			else if ((object)lhs == null || (object)rhs == null)
				return false;
			return lhs.Equals(rhs);
		}

		public static bool operator !=(KeyedCollectionItem<TKey> lhs,
									 KeyedCollectionItem<TKey> rhs)
		{
			return !(lhs == rhs);
		}

		/// <summary>
		/// Returns the string representation of the wrapped item.
		/// </summary>
		public override string ToString()
		{
			return Item.ToString();
		}

		/// <summary>
		/// Indicates whether the current object is equal to another object of the same type.
		/// </summary>
		/// <param name="other">An object to compare with this object.</param>
		/// <returns>
		/// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
		/// </returns>
		public bool Equals(KeyedCollectionItem<TKey> other)
		{
			// Cast to object so the null test does not call the overloaded ==, which itself calls
			// Equals.
			if ((object)other == null)
				return false;

			return this.Item.Equals(other.Item);
		}
		#endregion
	}
}
