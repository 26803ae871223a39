using System.Collections.Generic;
using System.ComponentModel;

namespace DALTALIX.Collections.Generic
{
	/// <summary>
	/// Describes a change that a <see cref="NoThrowKeyedCollection{TKey, TItem}"/> is about to make.
	/// Setting Cancel in a handler stops the collection from making the change.
	/// </summary>
	public class KeyedCollectionChangeEventArgs<TItem> : CancelEventArgs
	{
		public KeyedCollectionChangeEventArgs(KeyedCollectionChangeAction action)
			: this(action, -1, 0)
		{
		}

		public KeyedCollectionChangeEventArgs(KeyedCollectionChangeAction action, int index, TItem item)
			: this(action, index, 1)
		{
			this.Item = item;
		}

		public KeyedCollectionChangeEventArgs(KeyedCollectionChangeAction action, int index, int count)
		{
			this.Action = action;
			this.Index = index;
			this.Count = count;
		}

		/// <summary>
		/// Count is taken from the items only when they are an ICollection; otherwise it stays 0.
		/// </summary>
		public KeyedCollectionChangeEventArgs(KeyedCollectionChangeAction action, int index, IEnumerable<TItem> items)
			: this(action, index, (items is ICollection<TItem>) ? ((ICollection<TItem>)items).Count : 0)
		{
			this.Items = items;
		}

		public KeyedCollectionChangeAction Action { get; private set; }

		/// <summary>The list position of the change; -1 when the whole collection is cleared.</summary>
		public int Index { get; private set; }

		public int Count { get; private set; }

		public TItem Item { get; private set; }

		public IEnumerable<TItem> Items { get; private set; }
	}
}
