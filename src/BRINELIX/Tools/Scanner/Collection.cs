using System.Collections.Generic;

namespace BRINELIX.Tools.Scanner
{
    #region Generic NoThrowTKeyCollection<TItem>
    /// <summary>
    /// Collection keyed off a String.  
    /// </summary>
    public class NoThrowStringKeyCollection<TItem> : DALTALIX.Collections.Generic.NoThrowKeyedCollection<string, TItem>, IZESComboBoxCellItemCollection where TItem : class, System.IEquatable<TItem>, DALTALIX.Collections.Generic.IKeyedCollectionItem<string>
    {          
        /// <summary>
        /// Constructor for the No Throw collection
        /// </summary>
        public NoThrowStringKeyCollection(): base() { }
        /// <summary>
        /// Constructor for the No Throw collection held by an owner
        /// </summary>
        public NoThrowStringKeyCollection(object owner): base(owner) { }

        /// <summary>
        /// Searches for the specified Predicate and returns the zero-based index of the first occurrence within the entire List<>
        /// </summary>
        /// <param name="match">The System.Predicate delegate that defines the conditions of the element to search for.</param>
        /// <returns>The zero-based index of the first occurrence of an element that matches the conditions defined by match, if found; otherwise, –1.</returns>
        public int FindIndex(System.Predicate<object> match)
        {
            // The count is read once before the loop, so items added by the predicate are not
            // visited.
            int len = List.Count;
            for (int i = 0; i < len; i++)
            {
                // The predicate is given each item as an object, so callers must cast it
                // themselves.
                if (match(List[i]))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Determines the index of a specific item in the collection.
        /// </summary>
        /// <typeparam name="TItem">The type of the elements in the collection.</typeparam>
        /// <param name="item">The System.Object to locate in the System.Collections.Generic.List<>.</param>
        /// <returns>The index of item if found in the list; otherwise, -1.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if item passed cannot be null.</exception>
        public int IndexOf(object item)
        {
            // Null is rejected here; an object of any other type becomes null through the as cast
            // and goes on to the base lookup.
            if (item == null)
                throw new System.ArgumentNullException("item", "Item cannot be null.");

            // This forwards to the typed IndexOf of NoThrowKeyedCollection, so what a mismatched
            // type returns depends on that base.
            return base.IndexOf(item as TItem);
        }
    }
    #endregion

    #region Generic BYTEKeyCollection<TItem>
    /// <summary>
    /// Collection keyed off a Byte.  
    /// </summary>
    public class NoThrowByteKeyCollection<TItem> : DALTALIX.Collections.Generic.NoThrowKeyedCollection<byte, TItem>, IZESComboBoxCellItemCollection where TItem : class, System.IEquatable<TItem>, DALTALIX.Collections.Generic.IKeyedCollectionItem<byte>
    {
        /// <summary>
        /// Constructor for the No Throw collection
        /// </summary>
        public NoThrowByteKeyCollection(): base() { }
        /// <summary>
        /// Constructor for the No Throw collection held by an owner
        /// </summary>
        public NoThrowByteKeyCollection(object owner): base(owner) { }

        /// <summary>
        /// Searches for the specified Predicate and returns the zero-based index of the first occurrence within the entire List<>
        /// </summary>
        /// <param name="match">The System.Predicate delegate that defines the conditions of the element to search for.</param>
        /// <returns>The zero-based index of the first occurrence of an element that matches the conditions defined by match, if found; otherwise, –1.</returns>
        public int FindIndex(System.Predicate<object> match)
        {
            // The count is read once before the loop, so items added by the predicate are not
            // visited.
            int len = List.Count;
            for (int i = 0; i < len; i++)
            {
                // The predicate is given each item as an object, so callers must cast it
                // themselves.
                if (match(List[i]))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Determines the index of a specific item in the collection.
        /// </summary>
        /// <typeparam name="TItem">The type of the elements in the collection.</typeparam>
        /// <param name="item">The System.Object to locate in the System.Collections.Generic.List<>.</param>
        /// <returns>The index of item if found in the list; otherwise, -1.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if item passed cannot be null.</exception>
        public int IndexOf(object item)
        {
            // Null is rejected here; an object of any other type becomes null through the as cast
            // and goes on to the base lookup.
            if (item == null)
                throw new System.ArgumentNullException("item", "Item cannot be null.");

            // This forwards to the typed IndexOf of NoThrowKeyedCollection, so what a mismatched
            // type returns depends on that base.
            return base.IndexOf(item as TItem);
        }
    }
    #endregion

    #region Generic UINTKeyCollection<TItem>
    /// <summary>
    /// Collection keyed off a UInt32.  
    /// </summary>
    public class NoThrowUIntKeyCollection<TItem> : DALTALIX.Collections.Generic.NoThrowKeyedCollection<uint, TItem>, IZESComboBoxCellItemCollection where TItem : class, System.IEquatable<TItem>, DALTALIX.Collections.Generic.IKeyedCollectionItem<uint>
    {
        /// <summary>
        /// Constructor for the No Throw collection
        /// </summary>
        public NoThrowUIntKeyCollection(): base() { }
        /// <summary>
        /// Constructor for the No Throw collection held by an owner
        /// </summary>
        public NoThrowUIntKeyCollection(object owner): base(owner) { }

        /// <summary>
        /// Searches for the specified Predicate and returns the zero-based index of the first occurrence within the entire List<>
        /// </summary>
        /// <param name="match">The System.Predicate delegate that defines the conditions of the element to search for.</param>
        /// <returns>The zero-based index of the first occurrence of an element that matches the conditions defined by match, if found; otherwise, –1.</returns>
        public int FindIndex(System.Predicate<object> match)
        {
            // The count is read once before the loop, so items added by the predicate are not
            // visited.
            int len = List.Count;
            for (int i = 0; i < len; i++)
            {
                // The predicate is given each item as an object, so callers must cast it
                // themselves.
                if (match(List[i]))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Determines the index of a specific item in the collection.
        /// </summary>
        /// <typeparam name="TItem">The type of the elements in the collection.</typeparam>
        /// <param name="item">The System.Object to locate in the System.Collections.Generic.List<>.</param>
        /// <returns>The index of item if found in the list; otherwise, -1.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if item passed cannot be null.</exception>
        public int IndexOf(object item)
        {
            // Null is rejected here; an object of any other type becomes null through the as cast
            // and goes on to the base lookup.
            if (item == null)
                throw new System.ArgumentNullException("item", "Item cannot be null.");

            // This forwards to the typed IndexOf of NoThrowKeyedCollection, so what a mismatched
            // type returns depends on that base.
            return base.IndexOf(item as TItem);
        }
    }
    #endregion

    #region Generic USHORTKeyCollection<TItem>
    /// <summary>
    /// Collection keyed off a UShort.  
    /// </summary>
    public class NoThrowUShortKeyCollection<TItem> : DALTALIX.Collections.Generic.NoThrowKeyedCollection<ushort, TItem>, IZESComboBoxCellItemCollection where TItem : class, System.IEquatable<TItem>, DALTALIX.Collections.Generic.IKeyedCollectionItem<ushort>
    {
        /// <summary>
        /// Constructor for the No Throw collection
        /// </summary>
        public NoThrowUShortKeyCollection(): base() { }
        /// <summary>
        /// Constructor for the No Throw collection held by an owner
        /// </summary>
        public NoThrowUShortKeyCollection(object owner): base(owner) { }

        /// <summary>
        /// Searches for the specified Predicate and returns the zero-based index of the first occurrence within the entire List<>
        /// </summary>
        /// <param name="match">The System.Predicate delegate that defines the conditions of the element to search for.</param>
        /// <returns>The zero-based index of the first occurrence of an element that matches the conditions defined by match, if found; otherwise, –1.</returns>
        public int FindIndex(System.Predicate<object> match)
        {
            // The count is read once before the loop, so items added by the predicate are not
            // visited.
            int len = List.Count;
            for (int i = 0; i < len; i++)
            {
                // The predicate is given each item as an object, so callers must cast it
                // themselves.
                if (match(List[i]))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Determines the index of a specific item in the collection.
        /// </summary>
        /// <typeparam name="TItem">The type of the elements in the collection.</typeparam>
        /// <param name="item">The System.Object to locate in the System.Collections.Generic.List<>.</param>
        /// <returns>The index of item if found in the list; otherwise, -1.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if item passed cannot be null.</exception>
        public int IndexOf(object item)
        {
            // Null is rejected here; an object of any other type becomes null through the as cast
            // and goes on to the base lookup.
            if (item == null)
                throw new System.ArgumentNullException("item", "Item cannot be null.");

            // This forwards to the typed IndexOf of NoThrowKeyedCollection, so what a mismatched
            // type returns depends on that base.
            return base.IndexOf(item as TItem);
        }
    }
    #endregion

    #region Generic ULONGKeyCollection<TItem>
    /// <summary>
    /// Collection keyed off a UInt64.  
    /// </summary>
    public class NoThrowULongKeyCollection<TItem> : DALTALIX.Collections.Generic.NoThrowKeyedCollection<ulong, TItem>, IZESComboBoxCellItemCollection where TItem : class, System.IEquatable<TItem>, DALTALIX.Collections.Generic.IKeyedCollectionItem<ulong>
    {
        /// <summary>
        /// Constructor for the No Throw collection
        /// </summary>
        public NoThrowULongKeyCollection(): base() { }
        /// <summary>
        /// Constructor for the No Throw collection held by an owner
        /// </summary>
        public NoThrowULongKeyCollection(object owner): base(owner) { }

        /// <summary>
        /// Searches for the specified Predicate and returns the zero-based index of the first occurrence within the entire List<>
        /// </summary>
        /// <param name="match">The System.Predicate delegate that defines the conditions of the element to search for.</param>
        /// <returns>The zero-based index of the first occurrence of an element that matches the conditions defined by match, if found; otherwise, –1.</returns>
        public int FindIndex(System.Predicate<object> match)
        {
            // The count is read once before the loop, so items added by the predicate are not
            // visited.
            int len = List.Count;
            for (int i = 0; i < len; i++)
            {
                // The predicate is given each item as an object, so callers must cast it
                // themselves.
                if (match(List[i]))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Determines the index of a specific item in the collection.
        /// </summary>
        /// <typeparam name="TItem">The type of the elements in the collection.</typeparam>
        /// <param name="item">The System.Object to locate in the System.Collections.Generic.List<>.</param>
        /// <returns>The index of item if found in the list; otherwise, -1.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if item passed cannot be null.</exception>
        public int IndexOf(object item)
        {
            // Null is rejected here; an object of any other type becomes null through the as cast
            // and goes on to the base lookup.
            if (item == null)
                throw new System.ArgumentNullException("item", "Item cannot be null.");

            // This forwards to the typed IndexOf of NoThrowKeyedCollection, so what a mismatched
            // type returns depends on that base.
            return base.IndexOf(item as TItem);
        }
    }
    #endregion

    /// <summary>
    /// Utility
    /// </summary>
    public class SupportedLanguage
    {
        /// <summary>
        /// Assigned LCID from OS
        /// </summary>
        public int LCID;
        /// <summary>
        /// The language name
        /// </summary>
        public string Language;

        /// <summary>
        /// Constructor for SupportedLanguage
        /// </summary>
        /// <param name="lcid">The id associated with the language name.</param>
        /// <param name="language">The name of the language matching the resource id.</param>
        public SupportedLanguage(int lcid, string language)
        {
            // Both values are stored as given, with no check for range or null.
            this.LCID = lcid;
            this.Language = language;
        }
    }
}
