using System;
using System.Collections.Generic;
using System.Text;

namespace DALTALIX
{
    /// <summary>
    /// A Tag to string converter
    /// </summary>
    public class TagList
    {
        private int m_tag;
        private string m_description;

        /// <summary>
        /// List member constructor
        /// </summary>
        /// <param name="tag">tag id for the member</param>
        /// <param name="description">tag name for the member</param>
        public TagList(int tag, string description)
        {
            m_tag = tag;
            m_description = description;
        }
		/// <summary>
		/// Get the list member id
		/// </summary>
		public int Tag
        {
            get { return m_tag; }
        }
		/// <summary>
		/// The member tag name
		/// </summary>
        public string Description
        {
            get { return m_description; }
        }

        /// <summary>
        /// Find the tag string declaration from the list
        /// </summary>
        /// <param name="list">The string to tag dictionary to look through</param>
        /// <param name="tag">tag id to find</param>
        /// <returns>The list member that is found</returns>
        public static string FindWithDefault(TagList[] list, int tag)
        {
            foreach (TagList tl in list)
                if (tl.Tag == tag)
                    return tl.Description;

            return String.Format("Unknown: 0x{0:x}", tag);
        }

        /// <summary>
        /// Find the tag string declaration from the list
        /// </summary>
        /// <param name="list">The string to tag dictionary to look through</param>
        /// <param name="tag">tag id to find</param>
        /// <returns>The list member that is found</returns>
        public static string Find(TagList[] list, int tag)
        {
            foreach (TagList tl in list)
                if (tl.Tag == tag)
                    return tl.Description;

            return null;
        }

        /// <summary>
        /// Find the tag string declaration from the list
        /// </summary>
        /// <param name="list">The string to tag dictionary to look through</param>
        /// <param name="description">string to find</param>
        /// <param name="defaultTag">tag id to return if not found</param>
        /// <returns>The list member that is found</returns>
        public static int Find(TagList[] list, string description, int defaultTag)
        {
            foreach (TagList tl in list)
                if (String.Compare(tl.Description, description, true) == 0)
                    return tl.Tag;

            return defaultTag;
        }

        /// <summary>
        /// Turn a tag of bits into a string
        /// </summary>
        /// <param name="tag">Tag bits to decode</param>
        /// <returns>String representing the bits</returns>
        public static string Mask(TagList[] list, int tag)
        {
            StringBuilder sb = new StringBuilder();
            int bitmask = 0x00;
            if (tag == 0)
                sb.Append("None");
            else
            {
                foreach (TagList tm in list)
                {
                    if ((tm.Tag & tag) != 0)
                    {
                        bitmask |= tm.Tag;
                        if (sb.Length != 0)
                            sb.AppendFormat(" | {0}", tm.Description);
                        else
                            sb.AppendFormat("{0}", tm.Description);
                    }
                }
                // and the rest of the bits that are not defined in the pairs
                if (bitmask != tag)
                {
                    if ( sb.Length != 0)
                        sb.AppendFormat(" | 0x{0:x}", (tag & (~bitmask)));
                    else
                        sb.AppendFormat("0x{0:x}", (tag & (~bitmask)));
                }
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// A Tag to string converter
    /// </summary>
    public class TagRangeList
    {
        private int m_startTag;
        private int m_endTag;
        private string m_description;

        // Tag value
        public TagRangeList(int startTag, int endTag, string description)
        {
            m_startTag = startTag;
            m_endTag = endTag;
            m_description = description;
        }

        /// <summary>
        /// The Starting tag in the range
        /// </summary>
        public int StartTag
        {
            get { return m_startTag; }
        }

        /// <summary>
        /// The ending tag in the range
        /// </summary>
        public int EndTag
        {
            get { return m_endTag; }
        }

        /// <summary>
        /// the description of the tags in the Range
        /// </summary>
        public string Description
        {
            get { return m_description; }
        }

        // Find a member in the tag list
        public static string Find(TagRangeList[] list, int tag)
        {
            foreach (TagRangeList tl in list)
                if (tag >= tl.StartTag && tag <= tl.EndTag)
                    return tl.Description;

            return null;
        }
    }

    /// <summary>
    /// A Tag to tag converter
    /// </summary>
    public class Translation
    {
        private int m_tag1;
        private int m_tag2;
        private string m_description;

        // Tag value
        public Translation(int tag1, int tag2, string description)
        {
            m_tag1 = tag1;
            m_tag2 = tag2;
            m_description = description;
        }

        public int Tag1
        {
            get { return m_tag1; }
        }

        public int Tag2
        {
            get { return m_tag2; }
        }

        public string Description
        {
            get { return m_description; }
        }

        // Find a member in the tag list
        public static Translation Find(Translation[] list, int tag1)
        {
            foreach (Translation tl in list)
                if (tl.Tag1 == tag1)
                    return tl;

            return null;
        }
        
        // Find a member in the tag list
        public static Translation Reverse(Translation[] list, int tag2)
        {
            foreach (Translation tl in list)
                if (tl.Tag2 == tag2)
                    return tl;

            return null;
        }

        // Find a member in the tag list
        public static Translation Find(Translation[] list, string description)
        {
            foreach (Translation tl in list)
                if (String.Compare(tl.Description, description, true) == 0)
                    return tl;

            return null;
        }
    }

    /// <summary>
    /// A Tag to tag converter
    /// </summary>
    public class StringTranslation
    {
        private string m_tag1;
        private string m_tag2;
        private int m_value;

        // Tag value
        public StringTranslation(string tag1, string tag2, int valueTag)
        {
            m_tag1 = tag1;
            m_tag2 = tag2;
            m_value = valueTag;
        }

        public string Tag1
        {
            get { return m_tag1; }
        }

        public string Tag2
        {
            get { return m_tag2; }
        }

        public int ValueTag
        {
            get { return m_value; }
        }

        // Find a member in the tag list
        public static StringTranslation Find(StringTranslation[] list, string tag1)
        {
            foreach (StringTranslation tl in list)
                if (String.Compare(tl.Tag1, tag1, true) == 0)
                    return tl;
            return null;
        }

        // Find a member in the tag list
        public static StringTranslation Find(StringTranslation[] list, int valueTag)
        {
            foreach (StringTranslation tl in list)
                if (valueTag == tl.ValueTag)
                    return tl;
            return null;
        }

        // Find a member in the tag list
        public static StringTranslation Find(StringTranslation[] list, string tag1, string defaultTag)
        {
            StringTranslation defaultTranslation = null;
            foreach (StringTranslation tl in list)
            {
                if (tag1 == tl.Tag1)
                    return tl;
                else if (defaultTranslation == null && defaultTag == tl.Tag1)
                    defaultTranslation = tl;
            }
            return defaultTranslation;
        }
        
        // Find a member in the tag list
        public static StringTranslation Reverse(StringTranslation[] list, string tag2)
        {
            foreach (StringTranslation tl in list)
                if (String.Compare(tl.Tag2, tag2, true) == 0)
                    return tl;

            return null;
        }
    }

    /// <summary>
    /// Build config helper
    /// </summary>
	public class Build
	{
        /// <summary>
        /// The Build is obfuscated
        /// </summary>
        /// <returns>(bool) True if it is; False if not</returns>
		public static bool IsObfuscated()
		{
            // Check for my class definition
            if (String.Compare(typeof(ObfuscatedBuild).Name, "ObfuscatedBuild") != 0)
                return true;

            // If the name match, then it is not obfuscated
			return false;
		}
		/// <summary>
		/// The Build is a release build (this defined as non-Debug, and non-Obfuscated)
		/// </summary>
        /// <returns>(bool) True if it is; False if not</returns>
		public static bool IsRelease()
		{
            // if Debug, no
            if (IsDebug()) return false;
    		// if Obfuscated, no
    		if (IsObfuscated()) return false;
    		// otherwise return true
    		return true;
		}
		/// <summary>
		/// The Build is a Debug
		/// </summary>
        /// <returns>(bool) True if it is; False if not</returns>
		public static bool IsDebug()
		{
	#if DEBUG
			return true;
	#endif
			return false;
		}

        // Private class used to detect obfuscation build type
        private class ObfuscatedBuild { }
	}
}
