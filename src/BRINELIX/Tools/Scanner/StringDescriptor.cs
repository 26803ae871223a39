namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// One USB string descriptor in one language: the text with the LCID and language name it was
    /// read in (or imported with).
    /// </summary>
    public class StringDescriptor
    {
        private string _value;
        private int _lcid;
        private string _language;

        /// <summary>
        /// The empty descriptor for a language: its value is an empty string, never null.
        /// </summary>
        /// <param name="language">The language the descriptor stands for.</param>
        public StringDescriptor(SupportedLanguage language)
            : this(string.Empty, language)
        {
        }

        /// <summary>
        /// A descriptor read from a device in one of the supported languages.
        /// </summary>
        /// <param name="value">The string read.</param>
        /// <param name="language">The language it was read in.</param>
        public StringDescriptor(string value, SupportedLanguage language)
            : this(value, language.LCID, language.Language)
        {
        }

        /// <summary>
        /// A descriptor with its language given as LCID and name (as stored in a report).
        /// </summary>
        /// <param name="value">The string.</param>
        /// <param name="lcid">The LCID of its language.</param>
        /// <param name="language">The name of its language.</param>
        public StringDescriptor(string value, int lcid, string language)
        {
            _value = value;
            _lcid = lcid;
            _language = language;
        }

        /// <summary>
        /// The string.
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// The LCID of the string's language.
        /// </summary>
        public int LCID
        {
            get { return _lcid; }
        }

        /// <summary>
        /// The name of the string's language.
        /// </summary>
        public string Language
        {
            get { return _language; }
        }
    }
}
