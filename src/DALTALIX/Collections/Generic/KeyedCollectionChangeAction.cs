using System.Linq;

namespace DALTALIX.Collections.Generic
{
    /// <summary> The change action triggered by the collection. </summary>
    /// 
    public enum KeyedCollectionChangeAction
    {
        /// <summary> An item added to the collection. </summary>
        Add,
        /// <summary> An item inserted into the collection. </summary>
        Insert,
        /// <summary> An item remove from the collection. </summary>
        Remove,
        /// <summary> The collection was cleared. </summary>
        Clear,
        /// <summary> An item within the collection was replaced. </summary>
        Replace
    }
}
