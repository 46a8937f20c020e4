using System;

namespace GxIAPINET
{
	public enum GX_ACCESS_STATUS
	{
		GX_ACCESS_STATUS_UNKNOWN = 0,
		GX_ACCESS_STATUS_READWRITE = 1,
		GX_ACCESS_STATUS_READONLY = 2,
		GX_ACCESS_STATUS_NOACCESS = 3,
	}

	public enum GX_DEVICE_CLASS_LIST
	{
		GX_DEVICE_CLASS_UNKNOWN = 0,
		GX_DEVICE_CLASS_USB2 = 1,
		GX_DEVICE_CLASS_GEV = 2,
		GX_DEVICE_CLASS_U3V = 3,
	}

	public enum GX_VALID_BIT_LIST
	{
		GX_BIT_0_7 = 0,
		GX_BIT_1_8 = 1,
		GX_BIT_2_9 = 2,
		GX_BIT_3_10 = 3,
		GX_BIT_4_11 = 4,
	}

	public enum GX_BAYER_CONVERT_TYPE_LIST
	{
		GX_RAW2RGB_NEIGHBOUR = 0,
		GX_RAW2RGB_ADAPTIVE = 1,
		GX_RAW2RGB_NEIGHBOUR3 = 2,
	}

	public enum GX_FEATURE_TYPE
	{
		GX_FEATURE_INT = 1,
		GX_FEATURE_FLOAT = 2,
		GX_FEATURE_ENUM = 3,
		GX_FEATURE_BOOL = 4,
		GX_FEATURE_STRING = 5,
		GX_FEATURE_BUFFER = 6,
		GX_FEATURE_COMMAND = 7,
	}

	public enum GX_ACCESS_MODE
	{
		GX_ACCESS_READONLY = 1,
		GX_ACCESS_CONTROL = 2,
		GX_ACCESS_EXCLUSIVE = 3,
	}

	public enum GX_IP_CONFIGURE_MODE
	{
		GX_IP_CONFIGURE_DHCP = 1,
		GX_IP_CONFIGURE_LLA = 2,
		GX_IP_CONFIGURE_STATIC_IP = 3,
		GX_IP_CONFIGURE_DEFAULT = 4,
	}

	public enum GX_RESET_DEVICE_MODE
	{
		GX_MANUFACTURER_SPECIFIC_RECONNECT = 1,
		GX_MANUFACTURER_SPECIFIC_RESET = 2,
	}

	public enum GX_FRAME_STATUS_LIST
	{
		GX_FRAME_STATUS_SUCCESS = 0,
	}

	public delegate void FeatureDelegate(object objUserParam, string strFeatureName);
	public delegate void CaptureDelegate(object objUserParam, IImageData objIFrameData);
	public delegate void DeviceOfflineDelegate(object objUserParam);

	/// <summary>
	/// One grabbed frame. Its buffer stays valid until Destroy hands the frame back to the stream;
	/// a frame given to a capture callback is handed back when the callback returns.
	/// </summary>
	public abstract class IImageData
	{
		public abstract GX_FRAME_STATUS_LIST GetStatus();
		public abstract int GetWidth();
		public abstract int GetHeight();
		public abstract ulong GetFrameID();
		public abstract IntPtr GetBuffer();
		public abstract void Destroy();
	}
}

namespace GxIAPINET.Emums
{
	/// <summary>
	/// LIST_BASE enumerates the devices reachable in the host's subnets, LIST_ALL every GigE device on
	/// the network.
	/// </summary>
	internal enum GIGE_UPDATE_MODE
	{
		LIST_BASE = 0,
		LIST_ALL = 1,
	}
}
