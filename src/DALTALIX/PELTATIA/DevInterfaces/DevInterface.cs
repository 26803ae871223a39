using System;
using DALTALIX.Volumes;

namespace DALTALIX.PELTATIA.DevInterfaces
{
	/// <summary>
	/// Represents information about a device interface.
	/// </summary>
  public class DevInterface
  {
		/// <summary>
		/// Constructs a new device interface with the specified properties.
		/// </summary>
		/// <param name="classGuid">The GUID of the device that embodies this interface.</param>
		/// <param name="interfaceGuid">The GUID of this interface.</param>
		/// <param name="devicePath">The device's path.</param>
		/// <param name="devInst">The device's instance number.</param>
    public DevInterface(Guid classGuid, Guid interfaceGuid, string devicePath, uint devInst)
    {
      m_classGuid = classGuid;
      m_guid = interfaceGuid;
      // Stored as given; a null path is not rejected.
      m_sDevicePath = devicePath;
	  m_devInst = devInst;
    }

		/// <summary>
		/// Gets the GUID of the device that embodies this interface.
		/// </summary>
    public Guid ClassGuid
    {
      // The constructor fixes this and the next three values for the object's lifetime.
      get { return m_classGuid; }
    }

		/// <summary>
		/// Gets the GUID of the interface.
		/// </summary>
	public Guid InterfaceGuid
    {
      get { return m_guid; }
    }

		/// <summary>
		/// Gets the device's path.
		/// </summary>
    public String DevicePath
    {
      get { return m_sDevicePath; }
    }

	/// <summary>
	/// Gets the device's instance number.
	/// </summary>
	public uint DevInst
	{
		get { return m_devInst; }
	}

	/// <summary>
	/// Not set by the constructor, so it holds the default value until assigned after a storage
	/// query.
	/// </summary>
	public VolumeIO.STORAGE_DEVICE_NUMBER DeviceNumber
	{
		get { return m_deviceNumber; }
		// Settable unlike the other members, since the storage number is looked up separately from
		// the interface details.
		set { m_deviceNumber = value; }
	}

    private Guid                        m_classGuid;
    private Guid                        m_guid;
    private String                      m_sDevicePath;
    private uint                        m_devInst;
	  private VolumeIO.STORAGE_DEVICE_NUMBER  m_deviceNumber; 
  }
}
