/*
 * Pairs an integer tag with its description text; both are set once, in the constructor.
 */
namespace USBLib
{
    public class TagItem
    {
        public TagItem(int tag, string desc)
        {
            this.Tag = tag;
            this.Description = desc;
        }
        public int Tag { get; private set; }
        public string Description { get; private set; }
    }
}
