using System;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// An OS device setup class, keyed by its class GUID in "{...}" form and shown by its display
    /// name (or by the GUID when it has none).
    /// </summary>
    public class OSDeviceClass : ComboBoxCellItem<String, OSDeviceClass>
    {
        /// <summary>The value of a class that was not read or not given.</summary>
        public const String NOT_SET = "";

        #region Constructors

        /// <summary>A class known only by its GUID, as found in a device or a report.</summary>
        public OSDeviceClass(String guid)
            : this(string.Empty, guid)
        {
        }

        public OSDeviceClass(String displayName, String guid)
            : base(guid)
        {
            this.DisplayName = (displayName != null) ? displayName : string.Empty;
        }

        #endregion

        #region Public Properties

        public String DisplayName { get; private set; }

        #endregion

        #region Public Methods

        public static Boolean CanWriteToXml(String value)
        {
            return !string.IsNullOrEmpty(value);
        }

        /// <summary>True for a GUID in "{xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}" form.</summary>
        public static Boolean IsValidGuid(String value)
        {
            Guid guid;
            return Guid.TryParseExact(value, "B", out guid);
        }

        /// <summary>
        /// A listed class shows its display name, another valid GUID itself, and anything else
        /// invalidText. NOT_SET gives an empty string.
        /// </summary>
        public static String GetFormattedValue(String value, String invalidText)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            OSDeviceClass osClass = DeviceManager.OSDeviceClasses[value];
            if (osClass != null)
            {
                return (string)osClass.FormattedValue;
            }
            return IsValidGuid(value) ? value : invalidText;
        }

        /// <summary>
        /// Takes a listed class's display name or a GUID in "{...}" form and puts its GUID in value.
        /// Empty text gives NOT_SET. Other text returns false and leaves value as it was.
        /// </summary>
        public static Boolean TryParseValue(String text, ref String value)
        {
            if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
            {
                value = NOT_SET;
                return true;
            }
            string trimmed = text.Trim();
            int index = DeviceManager.OSDeviceClasses.FindIndex(item =>
                string.Equals(((OSDeviceClass)item).DisplayName, trimmed, StringComparison.OrdinalIgnoreCase));
            if (index >= 0)
            {
                value = DeviceManager.OSDeviceClasses[index].Key;
                return true;
            }
            if (IsValidGuid(trimmed))
            {
                value = trimmed;
                return true;
            }
            return false;
        }

        public static Boolean Validate(String text)
        {
            string value = NOT_SET;
            return TryParseValue(text, ref value);
        }

        #endregion

        #region Protected Methods

        /// <summary>Orders by the display text, ignoring case, in the current culture.</summary>
        protected override Int32 CompareValue(OSDeviceClass other)
        {
            return string.Compare((string)this.FormattedValue, (string)other.FormattedValue, StringComparison.CurrentCultureIgnoreCase);
        }

        #endregion

        #region IZESComboBoxCellItem Members

        public override Object FormattedValue
        {
            get { return (this.DisplayName.Length > 0) ? this.DisplayName : this.Item; }
        }

        #endregion
    }
}
