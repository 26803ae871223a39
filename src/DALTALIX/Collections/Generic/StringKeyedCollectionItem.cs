/*
 * Binds KeyedCollectionItem to string keys, passing the given string to its constructor.
 */
namespace DALTALIX.Collections.Generic
{
  public class StringKeyedCollectionItem : KeyedCollectionItem<string>
  {
    public StringKeyedCollectionItem(string item)
      : base(item)
    {
    }
  }
}
