
/*
 * Holds one default value as text together with the DisplayFormat used to show it; every
 * constructor turns its argument into a string with ToString and chains to the string-and-format
 * constructor, using DF_EXISTING unless a format is passed.
 */
namespace BRINELIX.Tools.Scanner
{
    public class DeviceDefaultItem
    {
        /// <summary>
        /// Starts with an empty string rather than null.
        /// </summary>
        public DeviceDefaultItem()
            : this("", DisplayFormat.DF_EXISTING) { }

        public DeviceDefaultItem(USBAccess value)
            : this(value.ToString(), DisplayFormat.DF_EXISTING) { }

        public DeviceDefaultItem(RSDEnforcement value)
            : this(value.ToString(), DisplayFormat.DF_EXISTING) { }

        public DeviceDefaultItem(string value)
            : this(value, DisplayFormat.DF_EXISTING) { }

        public DeviceDefaultItem(int value, DisplayFormat format)
            : this(value.ToString(), format) { }

        public DeviceDefaultItem(uint value, DisplayFormat format)
            : this(value.ToString(), format) { }

        /// <summary>
        /// Stores both arguments unchanged, so a null string stays null.
        /// </summary>
        public DeviceDefaultItem(string value, DisplayFormat format)
        {
            Value = value;
            Format = format;
        }

        public string Value { get; set; }
        public DisplayFormat Format { get; set; }

        public const int COL_TOTAL = 18;
    }
}
