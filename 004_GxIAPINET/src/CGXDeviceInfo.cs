/*
 * Holds the descriptive record for one device: identity strings, two groups of network settings
 * (the plain ones and the NIC-prefixed ones), a transport class and an access status. Whoever
 * builds the record fills it through the Set methods, which turn raw transport-layer text and
 * integer codes into the GxIAPINET enumerations. Readers see only the IGXDeviceInfo getters, which
 * return whatever was last stored, or null for any string that was never set.
 */
using System;

//厂商设备信息类，设备信息保存在该类的各个信息变量中
internal class CGXDeviceInfo : GxIAPINET.IGXDeviceInfo, IDisposable
{
	private string m_strVendorName;
	private string m_strModelName;
	private string m_strSN;
	private string m_strDisplayName;
	private string m_strDeviceID;
	private string m_strUserID;
	private string m_strMAC;
	private string m_strIP;
	private string m_strSubnetMask;
	private string m_strGateway;
	private string m_strNICMAC;
	private string m_strNICIP;
	private string m_strNICSubnetMask;
	private string m_strNICGateway;
	private string m_strNICDescription;
	private GxIAPINET.GX_DEVICE_CLASS_LIST m_emDeviceClass;
	private GxIAPINET.GX_ACCESS_STATUS m_emAccessStatus;

	/// <summary>
	/// Nothing to release, since every field is a string or an enum value.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	public void
		SetVendorName(string strVendorName)
	{
		m_strVendorName = strVendorName;
	}

	public void
		SetModelName(string strModelName)
	{
		m_strModelName = strModelName;
	}

	public void
		SetSN(string strSN)
	{
		m_strSN = strSN;
	}

	public void
		SetDisplayName(string strDisplayName)
	{
		m_strDisplayName = strDisplayName;
	}

	public void
		SetDeviceID(string strDeviceID)
	{
		m_strDeviceID = strDeviceID;
	}

	public void
		SetUserID(string strUserID)
	{
		m_strUserID = strUserID;
	}

	/// <summary>
	/// Maps the integer code to an access enum: 1 is READWRITE, 2 is READONLY and 3 is NOACCESS; 0
	/// and anything outside 0..3 become UNKNOWN, so both 7 and -1 yield UNKNOWN.
	/// </summary>
	public void
		SetDeviceAccessStatus(int emDeviceAccessStatus)
	{
		if (emDeviceAccessStatus == 0)
		{
			m_emAccessStatus = GxIAPINET.GX_ACCESS_STATUS.GX_ACCESS_STATUS_UNKNOWN;
		}
		else if (emDeviceAccessStatus == 1)
		{
			m_emAccessStatus = GxIAPINET.GX_ACCESS_STATUS.GX_ACCESS_STATUS_READWRITE;
		}
		else if (emDeviceAccessStatus == 2)
		{
			m_emAccessStatus = GxIAPINET.GX_ACCESS_STATUS.GX_ACCESS_STATUS_READONLY;
		}
		else if (emDeviceAccessStatus == 3)
		{
			m_emAccessStatus = GxIAPINET.GX_ACCESS_STATUS.GX_ACCESS_STATUS_NOACCESS;
		}
		else
		{
			m_emAccessStatus = GxIAPINET.GX_ACCESS_STATUS.GX_ACCESS_STATUS_UNKNOWN;
		}
	}

	/// <summary>
	/// Picks the class by exact, case-sensitive match: "GEV" gives GEV, "U3V" gives U3V and
	/// "Custom" gives USB2; any other text, including "gev" or null, gives UNKNOWN.
	/// </summary>
	public void
		SetDeviceClass(string strTLType)
	{
		if (strTLType == "GEV")
		{
			m_emDeviceClass = GxIAPINET.GX_DEVICE_CLASS_LIST.GX_DEVICE_CLASS_GEV;
		}
		else if (strTLType == "Custom")
		{
			m_emDeviceClass = GxIAPINET.GX_DEVICE_CLASS_LIST.GX_DEVICE_CLASS_USB2;
		}
		else if (strTLType == "U3V")
		{
			m_emDeviceClass = GxIAPINET.GX_DEVICE_CLASS_LIST.GX_DEVICE_CLASS_U3V;
		}
		else
		{
			m_emDeviceClass = GxIAPINET.GX_DEVICE_CLASS_LIST.GX_DEVICE_CLASS_UNKNOWN;
		}
	}

	public override string
		GetVendorName()
	{
		return m_strVendorName;
	}

	public override string
		GetModelName()
	{
		return m_strModelName;
	}

	public override string
		GetSN()
	{
		return m_strSN;
	}

	public override string
		GetDisplayName()
	{
		return m_strDisplayName;
	}

	public override string
		GetDeviceID()
	{
		return m_strDeviceID;
	}

	public override string
		GetUserID()
	{
		return m_strUserID;
	}

	/// <summary>
	/// Until SetDeviceAccessStatus is called this returns the enum's zero-valued default.
	/// </summary>
	public override GxIAPINET.GX_ACCESS_STATUS
		GetAccessStatus()
	{
		return m_emAccessStatus;
	}

	/// <summary>
	/// Until SetDeviceClass is called this returns the enum's zero-valued default.
	/// </summary>
	public override GxIAPINET.GX_DEVICE_CLASS_LIST
		GetDeviceClass()
	{
		return m_emDeviceClass;
	}

	/// <summary>
	/// The network setters store text as given, and no address format is checked here.
	/// </summary>
	public void
		SetMAC(string strMAC)
	{
		m_strMAC = strMAC;
	}

	public void
		SetIP(string strIP)
	{
		m_strIP = strIP;
	}

	public void
		SetSubnetMask(string strSubnetMask)
	{
		m_strSubnetMask = strSubnetMask;
	}

	public void
		SetGateway(string strGateway)
	{
		m_strGateway = strGateway;
	}

	public void
		SetNICMAC(string strNICMAC)
	{
		m_strNICMAC = strNICMAC;
	}

	public void
		SetNICIP(string strNICIP)
	{
		m_strNICIP = strNICIP;
	}

	public void
		SetNICSubnetMask(string strNICSubnetMask)
	{
		m_strNICSubnetMask = strNICSubnetMask;
	}

	public void
		SetNICGateway(string strNICGateway)
	{
		m_strNICGateway = strNICGateway;
	}

	public void
		SetNICDescription(string strNICDescription)
	{
		m_strNICDescription = strNICDescription;
	}

	public override string
		GetMAC()
	{
		return m_strMAC;
	}

	public override string
		GetIP()
	{
		return m_strIP;
	}

	public override string
		GetSubnetMask()
	{
		return m_strSubnetMask;
	}

	public override string
		GetGateway()
	{
		return m_strGateway;
	}

	public override string
		GetNICMAC()
	{
		return m_strNICMAC;
	}

	public override string
		GetNICIP()
	{
		return m_strNICIP;
	}

	public override string
		GetNICSubnetMask()
	{
		return m_strNICSubnetMask;
	}

	public override string
		GetNICGateway()
	{
		return m_strNICGateway;
	}

	public override string
		GetNICDescription()
	{
		return m_strNICDescription;
	}
}
