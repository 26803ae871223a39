using System;

namespace DALTALIX.Collections.Generic
{
    /// <summary> Base class that is sortable within a <see cref="ISortedKeyCollectionItem{TKey}"/>. </summary>
    /// 
    public interface ISortedKeyCollectionItem<TSortKey, TKey> : IKeyedCollectionItem<TKey> 
        where TSortKey : IComparable, IComparable<TSortKey>
        where TKey : IEquatable<TKey>
    {
        /// <summary> The key to sort on. </summary>
        /// 
		TSortKey SortKey { get; }
    }
}
