using System;
using System.IO;
using System.Xml;

namespace DALTALIX
{
    /// <summary>
    /// XML Object Serialization help methods.
    /// </summary>
	public static class XmlHelper
	{
		// Unicode byte order mark - http://en.wikipedia.org/wiki/Byte_order_mark 
		// By default, .NET XML reading fails when a BOM is present
		public const char UNICODE_BOM = '\uFEFF';

		// XML schema constants
        public const string XML_ATTR_XMLNS = "xmlns";
        public const string NS_XSI_URI = @"http://www.w3.org/2001/XMLSchema-instance";
        public const string NS_XSI = "xsi";
        public const string NS_TYPE = "type";
        public const string NS_XSI_PREFIX = NS_XSI + ":";
        public const string NS_XSI_TYPE = NS_XSI_PREFIX + NS_TYPE;
        public const string NS_ESM_URI = @"http://www.novell.com/XSD/DALTALIX/Reporting";
        public const string NS_ESM = "esm";
        public const string NS_ESM_PREFIX = NS_ESM + ":";

        // ESM progress report values
		public const string XML_ESM_REPORT_GROUP = "ESMReportGroup";
		public const string XML_ESM_REPORT = "ESMReport";
        public const string XML_ATTR_REPORT_DATE = "ReportDate";
        public const string XML_ATTR_REPORT_GROUP = "ReportGroup";
		public const string XML_ATTR_SOURCE = "Source";
		public const string XML_ATTR_VERSION = "Version";

        // Xml Date format (Not using default “U” because it does not return UTC time)
        public const string XML_DATE_FORMAT = "yyyy-MM-ddTHH:mm:ss%K";

        // Xml formatter for dates
        public static System.Globalization.DateTimeFormatInfo XmlDateFormatter
        {
            get
            {
                // A new instance is made on every get, so no caller can change the separators
                // another caller sees. A fresh DateTimeFormatInfo is culture-independent. Only
                // TimeSeparator is used by XML_DATE_FORMAT, since '-' in a custom format is a
                // literal.
                System.Globalization.DateTimeFormatInfo formatter = new System.Globalization.DateTimeFormatInfo();
                formatter.TimeSeparator = ":";
                formatter.DateSeparator = "-";
                return formatter;
            }
        }

		/// <summary>
		/// Returns the DateTime.Now statically
		/// </summary>
		/// <returns>Date converted to string parseable by XmlConvert.ToDateTime</returns>
        public static string ToXmlDateTime()
        {
            // DateTime.Now has Kind Local, so the result always ends with the machine's UTC
            // offset.
            return ToXmlDateTime(System.DateTime.Now);
        }

		/// <summary>
		/// Converts DateTime to string parseable by XmlConvert.ToDateTime
		/// </summary>
		/// <param name="date">System.DateTime: date to convert to string</param>
		/// <returns>Date converted to string parseable by XmlConvert.ToDateTime</returns>
        public static string ToXmlDateTime(System.DateTime date)
        {
            // The ':' in XML_DATE_FORMAT is the time separator placeholder. %K depends on
            // date.Kind: Utc appends "Z", Local appends the offset such as "+02:00", and
            // Unspecified appends nothing.
            return date.ToString(XML_DATE_FORMAT, XmlDateFormatter);
        }

        /// <summary>
        /// Constructs a NameSpaceManager for use with the XML DOM, Xpath, and searching
        /// </summary>
        /// <param name="doc">System.Xml.XmlDocument: The XML DOM</param>
        /// <param name="xmlnsManager">System.Xml.XmlNamespaceManager: The constructed Name Space Manager</param>
        public static void GetNameSpaceMgr(XmlDocument doc, out XmlNamespaceManager xmlnsManager)
        {
            // The manager shares the document's NameTable, so it is only valid for XPath on this
            // doc. The prefixes xsi and esm used in queries match by URI, whatever prefixes the
            // document itself uses.
            xmlnsManager = new System.Xml.XmlNamespaceManager(doc.NameTable);
            xmlnsManager.AddNamespace(XmlHelper.NS_XSI, XmlHelper.NS_XSI_URI);
            xmlnsManager.AddNamespace(XmlHelper.NS_ESM, XmlHelper.NS_ESM_URI);
        }

        /// <summary>
        /// Adds an element to the XML Document with content
        /// </summary>
        /// <param name="tagName">string: name of the element</param>
        /// <param name="textContent">string: of the text data of the element</param>
        /// <param name="parent">XmlNode: parent of the element</param>
        /// <param name="namespaceURI">string: Namespace for the element</param>
        /// <returns></returns>
        public static XmlNode AddElement(string tagName, string textContent, XmlNode parent, string namespaceURI)
        {
            // parent must be a node inside a document. An XmlDocument's own OwnerDocument is null,
            // so passing the document itself throws NullReferenceException.
            XmlNode tag = parent.OwnerDocument.CreateElement(tagName, namespaceURI);
            parent.AppendChild(tag);
            // A null textContent leaves the element with no children; an empty string still adds
            // an empty text node.
            if ( textContent != null )
            {
                tag.AppendChild(parent.OwnerDocument.CreateTextNode(textContent));
            }
            return tag;
        }

        /// <summary>
        /// Adds an element to the XML Document with content
        /// </summary>
        /// <param name="tagName">string: name of the element</param>
        /// <param name="textContent">string: of the text data of the element</param>
        /// <param name="parent">XmlNode: parent of the element</param>
        /// <returns></returns>
        public static XmlNode AddElement(string tagName, string textContent, XmlNode parent)
        {
            // The element is created in no namespace, even under a parent with a default
            // namespace. Saving then writes xmlns="" on it.
            XmlNode tag = parent.OwnerDocument.CreateElement(tagName);
            parent.AppendChild(tag);
            if ( textContent != null )
            {
                tag.AppendChild(parent.OwnerDocument.CreateTextNode(textContent));
            }
            return tag;
        }

        /// <summary>
        /// Adds an attribute to the XML Document with content
        /// </summary>
        /// <param name="attributeName">string: name of the attribute</param>
        /// <param name="textContent">string: of the data of the element</param>
        /// <param name="parent">XmlNode: parent of the element</param>
        /// <returns>The attribute added</returns>
        public static XmlNode AddAttribute(string attributeName, string textContent, XmlNode parent)
        {
            XmlAttribute attribute = parent.OwnerDocument.CreateAttribute(attributeName);
            attribute.Value = textContent;
            // Append replaces an attribute of the same name already on parent rather than adding a
            // second one. parent must be an element, since other node types have no attribute
            // collection.
            parent.Attributes.Append(attribute);
            return attribute;
        }

        /// <summary>
        /// Adds an attribute written as an Int to the XML Document with content
        /// </summary>
        /// <param name="attributeName">string: name of the attribute</param>
        /// <param name="content">Int: of the data of the attribute</param>
        /// <param name="parent">XmlNode: parent of the element</param>
        /// <returns>The attribute added</returns>
        public static XmlNode AddAttributeAsInt(string attributeName, int content, XmlNode parent)
        {
            // ToString uses the current culture, as does Convert in the matching reader. For
            // integers the only culture-sensitive part is the negative sign.
            return AddAttribute(attributeName, content.ToString(), parent);
        }

        /// <summary>
        /// Adds an attribute written as an UInt to the XML Document with content
        /// </summary>
        /// <param name="attributeName">string: name of the attribute</param>
        /// <param name="content">UInt: of the data of the attribute</param>
        /// <param name="parent">XmlNode: parent of the element</param>
        /// <returns>The attribute added</returns>
        public static XmlNode AddAttributeAsUInt(string attributeName, uint content, XmlNode parent)
        {
            return AddAttribute(attributeName, content.ToString(), parent);
        }

        /// <summary>
        /// Adds an attribute written as a Long to the XML Document with content
        /// </summary>
        /// <param name="attributeName">string: name of the attribute</param>
        /// <param name="content">Long: of the data of the attribute</param>
        /// <param name="parent">XmlNode: parent of the element</param>
        /// <returns>The attribute added</returns>
        public static XmlNode AddAttributeAsLong(string attributeName, Int64 content, XmlNode parent)
        {
            return AddAttribute(attributeName, content.ToString(), parent);
        }

        /// <summary>
        /// Adds an attribute written as a UInt64 to the XML Document with content
        /// </summary>
        /// <param name="attributeName">string: name of the attribute</param>
        /// <param name="content">Long: of the data of the attribute</param>
        /// <param name="parent">XmlNode: parent of the element</param>
        /// <returns>The attribute added</returns>
        public static XmlNode AddAttributeAsUInt64(string attributeName, UInt64 content, XmlNode parent)
        {
            return AddAttribute(attributeName, content.ToString(), parent);
        }

        /// <summary>
        /// Adds an attribute written as a Int64 to the XML Document with content
        /// </summary>
        /// <param name="attributeName">string: name of the attribute</param>
        /// <param name="content">Int64: of the data of the attribute</param>
        /// <param name="parent">XmlNode: parent of the element</param>
        /// <returns>The attribute added</returns>
        public static XmlNode AddAttributeAsInt64(string attributeName, Int64 content, XmlNode parent)
        {
            return AddAttribute(attributeName, content.ToString(), parent);
        }

        /// <summary>
        /// Adds an attribute written as a Bool to the XML Document with content
        /// </summary>
        /// <param name="attributeName">string: name of the attribute</param>
        /// <param name="content">Bool: of the data of the attribute</param>
        /// <param name="parent">XmlNode: parent of the element</param>
        /// <returns>The attribute added</returns>
        public static XmlNode AddAttributeAsBool(string attributeName, bool content, XmlNode parent)
        {
            // Lowercase "true"/"false" is the XML Schema boolean spelling, whereas bool.ToString
            // would write "True". ReadAttributeAsBool accepts both.
            if (content)
                return AddAttribute(attributeName, "true", parent);
            else
                return AddAttribute(attributeName, "false", parent);
        }

        /// <summary>
        /// Adds a tag list attribute written as a string to the XML Document with content
        /// </summary>
        /// <param name="list">TagList[]: list of tags to look up string for value in</param>
        /// <param name="attributeName">string: name of the attribute</param>
        /// <param name="content">Int: of the data of the attribute</param>
        /// <param name="parent">XmlNode: parent of the element</param>
        /// <returns>The attribute added</returns>
        public static XmlNode AddAttributeAsTag(DALTALIX.TagList[] list, string attributeName, int content, XmlNode parent)
        {
            // desc is null when content has no entry in list, and that null is what is passed on
            // as the attribute value.
            string desc = TagList.Find(list, content);
            return AddAttribute(attributeName, desc, parent);
        }

        /// <summary>
        /// Adds a date attribute written in XML Date Time format to the XML Document with content
        /// </summary>
        /// <param name="attributeName">string: name of the attribute</param>
        /// <param name="date">DateTime: of the data of the attribute</param>
        /// <param name="parent">XmlNode: parent of the element</param>
        /// <returns>The attribute added</returns>
        public static XmlNode AddAttributeAsDate(string attributeName, DateTime date, XmlNode parent)
        {
            // The written text carries the offset for date.Kind. ReadAttributeAsDate returns it
            // converted to UTC, so the instant survives but Kind and clock time may differ.
            return AddAttribute(attributeName, XmlHelper.ToXmlDateTime(date), parent);
        }

        /// <summary>
        /// Locates the next element in the XML Reader
        /// </summary>
        /// <param name="nodeName">string: Name of the element to look for</param>
        /// <param name="reader">XmlReader: XML reader</param>
        /// <returns>True if found</returns>
        public static bool FindElement(string nodeName, XmlReader reader)
        {
            return reader.ReadToFollowing(nodeName);
        }
      
		/// <summary>
		/// Locates the next element
		/// </summary>
		/// <param name="rawXml">The XML string to search</param>
		/// <param name="nodeName">Name of the element to look for</param>
		/// <param name="reader">XmlReader: XML reader. If null, create a new one from the raw xml. The new
		/// object must be passed to each subsequent call to FindElement to preserve traversal location</param> 
		/// <returns>True if found; False if not (and reader will be reset to the beginning)</returns>
        public static bool FindElement(string rawXml, string nodeName, ref XmlReader reader)
        {
            // if first time, create an XML reader from the raw XML
            if (reader == null)
            {
                StringReader stringReader = new StringReader(rawXml);
                // The caller keeps this reader and passes it back each time. Reusing it is what
                // makes successive calls return successive matches.
                reader = XmlReader.Create(stringReader);
            }
            // If node found return the reader
            if (reader.ReadToFollowing(nodeName))
                return true;

            // otherwise put the reader back to the beginning for future calls to fail
            StringReader strReader = new StringReader(rawXml);
            // After a miss the reader is replaced by a fresh one over the same text. The next call
            // with this reader then searches again from the top of the document, not from the last
            // match.
            reader = XmlReader.Create(strReader);
            return false;
        }

		/// <summary>
		/// Reads an attribute as a string from the XML Reader
		/// </summary>
		/// <param name="reader">XmlReader: the XML reader</param>
		/// <param name="nodeName">string: Attribute name to read from</param>
		/// <param name="defaultValue">string: return this value if the attribute is missing</param>
		/// <returns>(string) The attribute's value; OR the default value if missing</returns>
        public static string ReadAttributeAsString(XmlReader reader, string nodeName, string defaultValue)
        {
            // Only a missing attribute gives defaultValue; a present but empty attribute returns
            // "".
            string str = reader.GetAttribute(nodeName);
            if (str == null)
                return defaultValue;
            return str;
        }

		/// <summary>
		/// Reads an attribute as an int32 from the XML Reader
		/// </summary>
		/// <param name="reader">XmlReader: the XML reader</param>
		/// <param name="nodeName">string: Attribute name to read from</param>
		/// <param name="defaultValue">int: return this value if the attribute is missing</param>
		/// <returns>(int) The attribute's value; OR the default value if missing</returns>
        public static int ReadAttributeAsInt(XmlReader reader, string nodeName, int defaultValue)
        {
            int parsedInt = defaultValue;
            string readString = reader.GetAttribute(nodeName);
            if (readString == null)
                return parsedInt;
            try
            {
                // Missing, empty, non-numeric or out-of-range text all yield defaultValue, so
                // "12abc" and "2147483648" both fall back. Surrounding whitespace and a leading
                // sign are accepted.
                parsedInt = Convert.ToInt32(readString);
            }
            catch
            {
                parsedInt = defaultValue;
            }
            return parsedInt;
        }

		/// <summary>
		/// Reads an attribute as an uint32 from the XML Reader
		/// </summary>
		/// <param name="reader">XmlReader: the XML reader</param>
		/// <param name="nodeName">string: Attribute name to read from</param>
		/// <param name="defaultValue">uint: return this value if the attribute is missing</param>
		/// <returns>(uint) The attribute's value; OR the default value if missing</returns>
        public static uint ReadAttributeAsUInt(XmlReader reader, string nodeName, uint defaultValue)
        {
            uint parsedUInt = defaultValue;
            string readString = reader.GetAttribute(nodeName);
            if (readString == null)
                return parsedUInt;
            try
            {
                // A negative value such as "-1" overflows here and falls back to defaultValue.
                parsedUInt = Convert.ToUInt32(readString);
            }
            catch
            {
                parsedUInt = defaultValue;
            }
            return parsedUInt;
        }
        /// <summary>
        /// Reads an attribute as an Int64 from the XML Reader
        /// </summary>
        /// <param name="reader">XmlReader: the XML reader</param>
        /// <param name="nodeName">string: Attribute name to read from</param>
        /// <param name="defaultValue">Int64: return this value if the attribute is missing</param>
        /// <returns>(Int64) The attribute's value; OR the default value if missing</returns>
        public static Int64 ReadAttributeAsLong(XmlReader reader, string nodeName, Int64 defaultValue)
        {
            Int64 parsedLong = defaultValue;
            string readString = reader.GetAttribute(nodeName);
            if (readString == null)
                return parsedLong;
            try
            {
                // Text outside the Int64 range, such as "9223372036854775808", falls back to
                // defaultValue.
                parsedLong = Convert.ToInt64(readString);
            }
            catch
            {
                parsedLong = defaultValue;
            }
            return parsedLong;
        }

        /// <summary>
        /// Reads an attribute as an UInt64 from the XML Reader
        /// </summary>
        /// <param name="reader">XmlReader: the XML reader</param>
        /// <param name="nodeName">string: Attribute name to read from</param>
        /// <param name="defaultValue">UInt64: return this value if the attribute is missing</param>
        /// <returns>(UInt64) The attribute's value; OR the default value if missing</returns>
        public static UInt64 ReadAttributeAsUInt64(XmlReader reader, string nodeName, UInt64 defaultValue)
        {
            UInt64 parsedLong = defaultValue;
            string readString = reader.GetAttribute(nodeName);
            if (readString == null)
                return parsedLong;
            try
            {
                // "-5" or anything above 18446744073709551615 falls back to defaultValue.
                parsedLong = Convert.ToUInt64(readString);
            }
            catch
            {
                parsedLong = defaultValue;
            }
            return parsedLong;
        }

        /// <summary>
        /// Reads an attribute as an Int64 from the XML Reader
        /// </summary>
        /// <param name="reader">XmlReader: the XML reader</param>
        /// <param name="nodeName">string: Attribute name to read from</param>
        /// <param name="defaultValue">Int64: return this value if the attribute is missing</param>
        /// <returns>(Int64) The attribute's value; OR the default value if missing</returns>
        public static Int64 ReadAttributeAsInt64(XmlReader reader, string nodeName, Int64 defaultValue)
        {
            Int64 parsedLong = defaultValue;
            string readString = reader.GetAttribute(nodeName);
            if (readString == null)
                return parsedLong;
            try
            {
                parsedLong = Convert.ToInt64(readString);
            }
            catch
            {
                parsedLong = defaultValue;
            }
            return parsedLong;
        }
		
		/// <summary>
		/// Reads an attribute as an bool from the XML Reader
		/// </summary>
		/// <param name="reader">XmlReader: the XML reader</param>
		/// <param name="nodeName">string: Attribute name to read from</param>
		/// <param name="defaultValue">bool: return this value if the attribute is missing</param>
		/// <returns>(bool) The attribute's value; OR the default value if missing</returns>
        public static bool ReadAttributeAsBool(XmlReader reader, string nodeName, bool defaultValue, out bool bPresent)
        {
            bool parsedBool = defaultValue;
            bPresent = false;
            string readBool = reader.GetAttribute(nodeName);
            if (readBool == null)
                return defaultValue;
            try
            {
                // bPresent is set before parsing and cleared in the catch, so it ends true only
                // when the attribute exists and parses. Convert.ToBoolean accepts "true"/"false"
                // in any case with surrounding whitespace. "1" or "0" falls back to defaultValue
                // with bPresent false.
                bPresent = true;
                parsedBool = Convert.ToBoolean(readBool);
            }
            catch
            {
                bPresent = false;
                parsedBool = defaultValue;
            }
            return parsedBool;
        }

        /// <summary>
        /// Reads an attribute as an bool from the XML Reader
        /// </summary>
        /// <param name="reader">XmlReader: the XML reader</param>
        /// <param name="nodeName">string: Attribute name to read from</param>
        /// <param name="defaultValue">bool: return this value if the attribute is missing</param>
        /// <returns>(bool) The attribute's value; OR the default value if missing</returns>
        public static bool ReadAttributeAsBool(XmlReader reader, string nodeName, bool defaultValue)
        {
            bool bPresent = false;
            // The presence flag is discarded, so a missing and an unparseable attribute look the
            // same to the caller.
            return XmlHelper.ReadAttributeAsBool(reader, nodeName, defaultValue, out bPresent);
        }

		/// <summary>
		/// Reads an attribute from the XML Reader and uses the provided list to convert it to a number
		/// </summary>
		/// <param name="reader">XmlReader: the XML reader</param>
		/// <param name="list">TagList[]: list of tags that the attribute value should be defined in</param>
		/// <param name="nodeName">string: Attribute name to read from</param>
		/// <param name="defaultValue">int: return this value if the attribute is missing (and don't bother to look up the default value in list)</param>
		/// <returns>(int) The attribute's value, looked up in the list; OR the default value if missing</returns>
        public static int ReadAttributeAsTag(XmlReader reader, DALTALIX.TagList[] list, string nodeName, int defaultValue)
        {
            string readTag = reader.GetAttribute(nodeName);
            if (readTag == null)
                return defaultValue;
            // The match ignores case. Text with no entry in list, including an empty attribute,
            // yields defaultValue.
            return TagList.Find(list, readTag, defaultValue);
        }

        /// <summary>
        /// Reads an attribute and performs translation if needed from the XML Reader and uses the provided list to convert it to a number
        /// </summary>
        /// <param name="reader">XmlReader: the XML reader</param>
        /// <param name="list">Translation[]: list of translations instructions</param>
        /// <param name="nodeName">string: Attribute name to read from</param>
        /// <param name="defaultValue">int: return this value if the attribute is missing (and don't bother to look up the default value in list)</param>
        /// <returns>(int) The attribute's value, translated if needed; OR the default value if missing</returns>
        public static int ReadAttributeAsTranslation(XmlReader reader, DALTALIX.Translation[] list, string nodeName, int defaultValue)
        {
            int tag = ReadAttributeAsInt(reader, nodeName, defaultValue);
            // The list must hold an entry whose Tag1 equals every value this can produce,
            // including defaultValue for a missing or unparseable attribute. Otherwise Find
            // returns null and reading Tag2 throws NullReferenceException.
            return Translation.Find(list, tag).Tag2;
        }

        /// <summary>
        /// Reads an attribute as an XML encoded date from the XML Reader
        /// </summary>
        /// <param name="reader">XmlReader: the XML reader</param>
        /// <param name="nodeName">string: Attribute name to read from</param>
        /// <param name="defaultValue">DateTime: return this value if the attribute is missing</param>
        /// <returns>(DateTime) The attribute's value; OR the default value if missing</returns>
        public static DateTime ReadAttributeAsDate(XmlReader reader, string nodeName, DateTime defaultValue)
        {
            DateTime date = defaultValue;
            string dateString = reader.GetAttribute(nodeName);
            if (dateString == null)
                return date;
            try
            {
                // Utc mode shifts a value that carries an offset to UTC, so "10:00:00+02:00" reads
                // back as 08:00 with Kind Utc. Anything XmlConvert rejects, including an empty
                // string, yields defaultValue.
                date = System.Xml.XmlConvert.ToDateTime(dateString, System.Xml.XmlDateTimeSerializationMode.Utc);
            }
            catch
            {
                date = defaultValue;
            }
            return date;
        }

        /// <summary>
        /// Removes incomplete (only first bytes) unicode byte order mark (BOM) characters
        /// </summary>
        /// <param name="xml">string: string to remove any BOM chars from</param>
        /// <returns>string: xml without the BOM chars</returns>
        public static string RemoveByteOrderMark(string xml)
        {
            // If the string is null or empty or does not have a BOM then just return
            if (!string.IsNullOrEmpty(xml) && (xml[0] == UNICODE_BOM))
            {
                // manipulate the stream and handle it
                xml = xml.Substring(1);
            }
            // Only one U+FEFF at index 0 is removed; null and empty strings come back unchanged.
            return xml;
        }

        /// <summary>
        /// Throws an XmlException with the format string and arguments
        /// </summary>
        /// <param name="format">The format string in String.Format taking args format</param>
        /// <param name="args">The strings that fill the format</param>
        public static XmlException Throw(string format, params string[] args)
        {
            string s = string.Format(format, args);
            // This never returns normally. The XmlException return type lets a caller write "throw
            // XmlHelper.Throw(...)" so the compiler treats that path as ending. A format with more
            // placeholders than args throws FormatException from string.Format instead.
            throw new XmlException(s);
        }

        /// <summary>
        /// Is a character illegal in XML
        /// </summary>
        /// <param name="c">char: The character to check</param>
        /// <returns>(bool) True if character is illegal; False otherwise</returns>
        public static bool HasIllegalXmlChar(char c)
        {
            int code = (int)c;
            // Tab
            if (code == 0x9)
                return false;
            // Newline
            else if (code == 0xa)
                return false;
            // Carriage Return
            else if (code == 0xd)
                return false;
            // Other ranges that are legal
            else if ((code >= 0x20) && (code <= 0xd7ff))
                return false;
            else if ((code >= 0xe000) && (code <= 0xfffd))
                return false;
            else if ((code >= 0x10000) && (code <= 0x10ffff))
                return false;
            // Everything outside the ranges above is illegal, e.g. NUL, 0x0B, 0x0C, 0x1F, 0xFFFE
            // and 0xFFFF.
            return true;
        }
        /// <summary>
        /// Are any characters in the string illegal in XML
        /// </summary>
        /// <param name="input">String to test for illegal characters</param>
        /// <returns>True if the string contains an illegal character in XML; False otherwise</returns>
        public static bool HasIllegalXmlChar(string input)
        {
            // An empty string returns false, and null throws NullReferenceException from Length.
            // Scanning stops at the first illegal char. A surrogate pair is one supplementary-plane
            // character, which is legal.
            for (int i = 0; i < input.Length; i++)
            {
                if (char.IsSurrogatePair(input, i))
                    i++;
                else if ( HasIllegalXmlChar(input[i]) )
                    return true;
            }
            return false;
        }
	}
}
