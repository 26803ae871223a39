using System;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// A named value for list and combo boxes. It shows its name and is equal to another item with
    /// the same value or to the bare value itself, so a list can select an entry by its value.
    /// </summary>
    public class ListBoxItem<T> : IEquatable<T> where T : IComparable
    {
        public ListBoxItem(string name, T item)
        {
            Name = name;
            Item = item;
        }

        public T Item { get; private set; }

        public string Name { get; private set; }

        public bool Equals(T other)
        {
            return object.Equals(Item, other);
        }

        public override bool Equals(object obj)
        {
            ListBoxItem<T> other = obj as ListBoxItem<T>;
            if (other != null)
                return Equals(other.Item);

            return (obj is T && Equals((T)obj));
        }

        public override int GetHashCode()
        {
            return (Item != null ? Item.GetHashCode() : 0);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
