#pragma warning disable 1591

namespace BRINELIX.Tools.Scanner {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class Settings {
        
        private System.Collections.Generic.List<string> mainForm_MRUField;
        
        private System.Collections.Generic.List<bool> options_Merge_InvalidField;
        
        private System.Collections.Generic.List<DeviceDefaultItem> options_Data_Device_DefaultsField;
        
        private System.Collections.Generic.List<SortItem> sortItemsField;
        
        private System.Collections.Generic.List<FilterItem> filterItemsField;

        private Size mainForm_SizeField;
        
        private System.Windows.Forms.FormWindowState mainForm_WindowStateField;
        
        private System.Drawing.Point mainForm_LocationField;
        
        private int options_Gen_RecentFileValueField;
        
        private bool options_Gen_EditReadOnlyField;
        
        private bool options_Gen_OpenFileField;
        
        private DeviceType options_Gen_StartViewField;
        
        private OptionAtStartup options_Gen_AtStartupField;
        
        private bool options_Merge_DropField;
        
        private bool options_Merge_CommentField;
        
        private bool options_Merge_FixDataField;
        
        private bool options_Find_DisplayInfoField;
        
        private bool options_Find_DisplayWarningField;
        
        private bool options_Find_PopulateField;
        
        private bool options_Find_HideField;
        
        private string options_Data_NameField;
        
        private USBAccess options_Data_AccessField;
        
        private RSDEnforcement options_Data_EnforcementField;
        
        private string options_Data_ManufacturerField;
        
        private string options_Data_ProductField;
        
        private string options_Data_SerialNumberField;
        
        private string options_Data_FriendlyNameField;
        
        private string options_Data_DescriptionField;
        
        private string options_Data_OSDeviceIDField;
        
        private string options_Data_OSDeviceClassField;
        
        private string options_Data_CommentField;
        
        private uint options_Data_USBVersionField;
        
        private DisplayFormat options_Data_USBVersion_FormatField;
        
        private ushort options_Data_DeviceClassField;
        
        private DisplayFormat options_Data_DeviceClass_FormatField;
        
        private ushort options_Data_DeviceSubClassField;
        
        private DisplayFormat options_Data_DeviceSubClass_FormatField;
        
        private ushort options_Data_DeviceProtocolField;
        
        private DisplayFormat options_Data_DeviceProtocol_FormatField;
        
        private uint options_Data_VendorIDField;
        
        private DisplayFormat options_Data_VendorID_FormatField;
        
        private uint options_Data_ProductIDField;
        
        private DisplayFormat options_Data_ProductID_FormatField;
        
        private uint options_Data_ProductVersionField;
        
        private DisplayFormat options_Data_ProductVersion_FormatField;
        
        /// <remarks/>
        public System.Collections.Generic.List<string> MainForm_MRU {
            get {
                return this.mainForm_MRUField;
            }
            set {
                this.mainForm_MRUField = value;
            }
        }
        
        /// <remarks/>
        public System.Windows.Forms.FormWindowState MainForm_WindowState {
            get {
                return this.mainForm_WindowStateField;
            }
            set {
                this.mainForm_WindowStateField = value;
            }
        }

        public Size MainForm_Size {
            get {
                return this.mainForm_SizeField;
            }
            set {
                this.mainForm_SizeField = value;
            }
        }
        
        /// <remarks/>
        public System.Drawing.Point MainForm_Location {
            get {
                return this.mainForm_LocationField;
            }
            set {
                this.mainForm_LocationField = value;
            }
        }
        
        /// <remarks/>
        public int Options_Gen_RecentFileValue {
            get {
                return this.options_Gen_RecentFileValueField;
            }
            set {
                this.options_Gen_RecentFileValueField = value;
            }
        }
        
        /// <remarks/>
        public bool Options_Gen_EditReadOnly {
            get {
                return this.options_Gen_EditReadOnlyField;
            }
            set {
                this.options_Gen_EditReadOnlyField = value;
            }
        }
        
        /// <remarks/>
        public bool Options_Gen_OpenFile {
            get {
                return this.options_Gen_OpenFileField;
            }
            set {
                this.options_Gen_OpenFileField = value;
            }
        }
        
        /// <remarks/>
        public DeviceType Options_Gen_StartView {
            get {
                return this.options_Gen_StartViewField;
            }
            set {
                this.options_Gen_StartViewField = value;
            }
        }
        
        /// <remarks/>
        public OptionAtStartup Options_Gen_AtStartup {
            get {
                return this.options_Gen_AtStartupField;
            }
            set {
                this.options_Gen_AtStartupField = value;
            }
        }
        
        /// <remarks/>
        public System.Collections.Generic.List<bool> Options_Merge_Invalid {
            get {
                return this.options_Merge_InvalidField;
            }
            set {
                this.options_Merge_InvalidField = value;
            }
        }
        
        /// <remarks/>
        public bool Options_Merge_Drop {
            get {
                return this.options_Merge_DropField;
            }
            set {
                this.options_Merge_DropField = value;
            }
        }
        
        /// <remarks/>
        public bool Options_Merge_Comment {
            get {
                return this.options_Merge_CommentField;
            }
            set {
                this.options_Merge_CommentField = value;
            }
        }
        
        /// <remarks/>
        public bool Options_Merge_FixData {
            get {
                return this.options_Merge_FixDataField;
            }
            set {
                this.options_Merge_FixDataField = value;
            }
        }
        
        /// <remarks/>
        public bool Options_Find_DisplayInfo {
            get {
                return this.options_Find_DisplayInfoField;
            }
            set {
                this.options_Find_DisplayInfoField = value;
            }
        }
        
        /// <remarks/>
        public bool Options_Find_DisplayWarning {
            get {
                return this.options_Find_DisplayWarningField;
            }
            set {
                this.options_Find_DisplayWarningField = value;
            }
        }
        
        /// <remarks/>
        public bool Options_Find_Populate {
            get {
                return this.options_Find_PopulateField;
            }
            set {
                this.options_Find_PopulateField = value;
            }
        }
        
        /// <remarks/>
        public bool Options_Find_Hide {
            get {
                return this.options_Find_HideField;
            }
            set {
                this.options_Find_HideField = value;
            }
        }
        
        /// <remarks/>
        public string Options_Data_Name {
            get {
                return this.options_Data_NameField;
            }
            set {
                this.options_Data_NameField = value;
            }
        }
        
        /// <remarks/>
        public USBAccess Options_Data_Access {
            get {
                return this.options_Data_AccessField;
            }
            set {
                this.options_Data_AccessField = value;
            }
        }
        
        /// <remarks/>
        public RSDEnforcement Options_Data_Enforcement {
            get {
                return this.options_Data_EnforcementField;
            }
            set {
                this.options_Data_EnforcementField = value;
            }
        }
        
        /// <remarks/>
        public string Options_Data_Manufacturer {
            get {
                return this.options_Data_ManufacturerField;
            }
            set {
                this.options_Data_ManufacturerField = value;
            }
        }
        
        /// <remarks/>
        public string Options_Data_Product {
            get {
                return this.options_Data_ProductField;
            }
            set {
                this.options_Data_ProductField = value;
            }
        }
        
        /// <remarks/>
        public string Options_Data_SerialNumber {
            get {
                return this.options_Data_SerialNumberField;
            }
            set {
                this.options_Data_SerialNumberField = value;
            }
        }
        
        /// <remarks/>
        public string Options_Data_FriendlyName {
            get {
                return this.options_Data_FriendlyNameField;
            }
            set {
                this.options_Data_FriendlyNameField = value;
            }
        }
        
        /// <remarks/>
        public string Options_Data_Description {
            get {
                return this.options_Data_DescriptionField;
            }
            set {
                this.options_Data_DescriptionField = value;
            }
        }
        
        /// <remarks/>
        public string Options_Data_OSDeviceID {
            get {
                return this.options_Data_OSDeviceIDField;
            }
            set {
                this.options_Data_OSDeviceIDField = value;
            }
        }
        
        /// <remarks/>
        public string Options_Data_OSDeviceClass {
            get {
                return this.options_Data_OSDeviceClassField;
            }
            set {
                this.options_Data_OSDeviceClassField = value;
            }
        }
        
        /// <remarks/>
        public string Options_Data_Comment {
            get {
                return this.options_Data_CommentField;
            }
            set {
                this.options_Data_CommentField = value;
            }
        }
        
        /// <remarks/>
        public uint Options_Data_USBVersion {
            get {
                return this.options_Data_USBVersionField;
            }
            set {
                this.options_Data_USBVersionField = value;
            }
        }
        
        /// <remarks/>
        public DisplayFormat Options_Data_USBVersion_Format {
            get {
                return this.options_Data_USBVersion_FormatField;
            }
            set {
                this.options_Data_USBVersion_FormatField = value;
            }
        }
        
        /// <remarks/>
        public ushort Options_Data_DeviceClass {
            get {
                return this.options_Data_DeviceClassField;
            }
            set {
                this.options_Data_DeviceClassField = value;
            }
        }
        
        /// <remarks/>
        public DisplayFormat Options_Data_DeviceClass_Format {
            get {
                return this.options_Data_DeviceClass_FormatField;
            }
            set {
                this.options_Data_DeviceClass_FormatField = value;
            }
        }
        
        /// <remarks/>
        public ushort Options_Data_DeviceSubClass {
            get {
                return this.options_Data_DeviceSubClassField;
            }
            set {
                this.options_Data_DeviceSubClassField = value;
            }
        }
        
        /// <remarks/>
        public DisplayFormat Options_Data_DeviceSubClass_Format {
            get {
                return this.options_Data_DeviceSubClass_FormatField;
            }
            set {
                this.options_Data_DeviceSubClass_FormatField = value;
            }
        }
        
        /// <remarks/>
        public ushort Options_Data_DeviceProtocol {
            get {
                return this.options_Data_DeviceProtocolField;
            }
            set {
                this.options_Data_DeviceProtocolField = value;
            }
        }
        
        /// <remarks/>
        public DisplayFormat Options_Data_DeviceProtocol_Format {
            get {
                return this.options_Data_DeviceProtocol_FormatField;
            }
            set {
                this.options_Data_DeviceProtocol_FormatField = value;
            }
        }
        
        /// <remarks/>
        public uint Options_Data_VendorID {
            get {
                return this.options_Data_VendorIDField;
            }
            set {
                this.options_Data_VendorIDField = value;
            }
        }
        
        /// <remarks/>
        public DisplayFormat Options_Data_VendorID_Format {
            get {
                return this.options_Data_VendorID_FormatField;
            }
            set {
                this.options_Data_VendorID_FormatField = value;
            }
        }
        
        /// <remarks/>
        public uint Options_Data_ProductID {
            get {
                return this.options_Data_ProductIDField;
            }
            set {
                this.options_Data_ProductIDField = value;
            }
        }
        
        /// <remarks/>
        public DisplayFormat Options_Data_ProductID_Format {
            get {
                return this.options_Data_ProductID_FormatField;
            }
            set {
                this.options_Data_ProductID_FormatField = value;
            }
        }
        
        /// <remarks/>
        public uint Options_Data_ProductVersion {
            get {
                return this.options_Data_ProductVersionField;
            }
            set {
                this.options_Data_ProductVersionField = value;
            }
        }
        
        /// <remarks/>
        public DisplayFormat Options_Data_ProductVersion_Format {
            get {
                return this.options_Data_ProductVersion_FormatField;
            }
            set {
                this.options_Data_ProductVersion_FormatField = value;
            }
        }
        
        /// <remarks/>
        public System.Collections.Generic.List<DeviceDefaultItem> Options_Data_Device_Defaults {
            get {
                return this.options_Data_Device_DefaultsField;
            }
            set {
                this.options_Data_Device_DefaultsField = value;
            }
        }
        
        /// <remarks/>
        public System.Collections.Generic.List<SortItem> SortItems {
            get {
                return this.sortItemsField;
            }
            set {
                this.sortItemsField = value;
            }
        }
        
        /// <remarks/>
        public System.Collections.Generic.List<FilterItem> FilterItems {
            get {
                return this.filterItemsField;
            }
            set {
                this.filterItemsField = value;
            }
        }
    }
}

#pragma warning restore 1591
