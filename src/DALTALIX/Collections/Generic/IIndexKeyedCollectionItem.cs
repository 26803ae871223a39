using System;

namespace DALTALIX.Collections.Generic
{
	/// <summary> Base class that is insertable by a index within a <see cref="IKeyedCollectionItem{TKey}"/>. </summary>
	/// 
	public interface IIndexKeyedCollectionItem<TIndexKey, TKey>  : IKeyedCollectionItem<TKey> 
		where TIndexKey : IEquatable<TIndexKey>
		where TKey : IEquatable<TKey>
	{
		
		/// <summary> The index to key value. </summary>
		/// 
		TIndexKey IndexKey { get; }

	}  // End of Interface IIndexKeyedCollectionItem.
}
