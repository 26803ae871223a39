using System.Windows.Forms;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// Help topic types
    /// </summary>
    public sealed class HelpTopic
    {
        /// <summary>
        /// Help file name
        /// </summary>
        public const string FILE = "SydaTo.chm";
        /// <summary>
        /// Options form help topic
        /// </summary>
        public const string OPTIONS_DLG_ID = "001";
        /// <summary>
        /// Sort form help topic
        /// </summary>
        public const string SORT_DLG_ID = "002";
        /// <summary>
        /// Filter form help topic
        /// </summary>
        public const string FILTER_DLG_ID = "003";
        /// <summary>
        /// Find forms help topic
        /// </summary>
        public const string FIND_DLG_ID = "004";
        /// <summary>
        /// Merge form help topic
        /// </summary>
        public const string MERGE_DLG_ID = "005";
    }
}
