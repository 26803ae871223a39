using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;

namespace BRINELIX.Tools.Scanner
{
	/// <summary>
	/// The one settings object of the program, kept as XML (written by SettingsSerializer) in
	/// BRINELIX\Scanner\Settings.xml under the user's application-data folder (the rest of the class
	/// is in Settings.cs).
	/// </summary>
	public partial class Settings
	{
		/// <summary>
		/// The settings file: ApplicationData\BRINELIX\Scanner\Settings.xml.
		/// </summary>
		public static readonly string FilePath = Path.Combine(
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BRINELIX"),
			Path.Combine("Scanner", "Settings.xml"));

		/// <summary>
		/// The number of Options_Merge_Invalid flags OptionsDlg and DeviceDataSet index: one per USB
		/// column, then the removable drive entries.
		/// </summary>
		private const int MERGE_INVALID_COUNT = 18;

		private static Settings defaultInstance;

		/// <summary>
		/// Sets the values an element missing from the file keeps: the "not set" values the device
		/// tables use, empty strings, a usable window that starts with a new document, the Find
		/// messages shown and duplicate comments merged. The lists are left null here, because
		/// the settings reader appends to a list that already exists; Load fills them afterwards.
		/// </summary>
		public Settings()
		{
			this.MainForm_Size = new Size(800, 600);
			this.Options_Gen_RecentFileValue = 4;
			this.Options_Gen_StartView = DeviceType.USBDevice;
			this.Options_Gen_AtStartup = OptionAtStartup.NewDocument;
			this.Options_Find_DisplayWarning = true;
			this.Options_Find_DisplayInfo = true;
			this.Options_Merge_Comment = true;
			this.Options_Data_Name = string.Empty;
			this.Options_Data_Access = USBAccess.Default;
			this.Options_Data_Enforcement = RSDEnforcement.Default;
			this.Options_Data_Manufacturer = string.Empty;
			this.Options_Data_Product = string.Empty;
			this.Options_Data_SerialNumber = string.Empty;
			this.Options_Data_FriendlyName = string.Empty;
			this.Options_Data_Description = string.Empty;
			this.Options_Data_OSDeviceID = string.Empty;
			this.Options_Data_OSDeviceClass = OSDeviceClass.NOT_SET;
			this.Options_Data_Comment = string.Empty;
			this.Options_Data_USBVersion = USBVersion.NOT_SET;
			this.Options_Data_DeviceClass = USBClassCode.NOT_SET;
			this.Options_Data_DeviceSubClass = USBClassCode.NOT_SET;
			this.Options_Data_DeviceProtocol = USBClassCode.NOT_SET;
			this.Options_Data_VendorID = USBVendorID.NOT_SET;
			this.Options_Data_ProductID = USBProductID.NOT_SET;
			this.Options_Data_ProductVersion = USBVersion.NOT_SET;
		}

		/// <summary>
		/// Read from the settings file at first use.
		/// </summary>
		public static Settings Default
		{
			get
			{
				if (defaultInstance == null)
				{
					defaultInstance = Load();
				}
				return defaultInstance;
			}
		}

		/// <summary>
		/// Reads the settings file. A missing or unreadable file gives the defaults. Lists the file
		/// leaves out are made empty, and Options_Merge_Invalid gets false flags up to the count
		/// its users index.
		/// </summary>
		public static Settings Load()
		{
			Settings settings = null;
			try
			{
				using (XmlReader reader = XmlReader.Create(FilePath))
				{
					settings = (Settings)new SettingsSerializer().Deserialize(reader);
				}
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
			catch (XmlException)
			{
			}
			catch (InvalidOperationException)
			{
				// Bad values or a root other than Settings.
			}
			if (settings == null)
			{
				settings = new Settings();
			}
			if (settings.MainForm_MRU == null)
			{
				settings.MainForm_MRU = new List<string>();
			}
			if (settings.Options_Merge_Invalid == null)
			{
				settings.Options_Merge_Invalid = new List<bool>();
			}
			while (settings.Options_Merge_Invalid.Count < MERGE_INVALID_COUNT)
			{
				settings.Options_Merge_Invalid.Add(false);
			}
			if (settings.Options_Data_Device_Defaults == null)
			{
				settings.Options_Data_Device_Defaults = new List<DeviceDefaultItem>();
			}
			if (settings.SortItems == null)
			{
				settings.SortItems = new List<SortItem>();
			}
			if (settings.FilterItems == null)
			{
				settings.FilterItems = new List<FilterItem>();
			}
			return settings;
		}

		/// <summary>
		/// Writes these settings to the settings file, creating its folder when needed.
		/// </summary>
		public void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			XmlWriterSettings writerSettings = new XmlWriterSettings();
			writerSettings.Indent = true;
			using (XmlWriter writer = XmlWriter.Create(FilePath, writerSettings))
			{
				new SettingsSerializer().Serialize(writer, this);
			}
		}
	}
}
