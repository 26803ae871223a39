/*
 * Turns a Settings object into XML by hand, on top of the XmlSerializationWriter base class, which
 * owns the output writer and the helper calls used here. The public WriteSettings opens the
 * document and hands off to a private overload. That overload writes each setting as a child
 * element in a fixed order and goes down into nested writers for window geometry, device defaults,
 * sort items and filter items. Each object writer follows the same steps: null check, exact-type
 * check, start element, fields, end element. Enum fields pass through small switch methods that
 * return each known member's name and throw on any other value, which stops the whole document.
 */
namespace BRINELIX.Tools.Scanner {
    using System.Xml.Serialization;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Collections.Generic;
    
    
    #region XmlSerializer code
	/// <summary>
	/// The base class must have its output writer set before any Write call here; this class only
	/// adds the element layout for Settings and the types it contains.
	/// </summary>
	public  class XmlSerializationWriterSettings : System.Xml.Serialization.XmlSerializationWriter {
		
		/// <summary>
		/// No callbacks are registered, because every type this writer meets is written by one of
		/// its own private methods below.
		/// </summary>
		protected override void InitCallbacks() {
		}
		
		/// <summary>
		/// Entry point for a whole document: o must be a Settings instance or null, since the cast
		/// below throws InvalidCastException for any other type.
		/// </summary>
		public void WriteSettings(object o) {
			this.WriteStartDocument();
			// A null object still gives a well-formed document: a single Settings element marked
			// xsi:nil, and nothing else.
			if ((o == null)) {
				this.WriteNullTagLiteral(@"Settings", @"");
				return;
			}
			// Marks the next element as the top-level one, so the base writer can put its
			// namespace declarations on the root Settings element.
			this.TopLevelElement();
			// isNullable is true and needType is false, so the nested call runs the exact-type
			// check and never writes xsi:type on the root.
			this.WriteSettings(@"Settings", @"", ((BRINELIX.Tools.Scanner.Settings)(o)), true, false);
		}
		
		#pragma warning disable 1591
		
		/// <summary>
		/// Shared shape of all object writers here: n and ns name the element, isNullable decides
		/// whether null becomes a nil tag or nothing at all, and needType adds an xsi:type
		/// attribute.
		/// </summary>
		private void WriteSettings(string n, string ns, BRINELIX.Tools.Scanner.Settings o, bool isNullable, bool needType) {
			// With isNullable false a null Settings writes no element at all; with true it writes
			// an element marked xsi:nil.
			if ((o == null)) {
				if (isNullable) {
					this.WriteNullTagLiteral(n, ns);
				}
				return;
			}
			System.Type type;
			// Only the exact Settings type is accepted when no xsi:type is written, so a subclass
			// instance throws instead of being written with a missing type.
			if ((needType == false)) {
				type = o.GetType();
				if ((type != typeof(BRINELIX.Tools.Scanner.Settings))) {
					throw this.CreateUnknownTypeException(((object)(o)));
				}
			}
			// The object passed here is matched by WriteEndElement(o) at the end of the method, so
			// the two calls must stay paired.
			this.WriteStartElement(n, ns, ((object)(o)), false, null);
			if (needType) {
				this.WriteXsiType(@"Settings", @"");
			}
			// Point and Size are value types, so they are passed with no isNullable flag and
			// always produce an element.
			this.WritePoint(@"MainForm_Location", @"", o.@MainForm_Location, false);
			this.WriteSize(@"MainForm_Size", @"", o.@MainForm_Size, false);
			// The window state is written as its member name, such as "Maximized", not as its
			// number.
			this.WriteElementString(@"MainForm_WindowState", @"", this.WriteFormWindowState(o.@MainForm_WindowState));
			// A null list writes no MainForm_MRU element at all, while an empty list writes an
			// empty one, so the two cases stay distinct in the output.
			System.Collections.Generic.List<string> a_3 = o.@MainForm_MRU;
			if ((a_3 != null)) {
				this.WriteStartElement(@"MainForm_MRU", @"", null, false);
				for (int ia = 0; (ia < ((System.Collections.ICollection)(a_3)).Count); ia++) {
					// Null entries are kept as nil-marked string elements, so ["a", null] becomes
					// two string children, the second with xsi:nil="true".
					this.WriteNullableStringLiteral(@"string", @"", a_3[ia]);
				}
				this.WriteEndElement();
			}
			// XmlConvert gives culture-independent text, for example "true" or "false" for a bool,
			// so the file reads the same on any machine locale.
			this.WriteElementStringRaw(@"Options_Gen_RecentFileValue", @"", System.Xml.XmlConvert.ToString(o.@Options_Gen_RecentFileValue));
			this.WriteElementStringRaw(@"Options_Gen_EditReadOnly", @"", System.Xml.XmlConvert.ToString(o.@Options_Gen_EditReadOnly));
			this.WriteElementStringRaw(@"Options_Gen_OpenFile", @"", System.Xml.XmlConvert.ToString(o.@Options_Gen_OpenFile));
			this.WriteElementString(@"Options_Gen_StartView", @"", this.WriteDeviceType(o.@Options_Gen_StartView));
			this.WriteElementString(@"Options_Gen_AtStartup", @"", this.WriteOptionAtStartup(o.@Options_Gen_AtStartup));
			// Same null-versus-empty rule as the MRU list; each bool entry becomes a "boolean"
			// child.
			System.Collections.Generic.List<bool> a_9 = o.@Options_Merge_Invalid;
			if ((a_9 != null)) {
				this.WriteStartElement(@"Options_Merge_Invalid", @"", null, false);
				for (int ia = 0; (ia < ((System.Collections.ICollection)(a_9)).Count); ia++) {
					this.WriteElementStringRaw(@"boolean", @"", System.Xml.XmlConvert.ToString(a_9[ia]));
				}
				this.WriteEndElement();
			}
			this.WriteElementStringRaw(@"Options_Merge_Drop", @"", System.Xml.XmlConvert.ToString(o.@Options_Merge_Drop));
			this.WriteElementStringRaw(@"Options_Merge_Comment", @"", System.Xml.XmlConvert.ToString(o.@Options_Merge_Comment));
			this.WriteElementStringRaw(@"Options_Merge_FixData", @"", System.Xml.XmlConvert.ToString(o.@Options_Merge_FixData));
			this.WriteElementStringRaw(@"Options_Find_DisplayInfo", @"", System.Xml.XmlConvert.ToString(o.@Options_Find_DisplayInfo));
			this.WriteElementStringRaw(@"Options_Find_DisplayWarning", @"", System.Xml.XmlConvert.ToString(o.@Options_Find_DisplayWarning));
			this.WriteElementStringRaw(@"Options_Find_Populate", @"", System.Xml.XmlConvert.ToString(o.@Options_Find_Populate));
			this.WriteElementStringRaw(@"Options_Find_Hide", @"", System.Xml.XmlConvert.ToString(o.@Options_Find_Hide));
			// Free-text fields go through WriteElementString, which escapes markup characters,
			// while the raw calls above pass text already formatted by XmlConvert.
			this.WriteElementString(@"Options_Data_Name", @"", o.@Options_Data_Name);
			this.WriteElementString(@"Options_Data_Access", @"", this.WriteUSBAccess(o.@Options_Data_Access));
			this.WriteElementString(@"Options_Data_Enforcement", @"", this.WriteRSDEnforcement(o.@Options_Data_Enforcement));
			this.WriteElementString(@"Options_Data_Manufacturer", @"", o.@Options_Data_Manufacturer);
			this.WriteElementString(@"Options_Data_Product", @"", o.@Options_Data_Product);
			this.WriteElementString(@"Options_Data_SerialNumber", @"", o.@Options_Data_SerialNumber);
			this.WriteElementString(@"Options_Data_FriendlyName", @"", o.@Options_Data_FriendlyName);
			this.WriteElementString(@"Options_Data_Description", @"", o.@Options_Data_Description);
			this.WriteElementString(@"Options_Data_OSDeviceID", @"", o.@Options_Data_OSDeviceID);
			this.WriteElementString(@"Options_Data_OSDeviceClass", @"", o.@Options_Data_OSDeviceClass);
			this.WriteElementString(@"Options_Data_Comment", @"", o.@Options_Data_Comment);
			// Each numeric device field is followed by a _Format element, so a value and its
			// display format always sit next to each other in the output.
			this.WriteElementStringRaw(@"Options_Data_USBVersion", @"", System.Xml.XmlConvert.ToString(o.@Options_Data_USBVersion));
			// WriteDisplayFormat throws on an unnamed value, so one bad format field stops the
			// save part-way through the document.
			this.WriteElementString(@"Options_Data_USBVersion_Format", @"", this.WriteDisplayFormat(o.@Options_Data_USBVersion_Format));
			this.WriteElementStringRaw(@"Options_Data_DeviceClass", @"", System.Xml.XmlConvert.ToString(o.@Options_Data_DeviceClass));
			this.WriteElementString(@"Options_Data_DeviceClass_Format", @"", this.WriteDisplayFormat(o.@Options_Data_DeviceClass_Format));
			this.WriteElementStringRaw(@"Options_Data_DeviceSubClass", @"", System.Xml.XmlConvert.ToString(o.@Options_Data_DeviceSubClass));
			this.WriteElementString(@"Options_Data_DeviceSubClass_Format", @"", this.WriteDisplayFormat(o.@Options_Data_DeviceSubClass_Format));
			this.WriteElementStringRaw(@"Options_Data_DeviceProtocol", @"", System.Xml.XmlConvert.ToString(o.@Options_Data_DeviceProtocol));
			this.WriteElementString(@"Options_Data_DeviceProtocol_Format", @"", this.WriteDisplayFormat(o.@Options_Data_DeviceProtocol_Format));
			this.WriteElementStringRaw(@"Options_Data_VendorID", @"", System.Xml.XmlConvert.ToString(o.@Options_Data_VendorID));
			this.WriteElementString(@"Options_Data_VendorID_Format", @"", this.WriteDisplayFormat(o.@Options_Data_VendorID_Format));
			this.WriteElementStringRaw(@"Options_Data_ProductID", @"", System.Xml.XmlConvert.ToString(o.@Options_Data_ProductID));
			this.WriteElementString(@"Options_Data_ProductID_Format", @"", this.WriteDisplayFormat(o.@Options_Data_ProductID_Format));
			this.WriteElementStringRaw(@"Options_Data_ProductVersion", @"", System.Xml.XmlConvert.ToString(o.@Options_Data_ProductVersion));
			this.WriteElementString(@"Options_Data_ProductVersion_Format", @"", this.WriteDisplayFormat(o.@Options_Data_ProductVersion_Format));
			// Each default item is written with isNullable true, so a null entry in the list stays
			// in place as a nil DeviceDefaultItem element.
			System.Collections.Generic.List<BRINELIX.Tools.Scanner.DeviceDefaultItem> a_21 = o.@Options_Data_Device_Defaults;
			if ((a_21 != null)) {
				this.WriteStartElement(@"Options_Data_Device_Defaults", @"", null, false);
				for (int ia = 0; (ia < ((System.Collections.ICollection)(a_21)).Count); ia++) {
					// Child elements take their names from the item type ("DeviceDefaultItem"),
					// not from the list property.
					this.WriteDeviceDefaultItem(@"DeviceDefaultItem", @"", a_21[ia], true, false);
				}
				this.WriteEndElement();
			}
			// Sort and filter lists follow the same pattern, one typed child element per entry and
			// nil elements for null entries.
			System.Collections.Generic.List<BRINELIX.Tools.Scanner.SortItem> a_22 = o.@SortItems;
			if ((a_22 != null)) {
				this.WriteStartElement(@"SortItems", @"", null, false);
				for (int ia = 0; (ia < ((System.Collections.ICollection)(a_22)).Count); ia++) {
					this.WriteSortItem(@"SortItem", @"", a_22[ia], true, false);
				}
				this.WriteEndElement();
			}
			// The filter list is the last child, so it closes the Settings element's content.
			System.Collections.Generic.List<BRINELIX.Tools.Scanner.FilterItem> a_23 = o.@FilterItems;
			if ((a_23 != null)) {
				this.WriteStartElement(@"FilterItems", @"", null, false);
				for (int ia = 0; (ia < ((System.Collections.ICollection)(a_23)).Count); ia++) {
					this.WriteFilterItem(@"FilterItem", @"", a_23[ia], true, false);
				}
				this.WriteEndElement();
			}
			// Ends the root element and releases o, pairing with the WriteStartElement call that
			// opened it.
			this.WriteEndElement(o);
		}

        /// <summary>
        /// Writes one named filter: its name, its modification time, then its criteria list, in
        /// that order.
        /// </summary>
        private void WriteFilterItem(string n, string ns, FilterItem o, bool isNullable, bool needType)
        {
            if ((o == null))
            {
                if (isNullable)
                {
                    this.WriteNullTagLiteral(n, ns);
                }
                return;
            }
            if ((needType == false))
            {
                System.Type type = o.GetType();
                if ((type != typeof(FilterItem)))
                {
                    throw this.CreateUnknownTypeException(o);
                }
            }
            this.WriteStartElement(n, ns,o, false, null);
            if (needType)
            {
                this.WriteXsiType("FilterItem", "");
            }
            this.WriteElementString("Name", "", o.Name);
            // FromDateTime from the base class formats the date as XML date-time text, with no
            // dependence on the current culture.
            this.WriteElementStringRaw("DateModified", "", FromDateTime(o.DateModified));
            // Here List.Count is read directly, with no ICollection cast; the result is the same.
            List<FilterCriteria> a_3 = o.Criteria;
            if ((a_3 != null))
            {
                this.WriteStartElement("Criteria", "", null, false);
                for (int ia = 0; (ia < a_3.Count); ia++)
                {
                    // Null criteria entries become nil FilterCriteria elements, so their positions
                    // in the list are kept.
                    this.WriteFilterCriteria("FilterCriteria", "", a_3[ia], true, false);
                }
                this.WriteEndElement();
            }
            this.WriteEndElement(o);
        }

        /// <summary>
        /// One filter condition: column, compared value, comparison operator, and the logical
        /// operator that links it to the next condition.
        /// </summary>
        private void WriteFilterCriteria(string n, string ns, FilterCriteria o, bool isNullable, bool needType)
        {
            if ((o == null))
            {
                if (isNullable)
                {
                    this.WriteNullTagLiteral(n, ns);
                }
                return;
            }
            if ((needType == false))
            {
                System.Type type = o.GetType();
                if ((type != typeof(FilterCriteria)))
                {
                    throw this.CreateUnknownTypeException(o);
                }
            }
            this.WriteStartElement(n, ns, o, false, null);
            if (needType)
            {
                this.WriteXsiType("FilterCriteria", "");
            }
            this.WriteElementString("Column", "", o.Column);
            this.WriteElementString("Value", "", o.Value);
            // Both operator enums are written by name, so renaming an enum member changes the text
            // written to the file.
            this.WriteElementString("Operator", "", this.WriteFilterOperator(o.Operator));
            this.WriteElementString("LogicalOperator", "", this.WriteLogicalOperator(o.LogicalOperator));
            this.WriteEndElement(o);
        }

        /// <summary>
        /// Maps And and Or to their names; any other value, such as (LogicalOperator)7, throws with
        /// "7" and the enum's type name in the message.
        /// </summary>
        private string WriteLogicalOperator(LogicalOperator v)
        {
            string s = null;
            switch (v)
            {
                case LogicalOperator.And:
                    s = "And";
                    break;
                case LogicalOperator.Or:
                    s = "Or";
                    break;
                default:
                    // The value is formatted with the invariant culture, so the number in the
                    // error text does not depend on the machine locale.
                    throw CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), "BRINELIX.Tools.Scanner.LogicalOperator");
            }
            return s;
        }

        /// <summary>
        /// Covers twelve named comparison operators; any other value throws instead of writing a
        /// number.
        /// </summary>
        private string WriteFilterOperator(FilterOperator v)
        {
            string s = null;
            switch (v)
            {
                case FilterOperator.GreaterThan:
                    s = "GreaterThan";
                    break;
                case FilterOperator.LessThan:
                    s = "LessThan";
                    break;
                case FilterOperator.GreaterThanOrEqual:
                    s = "GreaterThanOrEqual";
                    break;
                case FilterOperator.LessThanOrEqual:
                    s = "LessThanOrEqual";
                    break;
                case FilterOperator.EqualTo:
                    s = "EqualTo";
                    break;
                case FilterOperator.NotEqualTo:
                    s = "NotEqualTo";
                    break;
                case FilterOperator.BeginsWith:
                    s = "BeginsWith";
                    break;
                case FilterOperator.NotBeginWith:
                    s = "NotBeginWith";
                    break;
                case FilterOperator.EndsWith:
                    s = "EndsWith";
                    break;
                case FilterOperator.NotEndWith:
                    s = "NotEndWith";
                    break;
                case FilterOperator.Contains:
                    s = "Contains";
                    break;
                case FilterOperator.NotContain:
                    s = "NotContain";
                    break;
                default:
                    throw CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), "BRINELIX.Tools.Scanner.FilterOperator");
            }
            return s;
        }

        /// <summary>
        /// Same layout as WriteFilterItem, except that its criteria are SortCriteria elements.
        /// </summary>
        private void WriteSortItem(string n, string ns, SortItem o, bool isNullable, bool needType)
        {
            if ((o == null))
            {
                if (isNullable)
                {
                    this.WriteNullTagLiteral(n, ns);
                }
                return;
            }
            if ((needType == false))
            {
                System.Type type = o.GetType();
                if ((type != typeof(SortItem)))
                {
                    throw this.CreateUnknownTypeException(o);
                }
            }
            this.WriteStartElement(n, ns, o, false, null);
            if (needType)
            {
                this.WriteXsiType("SortItem", "");
            }
            this.WriteElementString("Name", "", o.Name);
            // DateModified uses the same base-class date formatting as in filter items.
            this.WriteElementStringRaw("DateModified", "", FromDateTime(o.DateModified));
            List<SortCriteria> a_3 = o.Criteria;
            if ((a_3 != null))
            {
                this.WriteStartElement("Criteria", "", null, false);
                for (int ia = 0; (ia < a_3.Count); ia++)
                {
                    this.WriteSortCriteria("SortCriteria", "", a_3[ia], true, false);
                }
                this.WriteEndElement();
            }
            this.WriteEndElement(o);
        }

        /// <summary>
        /// One sort key: the column name and its direction.
        /// </summary>
        private void WriteSortCriteria(string n, string ns, SortCriteria o,
                                       bool isNullable, bool needType)
        {
            if ((o == null))
            {
                if (isNullable)
                {
                    this.WriteNullTagLiteral(n, ns);
                }
                return;
            }
            if ((needType == false))
            {
                System.Type type = o.GetType();
                if ((type != typeof(SortCriteria)))
                {
                    throw this.CreateUnknownTypeException(o);
                }
            }
            this.WriteStartElement(n, ns, o, false, null);
            if (needType)
            {
                this.WriteXsiType("SortCriteria", "");
            }
            this.WriteElementString("Column", "", o.Column);
            this.WriteElementString("Direction", "", this.WriteSortDirection(o.Direction));
            this.WriteEndElement(o);
        }

        /// <summary>
        /// Only Ascending and Descending can be written; any other value throws with its number in
        /// the message.
        /// </summary>
        private string WriteSortDirection(SortDirection v)
        {
            string s = null;
            switch (v)
            {
                case SortDirection.Ascending:
                    s = "Ascending";
                    break;
                case SortDirection.Descending:
                    s = "Descending";
                    break;
                default:
                    throw CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), "BRINELIX.Tools.Scanner.SortDirection");
            }
            return s;
        }

        /// <summary>
        /// One device default: a text value and the display format used for it.
        /// </summary>
        private void WriteDeviceDefaultItem(string n, string ns, DeviceDefaultItem o, 
                                             bool isNullable, bool needType)
        {
            if ((o == null))
            {
                if (isNullable)
                {
                    this.WriteNullTagLiteral(n, ns);
                }
                return;
            }
            if ((needType == false))
            {
                System.Type type = o.GetType();
                if ((type != typeof(DeviceDefaultItem)))
                {
                    throw this.CreateUnknownTypeException(o);
                }
            }
            this.WriteStartElement(n, ns, o, false, null);
            if (needType)
            {
                this.WriteXsiType("DeviceDefaultItem", "");
            }
            this.WriteElementString("Value", "", o.Value);
            // An unnamed Format value here throws and stops the whole Settings document, not only
            // this item.
            this.WriteElementString("Format", "", this.WriteDisplayFormat(o.Format));
            this.WriteEndElement(o);
        }

        /// <summary>
        /// Only String, Number, Hex, Guid and DF_EXISTING can be written. Any other DisplayFormat value
        /// makes the whole save throw.
        /// </summary>
        private string WriteDisplayFormat(DisplayFormat v)
        {
            // The result stays null only until a case sets it; the default branch throws, so this
            // method never returns null.
            string s = null;
            switch (v)
            {
                case DisplayFormat.String:
                    s = "String";
                    break;
                case DisplayFormat.Number:
                    s = "Number";
                    break;
                case DisplayFormat.Hex:
                    s = "Hex";
                    break;
                case DisplayFormat.Guid:
                    s = "Guid";
                    break;
                case DisplayFormat.DF_EXISTING:
                    s = "DF_EXISTING";
                    break;
                default:
                    // For example, (DisplayFormat)99 ends here and reports "99" with the
                    // DisplayFormat type name.
                    throw CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), "BRINELIX.Tools.Scanner.DisplayFormat");
            }
            return s;
        }

        /// <summary>
        /// Four named enforcement values are written by name; any other value throws.
        /// </summary>
        private string WriteRSDEnforcement(RSDEnforcement v)
        {
            string s = null;
            switch (v)
            {
                case RSDEnforcement.EnableAllAccess:
                    s = "EnableAllAccess";
                    break;
                case RSDEnforcement.DisableAllAccess:
                    s = "DisableAllAccess";
                    break;
                case RSDEnforcement.ReadOnlyAccess:
                    s = "ReadOnlyAccess";
                    break;
                case RSDEnforcement.Default:
                    s = "Default";
                    break;
                default:
                    throw CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), "BRINELIX.Tools.Scanner.RSDEnforcement");
            }
            return s;
        }

        /// <summary>
        /// Five named access values are written by name; any other value throws.
        /// </summary>
        private string WriteUSBAccess(USBAccess v)
        {
            string s = null;
            switch (v)
            {
                case USBAccess.Allow:
                    s = "Allow";
                    break;
                case USBAccess.Block:
                    s = "Block";
                    break;
                case USBAccess.AlwaysAllow:
                    s = "AlwaysAllow";
                    break;
                case USBAccess.AlwaysBlock:
                    s = "AlwaysBlock";
                    break;
                case USBAccess.Default:
                    s = "Default";
                    break;
                default:
                    throw CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), "BRINELIX.Tools.Scanner.USBAccess");
            }
            return s;
        }

        /// <summary>
        /// Writes the start-view setting; only All, RemovableDrive and USBDevice have names here.
        /// </summary>
        private string WriteDeviceType(DeviceType v)
        {
            string s = null;
            switch (v)
            {
                case DeviceType.All:
                    s = "All";
                    break;
                case DeviceType.RemovableDrive:
                    s = "RemovableDrive";
                    break;
                case DeviceType.USBDevice:
                    s = "USBDevice";
                    break;
                default:
                    throw CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), "BRINELIX.Tools.Scanner.DeviceType");
            }
            return s;
        }

        /// <summary>
        /// Writes the startup option; only its three named members are accepted.
        /// </summary>
        private string WriteOptionAtStartup(OptionAtStartup v)
        {
            string s = null;
            switch (v)
            {
                case OptionAtStartup.EmptyWorkspace:
                    s = "EmptyWorkspace";
                    break;
                case OptionAtStartup.NewDocument:
                    s = "NewDocument";
                    break;
                case OptionAtStartup.OpenFile:
                    s = "OpenFile";
                    break;
                default:
                    throw CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), "BRINELIX.Tools.Scanner.OptionAtStartup");
            }
            return s;
        }

        /// <summary>
        /// Handles the three FormWindowState members by name; any other value cast to this enum
        /// throws.
        /// </summary>
        private string WriteFormWindowState(System.Windows.Forms.FormWindowState v)
        {
            string s = null;
            switch (v)
            {
                case System.Windows.Forms.FormWindowState.Normal:
                    s = "Normal";
                    break;
                case System.Windows.Forms.FormWindowState.Minimized:
                    s = "Minimized";
                    break;
                case System.Windows.Forms.FormWindowState.Maximized:
                    s = "Maximized";
                    break;
                default:
                    throw CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), "System.Windows.Forms.FormWindowState");
            }
            return s;
        }
		
		/// <summary>
		/// No isNullable parameter, since a Size value cannot be null; the element always holds
		/// Width and Height children.
		/// </summary>
		private void WriteSize(string n, string ns, System.Drawing.Size o,
                               bool needType)
        {
			// The argument's declared type is already System.Drawing.Size, so with needType false
			// this check follows the same steps as in the other writers.
			if ((needType == false)) {
				System.Type type = o.GetType();
				if ((type != typeof(System.Drawing.Size))) {
					throw this.CreateUnknownTypeException(((object)(o)));
				}
			}
			// The struct is boxed to be passed as an object, and the same value is passed to
			// WriteEndElement below to close the element.
			this.WriteStartElement(n, ns, ((object)(o)), false, null);
			if (needType) {
				this.WriteXsiType(@"Size", @"");
			}
			this.WriteElementStringRaw(@"Width", @"", System.Xml.XmlConvert.ToString(o.@Width));
			this.WriteElementStringRaw(@"Height", @"", System.Xml.XmlConvert.ToString(o.@Height));
			this.WriteEndElement(o);
		}
		
		/// <summary>
		/// Writes a Point as an element with X and Y children, using the same steps as WriteSize.
		/// </summary>
		private void WritePoint(string n, string ns, System.Drawing.Point o,
                                bool needType)
        {
			if ((needType == false)) {
				System.Type type = o.GetType();
				if ((type != typeof(System.Drawing.Point))) {
					throw this.CreateUnknownTypeException(((object)(o)));
				}
			}
			this.WriteStartElement(n, ns, ((object)(o)), false, null);
			if (needType) {
				this.WriteXsiType(@"Point", @"");
			}
			// Coordinates use XmlConvert, so a negative X such as -8 is written as "-8" whatever
			// the machine locale.
			this.WriteElementStringRaw(@"X", @"", System.Xml.XmlConvert.ToString(o.@X));
			this.WriteElementStringRaw(@"Y", @"", System.Xml.XmlConvert.ToString(o.@Y));
			this.WriteEndElement(o);
		}
		
		#pragma warning restore 1591
	}
	#endregion
}
