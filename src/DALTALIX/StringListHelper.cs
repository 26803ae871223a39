using System;
using System.Collections.Generic;

namespace DALTALIX
{
    /// <summary>
    /// Helper functions for lists of strings
    /// </summary>
    public class StringListHelper
    {
        // see if a string is in a list
        public static bool InList(List<string> list, string value, bool bCaseInsensitive)
        {
            bool bFound = false;
            foreach (string comp in list)
            {
                // Comparison uses the current culture. A null value matches only a null entry, and
                // an empty list returns false.
                if (String.Compare(value, comp, bCaseInsensitive) == 0)
                {
                    bFound = true;
                    break;
                }
            }
            return bFound;
        }
        // See if a string is in a list case insensitive
        public static bool InList(List<string> list, string value)
        {
            return InList(list, value, true);
        }
        // copy a list
        public static List<string> Copy(List<string> source)
        {
            // This is a shallow copy; later adds or removes on either list do not affect the
            // other.
            List<string> dest = new List<string>();
            foreach (string comp in source)
                dest.Add(comp);
            return dest;
        }
    }
}
