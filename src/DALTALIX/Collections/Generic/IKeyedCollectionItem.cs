using System;

namespace DALTALIX.Collections.Generic
{
    /// <summary> Base class for all items contained in a <see cref="IKeyedCollectionItem{TKey}"/>. </summary>
    /// 
    public interface IKeyedCollectionItem<TKey>
        where TKey : IEquatable<TKey>
    {
        /// <summary> The key identifier. </summary>
        /// 
        TKey Key { get; }

    }
}
