/*
 * Interface for a collection addressed both by position and by key. TKey must be equatable, and
 * items must be reference types that are equatable and carry their own Key. Members cover lookup,
 * indexing, insertion and removal, and Owner holds an arbitrary object.
 */
using System;
using System.Collections.Generic;

namespace DALTALIX.Collections.Generic
{
    /// <summary> A keyed collection whose members do not throw on missing keys. </summary>
    /// 
    public interface INoThrowKeyedCollection<TKey, TItem>
        where TKey : IEquatable<TKey>
        where TItem : class, IEquatable<TItem>, IKeyedCollectionItem<TKey>
    {
        TItem this[int index] { get; set; }

        TItem this[TKey key] { get; set; }

        object Owner { get; set; }

        ICollection<TKey> Keys { get; }

        void Add(TItem item);

        void Clear();

        bool Contains(TItem item);

        bool Contains(TKey key);

        int IndexOf(TKey key);

        int IndexOf(TItem item);

        void Insert(int index, TItem item);

        bool Remove(TItem item);

        void RemoveAt(int index);
    }
}
