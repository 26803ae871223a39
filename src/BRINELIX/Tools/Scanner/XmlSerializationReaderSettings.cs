/*
 * Reads a settings XML document into a Settings object by walking the base class's reader and
 * building each nested object by hand. The public ReadSettings checks the root element and hands
 * off to the private ReadSettings. That method loops over child elements in any order and parses
 * scalar text with XmlConvert or a string-to-enum switch. It calls ReadPoint, ReadSize,
 * ReadDeviceDefaultItem, ReadSortItem and ReadFilterItem for structured children, and the two item
 * readers call ReadSortCriteria and ReadFilterCriteria in turn. Every name test compares against
 * the id fields, so InitIDs must have filled them through the base class before any Read call.
 */
namespace BRINELIX.Tools.Scanner {
    using System;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.Collections.Generic;
    
    
    /// <summary>
    /// Each Read method follows one pattern: check xsi:type and xsi:nil, create the object, report
    /// stray attributes, return at once for an empty element, then loop over children until the
    /// matching end tag, matching each by local name in the empty namespace. Unrecognised content
    /// is reported and skipped rather than fatal, while malformed values and unknown enum text
    /// throw. All methods share the one reader position in base.Reader, so each must leave the
    /// reader just past the element it consumed for the caller's loop to carry on at the right
    /// node.
    /// </summary>
    public class XmlSerializationReaderSettings : System.Xml.Serialization.XmlSerializationReader {
        
        /// <summary>
        /// Each id field caches a name atomized through the reader's name table in InitIDs. The
        /// reader hands back LocalName from that same table, so the == tests in the Read methods
        /// usually succeed on reference identity before any characters are compared. A field left
        /// null would make its element never match and fall through to the unknown-node path.
        /// </summary>
        private string id_Options_Data_VendorID_Format;
        
        /// <summary>
        /// Holds "boolean", the tag of each entry inside Options_Merge_Invalid; entries with any
        /// other tag are skipped, not converted.
        /// </summary>
        private string id14_boolean;
        
        private string id73_Y;
        
        private string id_Options_Data_Comment;
        
        /// <summary>
        /// Holds the atomized empty string. Every element test also requires NamespaceURI to equal
        /// it. An element with the right local name in any namespace, for example &lt;MainForm_Size
        /// xmlns="urn:x"&gt;, is therefore treated as unknown and skipped.
        /// </summary>
        private string id_EmptyNamespace;
        
        private string id69_Width;
        
        /// <summary>
        /// Holds "Options_Data_DeviceClass_Format", and ReadSettings uses it for that format
        /// branch. id39_Item, id41_Item and id47_Item work the same way and carry the
        /// DeviceSubClass, DeviceProtocol and ProductVersion format element names.
        /// </summary>
        private string id37_Item;
        
        /// <summary>
        /// Holds "Name", shared by ReadFilterItem and ReadSortItem for their Name child.
        /// </summary>
        private string id54_Name;
        
        private string id65_Direction;
        
        private string id_Options_Data_Device_Defaults;
        
        private string id_Options_Data_Manufacturer;
        
        private string id41_Item;
        
        private string id_Options_Find_DisplayWarning;
        
        private string id_LogicalOperatorString;
        
        private string id_Options_Data_Product;
        
        private string id_Options_Data_ProductID;
        
        private string id_Options_Find_Hide;
        
        private string id_Options_Merge_FixData;
        
        private string id_Options_Gen_AtStartup;
        
        private string id_Options_Data_Description;
        
        private string id_Options_Data_USBVersion_Format;
        
        private string id_Options_Gen_EditReadOnly;
        
        /// <summary>
        /// Holds "string", the tag of each entry inside MainForm_MRU.
        /// </summary>
        private string id7_string;
        
        private string id16_Options_Merge_Comment;
        
        private string id66_DirectionString;
        
        private string id64_SortCriteria;
        
        private string id23_Options_Data_Access;
        
        private string id45_Options_Data_ProductID_Format;
        
        private string id_SortItems;
        
        private string id40_Options_Data_DeviceProtocol;
        
        private string id61_LogicalOperator;
        
        private string id42_Options_Data_VendorID;
        
        private string id18_Options_Find_DisplayInfo;
        
        private string id60_Operator;
        
        private string id30_Options_Data_OSDeviceID;
        
        private string id62_OperatorString;
        
        private string id15_Options_Merge_Drop;
        
        /// <summary>
        /// Holds "Point" and is used only to check an xsi:type on the location element; the element
        /// itself is matched by id_MainForm_Location.
        /// </summary>
        private string id71_Point;
        
        private string id34_Options_Data_USBVersion;
        
        /// <summary>
        /// Holds "Settings", used both as the required root element name and as the only xsi:type
        /// accepted on that root.
        /// </summary>
        private string id1_Settings;
        
        private string id20_Options_Find_Populate;
        
        private string id10_Options_Gen_OpenFile;
        
        private string id47_Item;
        
        private string id38_Options_Data_DeviceSubClass;
        
        private string id_MainForm_WindowState;
        
        private string id_FilterItems;
        
        private string id72_X;
        
        private string id36_Options_Data_DeviceClass;
        
        /// <summary>
        /// Holds "Value", the child name read by both ReadFilterCriteria and ReadDeviceDefaultItem.
        /// </summary>
        private string id59_Value;
        
        private string id22_Options_Data_Name;
        
        private string id46_Options_Data_ProductVersion;
        
        private string id57_FilterCriteria;
        
        private string id_MainForm_Size;
        
        private string id_DeviceDefaultItem;
        
        private string id_SortItem;
        
        private string id28_Options_Data_FriendlyName;

        private string id_MainForm_Location;
        
        /// <summary>
        /// Holds "DateModified", read by both item readers through ToDateTime.
        /// </summary>
        private string id55_DateModified;
        
        private string id_FilterItem;
        
        private string id27_Options_Data_SerialNumber;
        
        private string id_Options_Merge_Invalid;
        
        private string id70_Height;
        
        private string id67_Format;
        
        /// <summary>
        /// Holds "Size" and is used only to check an xsi:type on the size element; the element
        /// itself is matched by id_MainForm_Size.
        /// </summary>
        private string id68_Size;
        
        /// <summary>
        /// Holds "Criteria", the wrapper element in both FilterItem and SortItem. The entries
        /// inside it are matched by id57_FilterCriteria or id64_SortCriteria, depending on which
        /// item reader is running.
        /// </summary>
        private string id56_Criteria;
        
        private string id39_Item;
        
        private string id24_Options_Data_Enforcement;
        
        /// <summary>
        /// Holds "Column", shared by ReadFilterCriteria and ReadSortCriteria.
        /// </summary>
        private string id58_Column;
        
        private string id32_Options_Data_OSDeviceClass;
        
        private string id11_Options_Gen_StartView;
        
        private string id_MainForm_MRU;
        
        private string id8_Options_Gen_RecentFileValue;
        
        /// <summary>
        /// The base class requires this override. Nothing in this reader registers callbacks, so it
        /// stays empty.
        /// </summary>
        protected override void InitCallbacks() {
        }
        
        /// <summary>
        /// Atomizes every element and type name this reader compares against. Adding a name that is
        /// already in the table returns the existing instance, so a second call leaves the fields
        /// on the same strings. A new element handled in ReadSettings needs both a field above and
        /// a line here. Otherwise the new branch compares LocalName against null and never matches.
        /// </summary>
        protected override void InitIDs() {
            this.id_Options_Data_VendorID_Format = base.Reader.NameTable.Add("Options_Data_VendorID_Format");
            this.id14_boolean = base.Reader.NameTable.Add("boolean");
            this.id73_Y = base.Reader.NameTable.Add("Y");
            this.id_Options_Data_Comment = base.Reader.NameTable.Add("Options_Data_Comment");
            this.id_EmptyNamespace = base.Reader.NameTable.Add("");
            this.id69_Width = base.Reader.NameTable.Add("Width");
            this.id37_Item = base.Reader.NameTable.Add("Options_Data_DeviceClass_Format");
            this.id54_Name = base.Reader.NameTable.Add("Name");
            this.id65_Direction = base.Reader.NameTable.Add("Direction");
            this.id_Options_Data_Device_Defaults = base.Reader.NameTable.Add("Options_Data_Device_Defaults");
            this.id_Options_Data_Manufacturer = base.Reader.NameTable.Add("Options_Data_Manufacturer");
            this.id41_Item = base.Reader.NameTable.Add("Options_Data_DeviceProtocol_Format");
            this.id_Options_Find_DisplayWarning = base.Reader.NameTable.Add("Options_Find_DisplayWarning");
            this.id_LogicalOperatorString = base.Reader.NameTable.Add("LogicalOperatorString");
            this.id_Options_Data_Product = base.Reader.NameTable.Add("Options_Data_Product");
            this.id_Options_Data_ProductID = base.Reader.NameTable.Add("Options_Data_ProductID");
            this.id_Options_Find_Hide = base.Reader.NameTable.Add("Options_Find_Hide");
            this.id_Options_Merge_FixData = base.Reader.NameTable.Add("Options_Merge_FixData");
            this.id_Options_Gen_AtStartup = base.Reader.NameTable.Add("Options_Gen_AtStartup");
            this.id_Options_Data_Description = base.Reader.NameTable.Add("Options_Data_Description");
            this.id_Options_Data_USBVersion_Format = base.Reader.NameTable.Add("Options_Data_USBVersion_Format");
            this.id_Options_Gen_EditReadOnly = base.Reader.NameTable.Add("Options_Gen_EditReadOnly");
            this.id7_string = base.Reader.NameTable.Add("string");
            this.id16_Options_Merge_Comment = base.Reader.NameTable.Add("Options_Merge_Comment");
            this.id66_DirectionString = base.Reader.NameTable.Add("DirectionString");
            this.id64_SortCriteria = base.Reader.NameTable.Add("SortCriteria");
            this.id23_Options_Data_Access = base.Reader.NameTable.Add("Options_Data_Access");
            this.id45_Options_Data_ProductID_Format = base.Reader.NameTable.Add("Options_Data_ProductID_Format");
            this.id_SortItems = base.Reader.NameTable.Add("SortItems");
            this.id40_Options_Data_DeviceProtocol = base.Reader.NameTable.Add("Options_Data_DeviceProtocol");
            this.id61_LogicalOperator = base.Reader.NameTable.Add("LogicalOperator");
            this.id42_Options_Data_VendorID = base.Reader.NameTable.Add("Options_Data_VendorID");
            this.id18_Options_Find_DisplayInfo = base.Reader.NameTable.Add("Options_Find_DisplayInfo");
            this.id60_Operator = base.Reader.NameTable.Add("Operator");
            this.id30_Options_Data_OSDeviceID = base.Reader.NameTable.Add("Options_Data_OSDeviceID");
            this.id62_OperatorString = base.Reader.NameTable.Add("OperatorString");
            this.id15_Options_Merge_Drop = base.Reader.NameTable.Add("Options_Merge_Drop");
            this.id71_Point = base.Reader.NameTable.Add("Point");
            this.id34_Options_Data_USBVersion = base.Reader.NameTable.Add("Options_Data_USBVersion");
            this.id1_Settings = base.Reader.NameTable.Add("Settings");
            this.id20_Options_Find_Populate = base.Reader.NameTable.Add("Options_Find_Populate");
            this.id10_Options_Gen_OpenFile = base.Reader.NameTable.Add("Options_Gen_OpenFile");
            this.id47_Item = base.Reader.NameTable.Add("Options_Data_ProductVersion_Format");
            this.id38_Options_Data_DeviceSubClass = base.Reader.NameTable.Add("Options_Data_DeviceSubClass");
            this.id_MainForm_WindowState = base.Reader.NameTable.Add("MainForm_WindowState");
            this.id_FilterItems = base.Reader.NameTable.Add("FilterItems");
            this.id72_X = base.Reader.NameTable.Add("X");
            this.id36_Options_Data_DeviceClass = base.Reader.NameTable.Add("Options_Data_DeviceClass");
            this.id59_Value = base.Reader.NameTable.Add("Value");
            this.id22_Options_Data_Name = base.Reader.NameTable.Add("Options_Data_Name");
            this.id46_Options_Data_ProductVersion = base.Reader.NameTable.Add("Options_Data_ProductVersion");
            this.id57_FilterCriteria = base.Reader.NameTable.Add("FilterCriteria");
            this.id_MainForm_Size = base.Reader.NameTable.Add("MainForm_Size");
            this.id_DeviceDefaultItem = base.Reader.NameTable.Add("DeviceDefaultItem");
            this.id_SortItem = base.Reader.NameTable.Add("SortItem");
            this.id28_Options_Data_FriendlyName = base.Reader.NameTable.Add("Options_Data_FriendlyName");
            this.id_MainForm_Location = base.Reader.NameTable.Add("MainForm_Location");
            this.id55_DateModified = base.Reader.NameTable.Add("DateModified");
            this.id_FilterItem = base.Reader.NameTable.Add("FilterItem");
            this.id27_Options_Data_SerialNumber = base.Reader.NameTable.Add("Options_Data_SerialNumber");
            this.id_Options_Merge_Invalid = base.Reader.NameTable.Add("Options_Merge_Invalid");
            this.id70_Height = base.Reader.NameTable.Add("Height");
            this.id67_Format = base.Reader.NameTable.Add("Format");
            this.id68_Size = base.Reader.NameTable.Add("Size");
            this.id56_Criteria = base.Reader.NameTable.Add("Criteria");
            this.id39_Item = base.Reader.NameTable.Add("Options_Data_DeviceSubClass_Format");
            this.id24_Options_Data_Enforcement = base.Reader.NameTable.Add("Options_Data_Enforcement");
            this.id58_Column = base.Reader.NameTable.Add("Column");
            this.id32_Options_Data_OSDeviceClass = base.Reader.NameTable.Add("Options_Data_OSDeviceClass");
            this.id11_Options_Gen_StartView = base.Reader.NameTable.Add("Options_Gen_StartView");
            this.id_MainForm_MRU = base.Reader.NameTable.Add("MainForm_MRU");
            this.id8_Options_Gen_RecentFileValue = base.Reader.NameTable.Add("Options_Gen_RecentFileValue");
        }
        
        /// <summary>
        /// Entry point for a whole document. It returns the Settings object typed as object, so
        /// callers must cast it. It returns null when the first content node is not an element. On
        /// success the reader is left just past the closing Settings tag.
        /// </summary>
        public object ReadSettings() {
            object o = null;
            // Skips the XML declaration, comments, processing instructions and whitespace, so the
            // test below sees the first real node.
            base.Reader.MoveToContent();
            if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                // The root must be named Settings and carry no namespace. A root such as <Config>
                // or <Settings xmlns="urn:a"> reaches the throw below instead of being read.
                if (((base.Reader.LocalName == this.id1_Settings) 
                            && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                    o = this.ReadSettings(true, true);
                }
                else {
                    // A wrong root element is fatal, unlike unknown children inside Settings,
                    // which are only skipped.
                    throw this.CreateUnknownNodeException();
                }
            }
            else {
                // Any node other than an element here, such as top-level text, is reported and
                // skipped, and o stays null.
                this.UnknownNode(null, ":Settings");
            }
            return o;
        }
        
        /// <summary>
        /// Builds one Settings object from the element at the current position. With isNullable
        /// true, a root marked xsi:nil="true" returns null. With checkType true, any xsi:type other
        /// than Settings in no namespace throws. Scalar children may appear in any order but each
        /// counts only once, while list children may repeat and append. On return the reader sits
        /// just past the Settings end tag.
        /// </summary>
        private Settings ReadSettings(bool isNullable, bool checkType) {
            // The type is read first, while the reader still sits on the start tag, because
            // ReadNull below may move past a nil element.
            System.Xml.XmlQualifiedName xsiType = (checkType ? this.GetXsiType() : null);
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            // Only a present xsi:type is checked, and an element with no xsi:type is accepted as
            // Settings. Because this test runs before the isNull return, xsi:type="Other" throws
            // even on a nil element.
            if (((checkType 
                        && ((xsiType == null) == false)) 
                        && (((xsiType.Name == this.id1_Settings) == false) 
                        || ((xsiType.Namespace == this.id_EmptyNamespace) == false)))) {
                throw this.CreateUnknownTypeException(xsiType);
            }
            // A nil root yields null, and ReadNull has already moved the reader past it.
            if ((isNull == true)) {
                return null;
            }
            // The object is created before any child is read, so whatever its construction sets
            // stays for every element the document leaves out.
            Settings o = new Settings();
            // All five list properties are made non-null before reading. A document with no
            // MainForm_MRU, Options_Merge_Invalid, Options_Data_Device_Defaults, SortItems or
            // FilterItems element therefore still produces empty lists rather than nulls, and the
            // list branches below can append to them.
            if ((o.MainForm_MRU == null)) {
                o.MainForm_MRU = new System.Collections.Generic.List<string>();
            }
            System.Collections.Generic.List<string> a_0_0 = o.MainForm_MRU;
            if ((o.Options_Merge_Invalid == null)) {
                o.Options_Merge_Invalid = new System.Collections.Generic.List<bool>();
            }
            System.Collections.Generic.List<bool> a_1_0 = o.Options_Merge_Invalid;
            if ((o.Options_Data_Device_Defaults == null)) {
                o.Options_Data_Device_Defaults = new System.Collections.Generic.List<DeviceDefaultItem>();
            }
            System.Collections.Generic.List<DeviceDefaultItem> a_2_0 = o.Options_Data_Device_Defaults;
            if ((o.SortItems == null)) {
                o.SortItems = new System.Collections.Generic.List<SortItem>();
            }
            System.Collections.Generic.List<SortItem> a_3_0 = o.SortItems;
            if ((o.FilterItems == null)) {
                o.FilterItems = new System.Collections.Generic.List<FilterItem>();
            }
            System.Collections.Generic.List<FilterItem> a_4_0 = o.FilterItems;
            // Holds one flag per scalar member, indexed by member rather than by position in the
            // file. Once a flag is set, a second element of that name no longer matches its branch
            // and goes to UnknownNode, so the first occurrence wins. Example: two
            // <Options_Gen_OpenFile> elements holding true, then false, leave the property true.
            // List elements test no flag.
            bool[] paramsRead = new bool[45];
            // Settings carries no attributes of its own. Namespace declarations are passed over,
            // and any other attribute is reported through UnknownNode without affecting the
            // result.
            while (base.Reader.MoveToNextAttribute()) {
                if ((base.IsXmlnsAttribute(base.Reader.Name) == false)) {
                    this.UnknownNode(((object)(o)));
                }
            }
            // Returns the reader from the last attribute to the element node, which IsEmptyElement
            // and ReadStartElement below need.
            base.Reader.MoveToElement();
            // An empty <Settings/> yields the defaults: empty lists and the values the Settings
            // constructor sets (SettingsFile.cs). Skip moves past the element so the caller
            // resumes after it.
            if ((base.Reader.IsEmptyElement == true)) {
                base.Reader.Skip();
                return o;
            }
            // Consumes the Settings start tag so the loop begins at the first child.
            base.Reader.ReadStartElement();
            base.Reader.MoveToContent();
            // These counters feed CheckReaderCount at the end of each pass, through which the base
            // class can detect a loop that has stopped advancing the reader.
            int whileIterations0 = 0;
            int readerCount0 = base.ReaderCount;
            // Stops at the Settings end tag, or when the reader has no more nodes (None).
            while (((base.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (base.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    // Each branch pairs a not-yet-read flag with a name test, so children can come
                    // in any order. The chain is tried from top to bottom for every element.
                    if ((((paramsRead[0] == false) 
                                && (base.Reader.LocalName == this.id_MainForm_Location)) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // ReadPoint returns a value-type Point and makes no nil check, so the
                        // location is always set to a value once this element appears.
                        o.MainForm_Location = this.ReadPoint(true);
                        paramsRead[0] = true;
                    }
                    else if (((paramsRead[1] == false)
                                && (base.Reader.LocalName == this.id_MainForm_Size)
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // Same pattern for the window size. A size element with no children leaves
                        // 0 x 0.
                        o.MainForm_Size = this.ReadSize(true);
                        paramsRead[1] = true;
                    }
                    else if (((paramsRead[2] == false) 
                                && (base.Reader.LocalName == this.id_MainForm_WindowState) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // ReadElementString takes the element's text and throws if the element
                        // holds child elements. ReadFormWindowState then maps the exact names and
                        // throws for anything else, including an empty element.
                        o.MainForm_WindowState = this.ReadFormWindowState(base.Reader.ReadElementString());
                        paramsRead[2] = true;
                    }
                    else if (((base.Reader.LocalName == this.id_MainForm_MRU) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // No flag guards this branch, so several MainForm_MRU elements all append
                        // to the same list. One with two strings followed by one with three gives
                        // five entries. A wrapper marked xsi:nil is consumed by ReadNull and
                        // leaves the list as it was.
                        if ((this.ReadNull() == false)) {
                            if ((o.MainForm_MRU == null)) {
                                o.MainForm_MRU = new System.Collections.Generic.List<string>();
                            }
                            System.Collections.Generic.List<string> a_5 = o.MainForm_MRU;
                            // An empty <MainForm_MRU/> adds nothing. Skip moves past it because a
                            // self-closing tag produces no end-tag node for ReadEndElement to
                            // consume.
                            if ((base.Reader.IsEmptyElement == true)) {
                                base.Reader.Skip();
                            }
                            else {
                                base.Reader.ReadStartElement();
                                base.Reader.MoveToContent();
                                int whileIterations1 = 0;
                                int readerCount1 = base.ReaderCount;
                                // Reads entries until the MainForm_MRU end tag. Entries keep their
                                // file order in the list.
                                while (((base.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (base.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        if (((base.Reader.LocalName == this.id7_string) 
                                                    && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                                            // <string xsi:nil="true"/> adds a null entry, so code
                                            // using the list must allow nulls. A plain <string/>
                                            // adds an empty string instead.
                                            if ((this.ReadNull() == true)) {
                                                a_5.Add(null);
                                            }
                                            else {
                                                a_5.Add(base.Reader.ReadElementString());
                                            }
                                        }
                                        else {
                                            // A child with any other tag is reported and skipped,
                                            // not added.
                                            this.UnknownNode(null, ":string");
                                        }
                                    }
                                    else {
                                        // Text or other non-element content between entries is
                                        // also reported and skipped.
                                        this.UnknownNode(null, ":string");
                                    }
                                    base.Reader.MoveToContent();
                                    // Guards this inner loop the same way CheckReaderCount guards
                                    // the outer one.
                                    base.CheckReaderCount(ref whileIterations1, ref readerCount1);
                                }
                                // Consumes the MainForm_MRU end tag so the outer loop resumes at
                                // the next sibling.
                                base.ReadEndElement();
                            }
                        }
                    }
                    else if (((paramsRead[4] == false) 
                                && (base.Reader.LocalName == this.id8_Options_Gen_RecentFileValue) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // XmlConvert.ToInt32 accepts surrounding whitespace and an optional sign.
                        // Text outside int range, such as 3000000000, throws OverflowException,
                        // and non-numeric text throws FormatException. Any int is stored as given,
                        // including 0 or a negative value.
                        o.Options_Gen_RecentFileValue = System.Xml.XmlConvert.ToInt32(base.Reader.ReadElementString());
                        paramsRead[4] = true;
                    }
                    else if (((paramsRead[5] == false) 
                                && (base.Reader.LocalName == this.id_Options_Gen_EditReadOnly) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // XmlConvert.ToBoolean accepts true, false, 1 and 0 after trimming, so
                        // "True" or "yes" throws FormatException. The other boolean options below
                        // parse the same way.
                        o.Options_Gen_EditReadOnly = System.Xml.XmlConvert.ToBoolean(base.Reader.ReadElementString());
                        paramsRead[5] = true;
                    }
                    else if (((paramsRead[6] == false) 
                                && (base.Reader.LocalName == this.id10_Options_Gen_OpenFile) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Options_Gen_OpenFile = System.Xml.XmlConvert.ToBoolean(base.Reader.ReadElementString());
                        paramsRead[6] = true;
                    }
                    else if (((paramsRead[7] == false) 
                                && (base.Reader.LocalName == this.id11_Options_Gen_StartView) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // The start-view text must be one of the names ReadDeviceType accepts.
                        o.Options_Gen_StartView = this.ReadDeviceType(base.Reader.ReadElementString());
                        paramsRead[7] = true;
                    }
                    else if (((paramsRead[8] == false) 
                                && (base.Reader.LocalName == this.id_Options_Gen_AtStartup) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // Mapped by ReadOptionAtStartup; any unknown text throws.
                        o.Options_Gen_AtStartup = this.ReadOptionAtStartup(base.Reader.ReadElementString());
                        paramsRead[8] = true;
                    }
                    else if (((base.Reader.LocalName == this.id_Options_Merge_Invalid) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // Like MainForm_MRU, this list has no flag and appends across repeated
                        // elements. Its entries cannot be nil, though: each <boolean> goes through
                        // XmlConvert.ToBoolean, so an empty entry or one marked xsi:nil throws.
                        if ((this.ReadNull() == false)) {
                            if ((o.Options_Merge_Invalid == null)) {
                                o.Options_Merge_Invalid = new System.Collections.Generic.List<bool>();
                            }
                            System.Collections.Generic.List<bool> a_12 = o.Options_Merge_Invalid;
                            if ((base.Reader.IsEmptyElement == true)) {
                                base.Reader.Skip();
                            }
                            else {
                                base.Reader.ReadStartElement();
                                base.Reader.MoveToContent();
                                int whileIterations2 = 0;
                                int readerCount2 = base.ReaderCount;
                                while (((base.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (base.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        if (((base.Reader.LocalName == this.id14_boolean) 
                                                    && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                                            // Entries keep file order. Position n in the list
                                            // comes from the n-th <boolean> element, counted
                                            // across every Options_Merge_Invalid element read so
                                            // far.
                                            a_12.Add(System.Xml.XmlConvert.ToBoolean(base.Reader.ReadElementString()));
                                        }
                                        else {
                                            this.UnknownNode(null, ":boolean");
                                        }
                                    }
                                    else {
                                        this.UnknownNode(null, ":boolean");
                                    }
                                    base.Reader.MoveToContent();
                                    base.CheckReaderCount(ref whileIterations2, ref readerCount2);
                                }
                                base.ReadEndElement();
                            }
                        }
                    }
                    else if (((paramsRead[10] == false) 
                                && (base.Reader.LocalName == this.id15_Options_Merge_Drop) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Options_Merge_Drop = System.Xml.XmlConvert.ToBoolean(base.Reader.ReadElementString());
                        paramsRead[10] = true;
                    }
                    else if (((paramsRead[11] == false) 
                                && (base.Reader.LocalName == this.id16_Options_Merge_Comment) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Options_Merge_Comment = System.Xml.XmlConvert.ToBoolean(base.Reader.ReadElementString());
                        paramsRead[11] = true;
                    }
                    else if (((paramsRead[12] == false) 
                                && (base.Reader.LocalName == this.id_Options_Merge_FixData) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Options_Merge_FixData = System.Xml.XmlConvert.ToBoolean(base.Reader.ReadElementString());
                        paramsRead[12] = true;
                    }
                    else if (((paramsRead[13] == false) 
                                && (base.Reader.LocalName == this.id18_Options_Find_DisplayInfo) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Options_Find_DisplayInfo = System.Xml.XmlConvert.ToBoolean(base.Reader.ReadElementString());
                        paramsRead[13] = true;
                    }
                    else if (((paramsRead[14] == false) 
                                && (base.Reader.LocalName == this.id_Options_Find_DisplayWarning) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Options_Find_DisplayWarning = System.Xml.XmlConvert.ToBoolean(base.Reader.ReadElementString());
                        paramsRead[14] = true;
                    }
                    else if (((paramsRead[15] == false) 
                                && (base.Reader.LocalName == this.id20_Options_Find_Populate) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Options_Find_Populate = System.Xml.XmlConvert.ToBoolean(base.Reader.ReadElementString());
                        paramsRead[15] = true;
                    }
                    else if (((paramsRead[16] == false) 
                                && (base.Reader.LocalName == this.id_Options_Find_Hide) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Options_Find_Hide = System.Xml.XmlConvert.ToBoolean(base.Reader.ReadElementString());
                        paramsRead[16] = true;
                    }
                    else if (((paramsRead[17] == false) 
                                && (base.Reader.LocalName == this.id22_Options_Data_Name) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // String options store the raw element text. An empty element stores an
                        // empty string, and an absent element leaves the property as construction
                        // set it.
                        o.Options_Data_Name = base.Reader.ReadElementString();
                        paramsRead[17] = true;
                    }
                    else if (((paramsRead[18] == false) 
                                && (base.Reader.LocalName == this.id23_Options_Data_Access) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // USBAccess text must be exactly Allow, Block, AlwaysAllow, AlwaysBlock or
                        // Default.
                        o.Options_Data_Access = this.ReadUSBAccess(base.Reader.ReadElementString());
                        paramsRead[18] = true;
                    }
                    else if (((paramsRead[19] == false) 
                                && (base.Reader.LocalName == this.id24_Options_Data_Enforcement) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // Enforcement text must be exactly EnableAllAccess, DisableAllAccess,
                        // ReadOnlyAccess or Default.
                        o.Options_Data_Enforcement = this.ReadRSDEnforcement(base.Reader.ReadElementString());
                        paramsRead[19] = true;
                    }
                    else if (((paramsRead[20] == false) 
                                && (base.Reader.LocalName == this.id_Options_Data_Manufacturer) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Options_Data_Manufacturer = base.Reader.ReadElementString();
                        paramsRead[20] = true;
                    }
                    else if (((paramsRead[21] == false) 
                                && (base.Reader.LocalName == this.id_Options_Data_Product) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Options_Data_Product = base.Reader.ReadElementString();
                        paramsRead[21] = true;
                    }
                    else if (((paramsRead[22] == false) 
                                && (base.Reader.LocalName == this.id27_Options_Data_SerialNumber) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Options_Data_SerialNumber = base.Reader.ReadElementString();
                        paramsRead[22] = true;
                    }
                    else if ((((paramsRead[23] == false) 
                                && (base.Reader.LocalName == this.id28_Options_Data_FriendlyName)) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Options_Data_FriendlyName = base.Reader.ReadElementString();
                        paramsRead[23] = true;
                    }
                    else if (((paramsRead[24] == false) 
                                && (base.Reader.LocalName == this.id_Options_Data_Description) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Options_Data_Description = base.Reader.ReadElementString();
                        paramsRead[24] = true;
                    }
                    else if (((paramsRead[25] == false) 
                                && (base.Reader.LocalName == this.id30_Options_Data_OSDeviceID) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Options_Data_OSDeviceID = base.Reader.ReadElementString();
                        paramsRead[25] = true;
                    }
                    else if (((paramsRead[26] == false) 
                                && (base.Reader.LocalName == this.id32_Options_Data_OSDeviceClass) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Options_Data_OSDeviceClass = base.Reader.ReadElementString();
                        paramsRead[26] = true;
                    }
                    else if (((paramsRead[27] == false) 
                                && (base.Reader.LocalName == this.id_Options_Data_Comment) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Options_Data_Comment = base.Reader.ReadElementString();
                        paramsRead[27] = true;
                    }
                    else if ((((paramsRead[28] == false) 
                                && (base.Reader.LocalName == this.id34_Options_Data_USBVersion)) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // ToUInt32 rejects negative text: "-1" throws OverflowException rather
                        // than wrapping to 4294967295.
                        o.Options_Data_USBVersion = System.Xml.XmlConvert.ToUInt32(base.Reader.ReadElementString());
                        paramsRead[28] = true;
                    }
                    else if (((paramsRead[41] == false) 
                                && (base.Reader.LocalName == this.id_Options_Data_USBVersion_Format) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // This format flag uses slot 41 rather than the slot after USBVersion's
                        // 28. Only the slot's uniqueness matters, so a member added here needs an
                        // index that no other branch uses, not simply the next number.
                        o.Options_Data_USBVersion_Format = this.ReadDisplayFormat(base.Reader.ReadElementString());
                        paramsRead[41] = true;
                    }
                    else if (((paramsRead[29] == false) 
                                && (base.Reader.LocalName == this.id36_Options_Data_DeviceClass) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // Device class, subclass and protocol are ushort, so a value above 65535,
                        // such as 70000, throws OverflowException.
                        o.Options_Data_DeviceClass = System.Xml.XmlConvert.ToUInt16(base.Reader.ReadElementString());
                        paramsRead[29] = true;
                    }
                    else if (((paramsRead[30] == false) 
                                && (base.Reader.LocalName == this.id37_Item) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // Matched through id37_Item, which holds the DeviceClass_Format element
                        // name. Each format value goes through ReadDisplayFormat.
                        o.Options_Data_DeviceClass_Format = this.ReadDisplayFormat(base.Reader.ReadElementString());
                        paramsRead[30] = true;
                    }
                    else if (((paramsRead[31] == false) 
                                && (base.Reader.LocalName == this.id38_Options_Data_DeviceSubClass) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Options_Data_DeviceSubClass = System.Xml.XmlConvert.ToUInt16(base.Reader.ReadElementString());
                        paramsRead[31] = true;
                    }
                    else if (((paramsRead[32] == false) 
                                && (base.Reader.LocalName == this.id39_Item) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // Matched through id39_Item, which holds the DeviceSubClass_Format element
                        // name.
                        o.Options_Data_DeviceSubClass_Format = this.ReadDisplayFormat(base.Reader.ReadElementString());
                        paramsRead[32] = true;
                    }
                    else if (((paramsRead[33] == false) 
                                && (base.Reader.LocalName == this.id40_Options_Data_DeviceProtocol) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Options_Data_DeviceProtocol = System.Xml.XmlConvert.ToUInt16(base.Reader.ReadElementString());
                        paramsRead[33] = true;
                    }
                    else if (((paramsRead[34] == false) 
                                && (base.Reader.LocalName == this.id41_Item) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // Matched through id41_Item, which holds the DeviceProtocol_Format element
                        // name.
                        o.Options_Data_DeviceProtocol_Format = this.ReadDisplayFormat(base.Reader.ReadElementString());
                        paramsRead[34] = true;
                    }
                    else if (((paramsRead[35] == false) 
                                && (base.Reader.LocalName == this.id42_Options_Data_VendorID) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // Vendor ID, product ID and product version are uint and are parsed as
                        // decimal text. "1234" gives 1234, while "0x04D2" throws FormatException.
                        // The matching format element is read separately and does not change how
                        // this number is parsed.
                        o.Options_Data_VendorID = System.Xml.XmlConvert.ToUInt32(base.Reader.ReadElementString());
                        paramsRead[35] = true;
                    }
                    else if (((paramsRead[36] == false) 
                                && (base.Reader.LocalName == this.id_Options_Data_VendorID_Format) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Options_Data_VendorID_Format = this.ReadDisplayFormat(base.Reader.ReadElementString());
                        paramsRead[36] = true;
                    }
                    else if (((paramsRead[37] == false) 
                                && (base.Reader.LocalName == this.id_Options_Data_ProductID) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Options_Data_ProductID = System.Xml.XmlConvert.ToUInt32(base.Reader.ReadElementString());
                        paramsRead[37] = true;
                    }
                    else if (((paramsRead[38] == false) 
                                && (base.Reader.LocalName == this.id45_Options_Data_ProductID_Format) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Options_Data_ProductID_Format = this.ReadDisplayFormat(base.Reader.ReadElementString());
                        paramsRead[38] = true;
                    }
                    else if (((paramsRead[39] == false) 
                                && (base.Reader.LocalName == this.id46_Options_Data_ProductVersion) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Options_Data_ProductVersion = System.Xml.XmlConvert.ToUInt32(base.Reader.ReadElementString());
                        paramsRead[39] = true;
                    }
                    else if (((paramsRead[40] == false) 
                                && (base.Reader.LocalName == this.id47_Item) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // Matched through id47_Item, which holds the ProductVersion_Format element
                        // name.
                        o.Options_Data_ProductVersion_Format = this.ReadDisplayFormat(base.Reader.ReadElementString());
                        paramsRead[40] = true;
                    }
                    else if (((base.Reader.LocalName == this.id_Options_Data_Device_Defaults) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // Device defaults repeat and append like the other lists. A wrapper marked
                        // xsi:nil leaves the list unchanged.
                        if ((this.ReadNull() == false)) {
                            if ((o.Options_Data_Device_Defaults == null)) {
                                o.Options_Data_Device_Defaults = new System.Collections.Generic.List<DeviceDefaultItem>();
                            }
                            System.Collections.Generic.List<DeviceDefaultItem> a_33 = o.Options_Data_Device_Defaults;
                            if ((base.Reader.IsEmptyElement == true)) {
                                base.Reader.Skip();
                            }
                            else {
                                base.Reader.ReadStartElement();
                                base.Reader.MoveToContent();
                                int whileIterations3 = 0;
                                int readerCount3 = base.ReaderCount;
                                while (((base.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (base.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        if (((base.Reader.LocalName == this.id_DeviceDefaultItem) 
                                                    && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                                            if ((a_33 == null)) {
                                                base.Reader.Skip();
                                            }
                                            else {
                                                // Each entry is read with the nil and type checks
                                                // on, so a nil <DeviceDefaultItem> adds a null
                                                // entry.
                                                a_33.Add(this.ReadDeviceDefaultItem(true, true));
                                            }
                                        }
                                        else {
                                            this.UnknownNode(null, ":DeviceDefaultItem");
                                        }
                                    }
                                    else {
                                        this.UnknownNode(null, ":DeviceDefaultItem");
                                    }
                                    base.Reader.MoveToContent();
                                    base.CheckReaderCount(ref whileIterations3, ref readerCount3);
                                }
                                base.ReadEndElement();
                            }
                        }
                    }
                    else if (((base.Reader.LocalName == this.id_SortItems) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // Sort items follow the same list pattern, with one SortItem for each
                        // <SortItem> child.
                        if ((this.ReadNull() == false)) {
                            if ((o.SortItems == null)) {
                                o.SortItems = new System.Collections.Generic.List<SortItem>();
                            }
                            System.Collections.Generic.List<SortItem> a_37 = o.SortItems;
                            if ((base.Reader.IsEmptyElement == true)) {
                                base.Reader.Skip();
                            }
                            else {
                                base.Reader.ReadStartElement();
                                base.Reader.MoveToContent();
                                int whileIterations5 = 0;
                                int readerCount5 = base.ReaderCount;
                                while (((base.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (base.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        if (((base.Reader.LocalName == this.id_SortItem) 
                                                    && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                                            if ((a_37 == null)) {
                                                base.Reader.Skip();
                                            }
                                            else {
                                                // ReadSortItem leaves the reader past the SortItem
                                                // end tag, so MoveToContent below lands on the next
                                                // entry or on the SortItems end tag.
                                                a_37.Add(this.ReadSortItem(true, true));
                                            }
                                        }
                                        else {
                                            this.UnknownNode(null, ":SortItem");
                                        }
                                    }
                                    else {
                                        this.UnknownNode(null, ":SortItem");
                                    }
                                    base.Reader.MoveToContent();
                                    base.CheckReaderCount(ref whileIterations5, ref readerCount5);
                                }
                                base.ReadEndElement();
                            }
                        }
                    }
                    else if (((base.Reader.LocalName == this.id_FilterItems) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // Filter items follow the same list pattern.
                        if ((this.ReadNull() == false)) {
                            if ((o.FilterItems == null)) {
                                o.FilterItems = new System.Collections.Generic.List<FilterItem>();
                            }
                            System.Collections.Generic.List<FilterItem> a_41 = o.FilterItems;
                            if ((base.Reader.IsEmptyElement == true)) {
                                base.Reader.Skip();
                            }
                            else {
                                base.Reader.ReadStartElement();
                                base.Reader.MoveToContent();
                                int whileIterations7 = 0;
                                int readerCount7 = base.ReaderCount;
                                while (((base.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                            && (base.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                    if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                        if (((base.Reader.LocalName == this.id_FilterItem) 
                                                    && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                                            if ((a_41 == null)) {
                                                base.Reader.Skip();
                                            }
                                            else {
                                                // A nil <FilterItem> adds a null entry, as with the
                                                // other object lists.
                                                a_41.Add(this.ReadFilterItem(true, true));
                                            }
                                        }
                                        else {
                                            this.UnknownNode(null, ":FilterItem");
                                        }
                                    }
                                    else {
                                        this.UnknownNode(null, ":FilterItem");
                                    }
                                    base.Reader.MoveToContent();
                                    base.CheckReaderCount(ref whileIterations7, ref readerCount7);
                                }
                                base.ReadEndElement();
                            }
                        }
                    }
                    else {
                        // An unknown child, or a second copy of a scalar already read, is reported
                        // with the full list of expected names and skipped. Reading then continues
                        // with the next sibling.
                        this.UnknownNode(((object)(o)), ":MainForm_Location, :MainForm_Size, :MainForm_WindowState, :MainForm_MRU, :Options_Gen_RecentFileValue, :Options_Gen_EditReadOnly, :Options_Gen_OpenFile, :Options_Gen_StartView, :Options_Gen_AtStartup, :Options_Merge_Invalid, :Options_Merge_Drop, :Options_Merge_Comment, :Options_Merge_FixData, :Options_Find_DisplayInfo, :Options_Find_DisplayWarning, :Options_Find_Populate, :Options_Find_Hide, :Options_Data_Name, :Options_Data_Access, :Options_Data_Enforcement, :Options_Data_Manufacturer, :Options_Data_Product, :Options_Data_SerialNumber, :Options_Data_FriendlyName, :Options_Data_Description, :Options_Data_OSDeviceID, :Options_Data_OSDeviceClass, :Options_Data_Comment, :Options_Data_USBVersion, :Options_Data_USBVersion_Format, :Options_Data_DeviceClass, :Options_Data_DeviceClass_Format, :Options_Data_DeviceSubClass, :Options_Data_DeviceSubClass_Format, :Options_Data_DeviceProtocol, :Options_Data_DeviceProtocol_Format, :Options_Data_VendorID, :Options_Data_VendorID_Format, :Options_Data_ProductID, :Options_Data_ProductID_Format, :Options_Data_ProductVersion, :Options_Data_ProductVersion_Format, :Options_Data_Device_Defaults, :SortItems, :FilterItems");
                    }
                }
                else {
                    // Non-element content left after MoveToContent, such as stray text between
                    // children, is reported and skipped the same way.
                    this.UnknownNode(((object)(o)), ":MainForm_Location, :MainForm_Size, :MainForm_WindowState, :MainForm_MRU, :Options_Gen_RecentFileValue, :Options_Gen_EditReadOnly, :Options_Gen_OpenFile, :Options_Gen_StartView, :Options_Gen_AtStartup, :Options_Merge_Invalid, :Options_Merge_Drop, :Options_Merge_Comment, :Options_Merge_FixData, :Options_Find_DisplayInfo, :Options_Find_DisplayWarning, :Options_Find_Populate, :Options_Find_Hide, :Options_Data_Name, :Options_Data_Access, :Options_Data_Enforcement, :Options_Data_Manufacturer, :Options_Data_Product, :Options_Data_SerialNumber, :Options_Data_FriendlyName, :Options_Data_Description, :Options_Data_OSDeviceID, :Options_Data_OSDeviceClass, :Options_Data_Comment, :Options_Data_USBVersion, :Options_Data_USBVersion_Format, :Options_Data_DeviceClass, :Options_Data_DeviceClass_Format, :Options_Data_DeviceSubClass, :Options_Data_DeviceSubClass_Format, :Options_Data_DeviceProtocol, :Options_Data_DeviceProtocol_Format, :Options_Data_VendorID, :Options_Data_VendorID_Format, :Options_Data_ProductID, :Options_Data_ProductID_Format, :Options_Data_ProductVersion, :Options_Data_ProductVersion_Format, :Options_Data_Device_Defaults, :SortItems, :FilterItems");
                }
                base.Reader.MoveToContent();
                base.CheckReaderCount(ref whileIterations0, ref readerCount0);
            }
            // Consumes the Settings end tag, leaving the reader at whatever follows the root.
            base.ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads one FilterItem made of Name, DateModified and a Criteria list, with each scalar
        /// taken at most once and in any order. Nil and xsi:type handling match ReadSettings: a nil
        /// element yields null and a foreign xsi:type throws.
        /// </summary>
        private FilterItem ReadFilterItem(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = (checkType ? this.GetXsiType() : null);
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if (((checkType 
                        && ((xsiType == null) == false)) 
                        && (((xsiType.Name == this.id_FilterItem) == false) 
                        || ((xsiType.Namespace == this.id_EmptyNamespace) == false)))) {
                throw this.CreateUnknownTypeException(xsiType);
            }
            if ((isNull == true)) {
                return null;
            }
            // Unlike ReadSettings, this reader never creates the Criteria list. It fills only a
            // list the new FilterItem already holds.
            FilterItem o = new FilterItem();
            System.Collections.Generic.List<FilterCriteria> a_0_0 = o.Criteria;
            bool[] paramsRead = new bool[3];
            while (base.Reader.MoveToNextAttribute()) {
                if ((base.IsXmlnsAttribute(base.Reader.Name) == false)) {
                    this.UnknownNode(((object)(o)));
                }
            }
            base.Reader.MoveToElement();
            // <FilterItem/> returns the object as constructed, with no Name, DateModified or
            // criteria read.
            if ((base.Reader.IsEmptyElement == true)) {
                base.Reader.Skip();
                return o;
            }
            base.Reader.ReadStartElement();
            base.Reader.MoveToContent();
            int whileIterations2 = 0;
            int readerCount2 = base.ReaderCount;
            while (((base.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (base.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if ((((paramsRead[0] == false) 
                                && (base.Reader.LocalName == this.id54_Name)) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // Name is kept as raw text.
                        o.Name = base.Reader.ReadElementString();
                        paramsRead[0] = true;
                    }
                    else {
                        if ((((paramsRead[1] == false) 
                                    && (base.Reader.LocalName == this.id55_DateModified)) 
                                    && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                            // ToDateTime parses XML Schema date-time text, and text it cannot
                            // parse throws FormatException.
                            o.DateModified = System.Xml.Serialization.XmlSerializationReader.ToDateTime(base.Reader.ReadElementString());
                            paramsRead[1] = true;
                        }
                        else {
                            if (((base.Reader.LocalName == this.id56_Criteria) 
                                        && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                                // Several <Criteria> elements may appear, and each one appends to
                                // the same list, as the lists in ReadSettings do.
                                if ((this.ReadNull() == false)) {
                                    System.Collections.Generic.List<FilterCriteria> a_2 = o.Criteria;
                                    // If the item holds no list, the whole Criteria element is
                                    // passed over and none of its entries are read. An empty
                                    // <Criteria/> is skipped as well and adds nothing.
                                    if (((a_2 == null) 
                                                || (base.Reader.IsEmptyElement == true))) {
                                        base.Reader.Skip();
                                    }
                                    else {
                                        base.Reader.ReadStartElement();
                                        base.Reader.MoveToContent();
                                        int whileIterations3 = 0;
                                        int readerCount3 = base.ReaderCount;
                                        while (((base.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                                    && (base.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                            if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                                if (((base.Reader.LocalName == this.id57_FilterCriteria) 
                                                            && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                                                    if ((a_2 == null)) {
                                                        base.Reader.Skip();
                                                    }
                                                    else {
                                                        // Each <FilterCriteria> is read with the nil and
                                                        // type checks on, so a nil entry adds null.
                                                        a_2.Add(this.ReadFilterCriteria(true, true));
                                                    }
                                                }
                                                else {
                                                    this.UnknownNode(null, ":FilterCriteria");
                                                }
                                            }
                                            else {
                                                this.UnknownNode(null, ":FilterCriteria");
                                            }
                                            base.Reader.MoveToContent();
                                            base.CheckReaderCount(ref whileIterations3, ref readerCount3);
                                        }
                                        base.ReadEndElement();
                                    }
                                }
                            }
                            else {
                                // Unknown children are reported with the three expected names and
                                // skipped.
                                this.UnknownNode(((object)(o)), ":Name, :DateModified, :Criteria");
                            }
                        }
                    }
                }
                else {
                    this.UnknownNode(((object)(o)), ":Name, :DateModified, :Criteria");
                }
                base.Reader.MoveToContent();
                base.CheckReaderCount(ref whileIterations2, ref readerCount2);
            }
            base.ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads one filter condition from the Column, Value, Operator and LogicalOperator
        /// children, each taken at most once and in any order. Operator and LogicalOperator go
        /// through string switches that throw on unknown text. Column and Value stay raw strings,
        /// so a comparison value of 10 is stored as the text "10".
        /// </summary>
        private FilterCriteria ReadFilterCriteria(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = (checkType ? this.GetXsiType() : null);
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if (((checkType 
                        && ((xsiType == null) == false)) 
                        && (((xsiType.Name == this.id57_FilterCriteria) == false) 
                        || ((xsiType.Namespace == this.id_EmptyNamespace) == false)))) {
                throw this.CreateUnknownTypeException(xsiType);
            }
            if ((isNull == true)) {
                return null;
            }
            FilterCriteria o = new FilterCriteria();
            bool[] paramsRead = new bool[6];
            while (base.Reader.MoveToNextAttribute()) {
                if ((base.IsXmlnsAttribute(base.Reader.Name) == false)) {
                    this.UnknownNode(((object)(o)));
                }
            }
            base.Reader.MoveToElement();
            if ((base.Reader.IsEmptyElement == true)) {
                base.Reader.Skip();
                return o;
            }
            base.Reader.ReadStartElement();
            base.Reader.MoveToContent();
            int whileIterations8 = 0;
            int readerCount8 = base.ReaderCount;
            while (((base.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (base.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if ((((paramsRead[0] == false) 
                                && (base.Reader.LocalName == this.id58_Column)) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Column = base.Reader.ReadElementString();
                        paramsRead[0] = true;
                    }
                    else {
                        if ((((paramsRead[1] == false) 
                                    && (base.Reader.LocalName == this.id59_Value)) 
                                    && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                            o.Value = base.Reader.ReadElementString();
                            paramsRead[1] = true;
                        }
                        else {
                            if ((((paramsRead[2] == false) 
                                        && (base.Reader.LocalName == this.id60_Operator)) 
                                        && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                                // Operator text must exactly match one of the names
                                // ReadFilterOperator lists.
                                o.Operator = this.ReadFilterOperator(base.Reader.ReadElementString());
                                paramsRead[2] = true;
                            }
                            else {
                                if ((((paramsRead[3] == false) 
                                            && (base.Reader.LocalName == this.id61_LogicalOperator)) 
                                            && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                                    // LogicalOperator accepts only And or Or.
                                    o.LogicalOperator = this.ReadLogicalOperator(base.Reader.ReadElementString());
                                    paramsRead[3] = true;
                                }
                                else {
                                    // Any other child inside FilterCriteria is reported and
                                    // skipped.
                                    this.UnknownNode(((object)(o)), ":Column, :Value, :Operator, :LogicalOperator");
                                }
                            }
                        }
                    }
                }
                else {
                    this.UnknownNode(((object)(o)), ":Column, :Value, :Operator, :LogicalOperator");
                }
                base.Reader.MoveToContent();
                base.CheckReaderCount(ref whileIterations8, ref readerCount8);
            }
            base.ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Maps exact text to LogicalOperator. The match is case-sensitive, so "and" or "OR"
        /// throws.
        /// </summary>
        private LogicalOperator ReadLogicalOperator(string s) {
            switch (s) {
                case "And":
                    return LogicalOperator.And;
                case "Or":
                    return LogicalOperator.Or;
            }
            // Unknown text ends the whole read with the exception from
            // CreateUnknownConstantException, which carries the text and the enum type. The other
            // enum switches in this class end the same way.
            throw this.CreateUnknownConstantException(s, typeof(LogicalOperator));
        }
        
        /// <summary>
        /// Maps the twelve operator names exactly as written. The negated forms are NotBeginWith,
        /// NotEndWith and NotContain, with no s, so "NotBeginsWith" throws.
        /// </summary>
        private FilterOperator ReadFilterOperator(string s) {
            switch (s) {
                case "GreaterThan":
                    return FilterOperator.GreaterThan;
                case "LessThan":
                    return FilterOperator.LessThan;
                case "GreaterThanOrEqual":
                    return FilterOperator.GreaterThanOrEqual;
                case "LessThanOrEqual":
                    return FilterOperator.LessThanOrEqual;
                case "EqualTo":
                    return FilterOperator.EqualTo;
                case "NotEqualTo":
                    return FilterOperator.NotEqualTo;
                case "BeginsWith":
                    return FilterOperator.BeginsWith;
                case "NotBeginWith":
                    return FilterOperator.NotBeginWith;
                case "EndsWith":
                    return FilterOperator.EndsWith;
                case "NotEndWith":
                    return FilterOperator.NotEndWith;
                case "Contains":
                    return FilterOperator.Contains;
                case "NotContain":
                    return FilterOperator.NotContain;
            }
            throw this.CreateUnknownConstantException(s, typeof(FilterOperator));
        }
        
        /// <summary>
        /// Reads one SortItem with the same layout and rules as ReadFilterItem. Its Criteria
        /// entries are &lt;SortCriteria&gt; elements, read by ReadSortCriteria.
        /// </summary>
        private SortItem ReadSortItem(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = (checkType ? this.GetXsiType() : null);
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if (((checkType 
                        && ((xsiType == null) == false)) 
                        && (((xsiType.Name == this.id_SortItem) == false) 
                        || ((xsiType.Namespace == this.id_EmptyNamespace) == false)))) {
                throw this.CreateUnknownTypeException(xsiType);
            }
            if ((isNull == true)) {
                return null;
            }
            SortItem o = new SortItem();
            System.Collections.Generic.List<SortCriteria> a_0_0 = o.Criteria;
            bool[] paramsRead = new bool[3];
            while (base.Reader.MoveToNextAttribute()) {
                if ((base.IsXmlnsAttribute(base.Reader.Name) == false)) {
                    this.UnknownNode(((object)(o)));
                }
            }
            base.Reader.MoveToElement();
            if ((base.Reader.IsEmptyElement == true)) {
                base.Reader.Skip();
                return o;
            }
            base.Reader.ReadStartElement();
            base.Reader.MoveToContent();
            int whileIterations10 = 0;
            int readerCount10 = base.ReaderCount;
            while (((base.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (base.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if ((((paramsRead[0] == false) 
                                && (base.Reader.LocalName == this.id54_Name)) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Name = base.Reader.ReadElementString();
                        paramsRead[0] = true;
                    }
                    else {
                        if ((((paramsRead[1] == false) 
                                    && (base.Reader.LocalName == this.id55_DateModified)) 
                                    && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                            o.DateModified = System.Xml.Serialization.XmlSerializationReader.ToDateTime(base.Reader.ReadElementString());
                            paramsRead[1] = true;
                        }
                        else {
                            if (((base.Reader.LocalName == this.id56_Criteria) 
                                        && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                                if ((this.ReadNull() == false)) {
                                    System.Collections.Generic.List<SortCriteria> a_2 = o.Criteria;
                                    // As in ReadFilterItem, a SortItem that holds no Criteria list
                                    // skips the element and reads none of its entries.
                                    if (((a_2 == null) 
                                                || (base.Reader.IsEmptyElement == true))) {
                                        base.Reader.Skip();
                                    }
                                    else {
                                        base.Reader.ReadStartElement();
                                        base.Reader.MoveToContent();
                                        int whileIterations11 = 0;
                                        int readerCount11 = base.ReaderCount;
                                        while (((base.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                                                    && (base.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                                            if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                                                if (((base.Reader.LocalName == this.id64_SortCriteria) 
                                                            && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                                                    if ((a_2 == null)) {
                                                        base.Reader.Skip();
                                                    }
                                                    else {
                                                        // Entries are appended in file order.
                                                        a_2.Add(this.ReadSortCriteria(true, true));
                                                    }
                                                }
                                                else {
                                                    this.UnknownNode(null, ":SortCriteria");
                                                }
                                            }
                                            else {
                                                this.UnknownNode(null, ":SortCriteria");
                                            }
                                            base.Reader.MoveToContent();
                                            base.CheckReaderCount(ref whileIterations11, ref readerCount11);
                                        }
                                        base.ReadEndElement();
                                    }
                                }
                            }
                            else {
                                this.UnknownNode(((object)(o)), ":Name, :DateModified, :Criteria");
                            }
                        }
                    }
                }
                else {
                    this.UnknownNode(((object)(o)), ":Name, :DateModified, :Criteria");
                }
                base.Reader.MoveToContent();
                base.CheckReaderCount(ref whileIterations10, ref readerCount10);
            }
            base.ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads one sort key from the Column and Direction children, each taken once and in any
        /// order. A &lt;SortCriteria/&gt;, or one with no Direction child, keeps whatever Direction
        /// the new object starts with.
        /// </summary>
        private SortCriteria ReadSortCriteria(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = (checkType ? this.GetXsiType() : null);
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if (((checkType 
                        && ((xsiType == null) == false)) 
                        && (((xsiType.Name == this.id64_SortCriteria) == false) 
                        || ((xsiType.Namespace == this.id_EmptyNamespace) == false)))) {
                throw this.CreateUnknownTypeException(xsiType);
            }
            if ((isNull == true)) {
                return null;
            }
            SortCriteria o = new SortCriteria();
            bool[] paramsRead = new bool[3];
            while (base.Reader.MoveToNextAttribute()) {
                if ((base.IsXmlnsAttribute(base.Reader.Name) == false)) {
                    this.UnknownNode(((object)(o)));
                }
            }
            base.Reader.MoveToElement();
            if ((base.Reader.IsEmptyElement == true)) {
                base.Reader.Skip();
                return o;
            }
            base.Reader.ReadStartElement();
            base.Reader.MoveToContent();
            int whileIterations12 = 0;
            int readerCount12 = base.ReaderCount;
            while (((base.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (base.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if ((((paramsRead[0] == false) 
                                && (base.Reader.LocalName == this.id58_Column)) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        o.Column = base.Reader.ReadElementString();
                        paramsRead[0] = true;
                    }
                    else {
                        if ((((paramsRead[1] == false) 
                                    && (base.Reader.LocalName == this.id65_Direction)) 
                                    && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                            // Direction must be exactly Ascending or Descending.
                            o.Direction = this.ReadSortDirection(base.Reader.ReadElementString());
                            paramsRead[1] = true;
                        }
                        else {
                            // Any other child, such as a Value or Operator copied over from filter
                            // criteria, is reported and skipped.
                            this.UnknownNode(((object)(o)), ":Column, :Direction");
                        }
                    }
                }
                else {
                    this.UnknownNode(((object)(o)), ":Column, :Direction");
                }
                base.Reader.MoveToContent();
                base.CheckReaderCount(ref whileIterations12, ref readerCount12);
            }
            base.ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Case-sensitive, so "ascending" throws.
        /// </summary>
        private SortDirection ReadSortDirection(string s) {
            switch (s) {
                case "Ascending":
                    return SortDirection.Ascending;
                case "Descending":
                    return SortDirection.Descending;
            }
            throw this.CreateUnknownConstantException(s, typeof(SortDirection));
        }
        
        /// <summary>
        /// Reads one DeviceDefaultItem, with Value kept as a raw string and Format parsed by
        /// ReadDisplayFormat. Each is taken at most once and in any order.
        /// </summary>
        private DeviceDefaultItem ReadDeviceDefaultItem(bool isNullable, bool checkType) {
            System.Xml.XmlQualifiedName xsiType = (checkType ? this.GetXsiType() : null);
            bool isNull = false;
            if (isNullable) {
                isNull = this.ReadNull();
            }
            if (((checkType 
                        && ((xsiType == null) == false)) 
                        && (((xsiType.Name == this.id_DeviceDefaultItem) == false) 
                        || ((xsiType.Namespace == this.id_EmptyNamespace) == false)))) {
                throw this.CreateUnknownTypeException(xsiType);
            }
            if ((isNull == true)) {
                return null;
            }
            DeviceDefaultItem o = new DeviceDefaultItem();
            bool[] paramsRead = new bool[2];
            while (base.Reader.MoveToNextAttribute()) {
                if ((base.IsXmlnsAttribute(base.Reader.Name) == false)) {
                    this.UnknownNode(((object)(o)));
                }
            }
            base.Reader.MoveToElement();
            if ((base.Reader.IsEmptyElement == true)) {
                base.Reader.Skip();
                return o;
            }
            base.Reader.ReadStartElement();
            base.Reader.MoveToContent();
            int whileIterations1 = 0;
            int readerCount1 = base.ReaderCount;
            while (((base.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (base.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if ((((paramsRead[0] == false) 
                                && (base.Reader.LocalName == this.id59_Value)) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // Value stays text whatever Format says, and nothing here compares the
                        // two, so a Hex format with non-hex text is stored as written.
                        o.Value = base.Reader.ReadElementString();
                        paramsRead[0] = true;
                    }
                    else {
                        if ((((paramsRead[1] == false) 
                                    && (base.Reader.LocalName == this.id67_Format)) 
                                    && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                            // Format text follows the rules of ReadDisplayFormat.
                            o.Format = this.ReadDisplayFormat(base.Reader.ReadElementString());
                            paramsRead[1] = true;
                        }
                        else {
                            this.UnknownNode(((object)(o)), ":Value, :Format");
                        }
                    }
                }
                else {
                    this.UnknownNode(((object)(o)), ":Value, :Format");
                }
                base.Reader.MoveToContent();
                base.CheckReaderCount(ref whileIterations1, ref readerCount1);
            }
            base.ReadEndElement();
            return o;
        }

        /// <summary>
        /// Only "String", "Number", "Hex", "Guid" and "DF_EXISTING" are accepted, with exact case;
        /// "hex" throws.
        /// </summary>
        private DisplayFormat ReadDisplayFormat(string s) {
            switch (s) {
                case "String":
                    return DisplayFormat.String;
                case "Number":
                    return DisplayFormat.Number;
                case "Hex":
                    return DisplayFormat.Hex;
                case "Guid":
                    return DisplayFormat.Guid;
                case "DF_EXISTING":
                    return DisplayFormat.DF_EXISTING;
            }
            // Any other text, including an empty element, throws here and ends the whole read.
            throw this.CreateUnknownConstantException(s, typeof(DisplayFormat));
        }
        
        /// <summary>
        /// The text "Default" maps here to RSDEnforcement.Default and in ReadUSBAccess to
        /// USBAccess.Default. Which one applies depends only on the element being read.
        /// </summary>
        private RSDEnforcement ReadRSDEnforcement(string s) {
            switch (s) {
                case "EnableAllAccess":
                    return RSDEnforcement.EnableAllAccess;
                case "DisableAllAccess":
                    return RSDEnforcement.DisableAllAccess;
                case "ReadOnlyAccess":
                    return RSDEnforcement.ReadOnlyAccess;
                case "Default":
                    return RSDEnforcement.Default;
            }
            throw this.CreateUnknownConstantException(s, typeof(RSDEnforcement));
        }
        
        /// <summary>
        /// Maps exact text to one of five USBAccess values; anything else throws.
        /// </summary>
        private USBAccess ReadUSBAccess(string s) {
            switch (s) {
                case "Allow":
                    return USBAccess.Allow;
                case "Block":
                    return USBAccess.Block;
                case "AlwaysAllow":
                    return USBAccess.AlwaysAllow;
                case "AlwaysBlock":
                    return USBAccess.AlwaysBlock;
                case "Default":
                    return USBAccess.Default;
            }
            throw this.CreateUnknownConstantException(s, typeof(USBAccess));
        }
        
        /// <summary>
        /// Accepts All, RemovableDrive and USBDevice exactly as written; other text throws.
        /// </summary>
        private DeviceType ReadDeviceType(string s) {
            switch (s) {
                case "All":
                    return DeviceType.All;
                case "RemovableDrive":
                    return DeviceType.RemovableDrive;
                case "USBDevice":
                    return DeviceType.USBDevice;
            }
            throw this.CreateUnknownConstantException(s, typeof(DeviceType));
        }
        
        /// <summary>
        /// Accepts EmptyWorkspace, NewDocument and OpenFile exactly as written; other text throws.
        /// </summary>
        private OptionAtStartup ReadOptionAtStartup(string s) {
            switch (s) {
                case "EmptyWorkspace":
                    return OptionAtStartup.EmptyWorkspace;
                case "NewDocument":
                    return OptionAtStartup.NewDocument;
                case "OpenFile":
                    return OptionAtStartup.OpenFile;
            }
            throw this.CreateUnknownConstantException(s, typeof(OptionAtStartup));
        }
        
        /// <summary>
        /// Only the three FormWindowState names are accepted. A numeric form such as "2" throws,
        /// even though 2 is the underlying value of Maximized.
        /// </summary>
        private System.Windows.Forms.FormWindowState ReadFormWindowState(string s) {
            switch (s) {
                case "Normal":
                    return System.Windows.Forms.FormWindowState.Normal;
                case "Minimized":
                    return System.Windows.Forms.FormWindowState.Minimized;
                case "Maximized":
                    return System.Windows.Forms.FormWindowState.Maximized;
            }
            throw this.CreateUnknownConstantException(s, typeof(System.Windows.Forms.FormWindowState));
        }
        
        /// <summary>
        /// Reads a Size from the Width and Height children. Size is a value type, so there is no
        /// nil check and the result is never null. The checkType flag controls only the xsi:type
        /// test, which accepts Size in no namespace.
        /// </summary>
        private System.Drawing.Size ReadSize(bool checkType) {
            System.Xml.XmlQualifiedName xsiType = (checkType ? this.GetXsiType() : null);
            if (((checkType 
                        && ((xsiType == null) == false)) 
                        && (((xsiType.Name == this.id68_Size) == false) 
                        || ((xsiType.Namespace == this.id_EmptyNamespace) == false)))) {
                throw this.CreateUnknownTypeException(xsiType);
            }
            System.Drawing.Size o;
            // Starts at 0 x 0, so any side the file leaves out stays 0. For example,
            // <MainForm_Size><Width>800</Width></MainForm_Size> gives 800 x 0.
            o = new System.Drawing.Size();
            bool[] paramsRead = new bool[2];
            while (base.Reader.MoveToNextAttribute()) {
                if ((base.IsXmlnsAttribute(base.Reader.Name) == false)) {
                    this.UnknownNode(((object)(o)));
                }
            }
            base.Reader.MoveToElement();
            // An empty size element returns 0 x 0, and Skip moves past it.
            if ((base.Reader.IsEmptyElement == true)) {
                base.Reader.Skip();
                return o;
            }
            base.Reader.ReadStartElement();
            base.Reader.MoveToContent();
            int whileIterations19 = 0;
            int readerCount19 = base.ReaderCount;
            while (((base.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (base.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if ((((paramsRead[0] == false) 
                                && (base.Reader.LocalName == this.id69_Width)) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // Width and Height are parsed with XmlConvert.ToInt32, and any int is
                        // kept, including zero or a negative value: "-5" gives -5.
                        o.Width = System.Xml.XmlConvert.ToInt32(base.Reader.ReadElementString());
                        paramsRead[0] = true;
                    }
                    else {
                        if ((((paramsRead[1] == false) 
                                    && (base.Reader.LocalName == this.id70_Height)) 
                                    && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                            o.Height = System.Xml.XmlConvert.ToInt32(base.Reader.ReadElementString());
                            paramsRead[1] = true;
                        }
                        else {
                            // A repeated Width or Height, or any other child, is reported and
                            // skipped, and the first value stays.
                            this.UnknownNode(((object)(o)), ":Width, :Height");
                        }
                    }
                }
                else {
                    this.UnknownNode(((object)(o)), ":Width, :Height");
                }
                base.Reader.MoveToContent();
                base.CheckReaderCount(ref whileIterations19, ref readerCount19);
            }
            base.ReadEndElement();
            return o;
        }
        
        /// <summary>
        /// Reads a Point from the X and Y children, mirroring ReadSize. It is a value type with no
        /// nil check, each coordinate is read once, and any coordinate the file leaves out is 0.
        /// For example, &lt;MainForm_Location&gt;&lt;Y&gt;40&lt;/Y&gt;&lt;/MainForm_Location&gt;
        /// gives (0, 40).
        /// </summary>
        private System.Drawing.Point ReadPoint(bool checkType) {
            System.Xml.XmlQualifiedName xsiType = (checkType ? this.GetXsiType() : null);
            if (((checkType 
                        && ((xsiType == null) == false)) 
                        && (((xsiType.Name == this.id71_Point) == false) 
                        || ((xsiType.Namespace == this.id_EmptyNamespace) == false)))) {
                throw this.CreateUnknownTypeException(xsiType);
            }
            System.Drawing.Point o;
            o = new System.Drawing.Point();
            bool[] paramsRead = new bool[2];
            while (base.Reader.MoveToNextAttribute()) {
                if ((base.IsXmlnsAttribute(base.Reader.Name) == false)) {
                    this.UnknownNode(((object)(o)));
                }
            }
            base.Reader.MoveToElement();
            // An empty location element returns (0, 0).
            if ((base.Reader.IsEmptyElement == true)) {
                base.Reader.Skip();
                return o;
            }
            base.Reader.ReadStartElement();
            base.Reader.MoveToContent();
            int whileIterations20 = 0;
            int readerCount20 = base.ReaderCount;
            while (((base.Reader.NodeType != System.Xml.XmlNodeType.EndElement) 
                        && (base.Reader.NodeType != System.Xml.XmlNodeType.None))) {
                if ((base.Reader.NodeType == System.Xml.XmlNodeType.Element)) {
                    if ((((paramsRead[0] == false) 
                                && (base.Reader.LocalName == this.id72_X)) 
                                && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                        // Any int is accepted for either coordinate, so "-1920" is stored as
                        // -1920.
                        o.X = System.Xml.XmlConvert.ToInt32(base.Reader.ReadElementString());
                        paramsRead[0] = true;
                    }
                    else {
                        if ((((paramsRead[1] == false) 
                                    && (base.Reader.LocalName == this.id73_Y)) 
                                    && (base.Reader.NamespaceURI == this.id_EmptyNamespace))) {
                            o.Y = System.Xml.XmlConvert.ToInt32(base.Reader.ReadElementString());
                            paramsRead[1] = true;
                        }
                        else {
                            this.UnknownNode(((object)(o)), ":X, :Y");
                        }
                    }
                }
                else {
                    this.UnknownNode(((object)(o)), ":X, :Y");
                }
                base.Reader.MoveToContent();
                base.CheckReaderCount(ref whileIterations20, ref readerCount20);
            }
            // Consumes the end tag of the element that was passed in, so ReadSettings continues
            // with the next child.
            base.ReadEndElement();
            return o;
        }
    }
}
