/*
 * Declares the public camera API as abstract classes used like interfaces. A factory singleton
 * discovers and opens devices, and a device exposes its info, streams, feature controls and
 * offline callbacks. Features are reached by name through typed accessors. Callback registrations
 * return empty handle classes that callers keep as opaque tokens and pass back to unregister.
 * CGXDeviceInfo implements the device-info contract, and CCLRDeviceOfflineHandle serves as the
 * offline token.
 */
using System.Collections.Generic;

namespace GxIAPINET
{
	/// <summary>
	/// Declares only getters, so the values are fixed by whoever builds the concrete object.
	/// </summary>
	public abstract class IGXDeviceInfo
	{
		public abstract string GetVendorName();
		public abstract string GetModelName();
		public abstract string GetSN();
		public abstract string GetDisplayName();
		public abstract string GetDeviceID();
		public abstract string GetUserID();
		public abstract GX_ACCESS_STATUS GetAccessStatus();
		public abstract GX_DEVICE_CLASS_LIST GetDeviceClass();
		public abstract string GetMAC();
		public abstract string GetIP();
		public abstract string GetSubnetMask();
		public abstract string GetGateway();
		public abstract string GetNICMAC();
		public abstract string GetNICIP();
		public abstract string GetNICSubnetMask();
		public abstract string GetNICGateway();
		public abstract string GetNICDescription();
	}

	/// <summary>
	/// Settings are declared as matching pairs, such as SetGammaParam with GetGammaParam and
	/// EnableSharpen with IsSharpen.
	/// </summary>
	public abstract class IImageProcessConfig
	{
		public abstract void SetValidBit(GX_VALID_BIT_LIST emValidBits);
		public abstract void EnableDefectivePixelCorrect(bool bEnable);
		public abstract void EnableSharpen(bool bEnable);
		public abstract void SetSharpenParam(double dParam);
		public abstract void SetContrastParam(int nParam);
		public abstract void SetGammaParam(double dParam);
		public abstract void SetLightnessParam(int nParam);
		public abstract void EnableDenoise(bool bEnable);
		public abstract void EnableColorCorrection(bool bEnable);
		public abstract bool IsColorCorrection();
		public abstract void SetSaturationParam(int nParam);
		public abstract void SetConvertType(GX_BAYER_CONVERT_TYPE_LIST emConvertType);
		public abstract void EnableConvertFlip(bool bFlip);
		public abstract void EnableAccelerate(bool bAccelerate);
		public abstract GX_VALID_BIT_LIST GetValidBit();
		public abstract bool IsDefectivePixelCorrect();
		public abstract bool IsSharpen();
		public abstract bool IsAccelerate();
		public abstract double GetSharpenParam();
		public abstract int GetContrastParam();
		public abstract double GetGammaParam();
		public abstract int GetLightnessParam();
		public abstract bool IsDenoise();
		public abstract int GetSaturationParam();
		public abstract GX_BAYER_CONVERT_TYPE_LIST GetConvertType();
		public abstract bool IsConvertFlip();
		public abstract void Reset();
		public abstract void Destory();
	}

	/// <summary>
	/// Range and step are declared as long values; the float variant adds HasInc and GetUnit.
	/// </summary>
	public abstract class IIntFeature
	{
		public abstract long GetMin();
		public abstract long GetMax();
		public abstract long GetInc();
		public abstract long GetValue();
		public abstract void SetValue(long nValue);
	}

	public abstract class IFloatFeature
	{
		public abstract double GetMin();
		public abstract double GetMax();
		public abstract bool HasInc();
		public abstract double GetInc();
		public abstract string GetUnit();
		public abstract double GetValue();
		public abstract void SetValue(double dValue);
	}

	public abstract class IEnumFeature
	{
		public abstract List<string> GetEnumEntryList();
		public abstract string GetValue();
		public abstract void SetValue(string strValue);
	}

	public abstract class IBoolFeature
	{
		public abstract bool GetValue();
		public abstract void SetValue(bool bValue);
	}

	public abstract class IStringFeature
	{
		public abstract string GetValue();
		public abstract void SetValue(string strValue);
		public abstract long GetStringMaxLength();
	}

	public abstract class ICommandFeature
	{
		public abstract void Execute();
	}

	public abstract class IRegisterFeature
	{
		public abstract long GetLength();
		public abstract void GetBuffer(byte[] ptrBuffer);
		public abstract void SetBuffer(byte[] ptrBuffer);
	}

	/// <summary>
	/// An empty class with no members, so a handle carries nothing a caller can read; it serves as
	/// the token from RegisterFeatureCallback that is later handed to UnregisterFeatureCallback.
	/// </summary>
	public abstract class GX_FEATURE_CALLBACK_HANDLE
	{
	}

	/// <summary>
	/// Every accessor takes the feature name as a string, and GetFeatureNameList fills a
	/// caller-supplied list instead of returning one.
	/// </summary>
	public abstract class IGXFeatureControl
	{
		public abstract void GetFeatureNameList(List<string> listFeatureNameList);
		public abstract GX_FEATURE_TYPE GetFeatureType(string strFeatureName);
		public abstract bool IsImplemented(string strFeatureName);
		public abstract bool IsReadable(string strFeatureName);
		public abstract bool IsWritable(string strFeatureName);
		public abstract IIntFeature GetIntFeature(string strFeatureName);
		public abstract IFloatFeature GetFloatFeature(string strFeatureName);
		public abstract IEnumFeature GetEnumFeature(string strFeatureName);
		public abstract IBoolFeature GetBoolFeature(string strFeatureName);
		public abstract IStringFeature GetStringFeature(string strFeatureName);
		public abstract ICommandFeature GetCommandFeature(string strFeatureName);
		public abstract IRegisterFeature GetRegisterFeature(string strFeatureName);
		public abstract GX_FEATURE_CALLBACK_HANDLE RegisterFeatureCallback(string strFeatureName, object objUserParam, FeatureDelegate delFeatureNotify);
		public abstract void UnregisterFeatureCallback(GX_FEATURE_CALLBACK_HANDLE hCallback);
	}

	/// <summary>
	/// Image timeouts are uint and the buffer count is ulong, so negative values cannot be passed.
	/// </summary>
	public abstract class IGXStream
	{
		public abstract void StartGrab();
		public abstract void StopGrab();
		public abstract void RegisterCaptureCallback(object objUserParam, CaptureDelegate delCaptureFun);
		public abstract void UnregisterCaptureCallback();
		public abstract IImageData GetImage(uint nTimeout);
		public abstract IImageData GetImageNoThrow(uint nTimeout);
		public abstract IGXFeatureControl GetFeatureControl();
		public abstract void FlushQueue();
		public abstract void Close();
		public abstract void SetAcqusitionBufferNumber(ulong nBufferNum);
	}

	/// <summary>
	/// Empty token type; the concrete CCLRDeviceOfflineHandle must be passed back unchanged,
	/// because unregistration matches it by reference and casts it to IDisposable.
	/// </summary>
	public abstract class GX_DEVICE_OFFLINE_CALLBACK_HANDLE
	{
	}

	/// <summary>
	/// CGXDevice is declared as the implementation, and it owns the offline event object and the
	/// feature controls.
	/// </summary>
	public abstract class IGXDevice
	{
		public abstract IGXDeviceInfo GetDeviceInfo();
		public abstract uint GetStreamCount();
		public abstract IGXStream OpenStream(uint nStreamID);
		public abstract IGXFeatureControl GetFeatureControl();
		public abstract IGXFeatureControl GetRemoteFeatureControl();
		public abstract void FlushEvent();
		public abstract uint GetEventNumInQueue();
		public abstract GX_DEVICE_OFFLINE_CALLBACK_HANDLE RegisterDeviceOfflineCallback(object objUserParam, DeviceOfflineDelegate delDeviceNotify);
		public abstract void UnregisterDeviceOfflineCallback(GX_DEVICE_OFFLINE_CALLBACK_HANDLE hCallback);
		public abstract void ExportConfigFile(string strFilePath);
		public abstract void ImportConfigFile(string strFilePath);
		public abstract void Close();
		public abstract IImageProcessConfig CreateImageProcessConfig();
		public abstract void ExportConfigFileW(string strFilePath);
		public abstract void ImportConfigFileW(string strFilePath);
	}

	/// <summary>
	/// The device list methods fill a caller-supplied list of IGXDeviceInfo within a uint timeout,
	/// and each OpenDeviceBy method takes one identifier string plus an access mode.
	/// </summary>
	public abstract class IGXFactory
	{
		public abstract void Init();
		public abstract void Uninit();
		public abstract void UpdateDeviceList(uint nTimeout, List<IGXDeviceInfo> listDeviceInfo);
		public abstract void UpdateAllDeviceList(uint nTimeout, List<IGXDeviceInfo> listDeviceInfo);
		public abstract IGXDevice OpenDeviceByIP(string strIP, GX_ACCESS_MODE emAccessMode);
		public abstract IGXDevice OpenDeviceByMAC(string strMAC, GX_ACCESS_MODE emAccessMode);
		public abstract IGXDevice OpenDeviceBySN(string strSN, GX_ACCESS_MODE emAccessMode);
		public abstract IGXDevice OpenDeviceByUserID(string strUserID, GX_ACCESS_MODE emAccessMode);
		public abstract void GigEIpConfiguration(string strDeviceMacAddress, GX_IP_CONFIGURE_MODE emIpConfigMode, string strIpAddress, string strSubnetMask, string strDefaultGateway, string strUserID);
		public abstract void GigEForceIp(string strDeviceMacAddress, string strIpAddress, string strSubnetMask, string strDefaultGateway);
		public abstract void GigEResetDevice(string strDeviceMacAddress, GX_RESET_DEVICE_MODE ui32FeatureInfo);

		/// <summary>
		/// Static entry point on the abstract type that forwards to CGXFactory.GetInstance, so
		/// callers reach the concrete factory without naming it.
		/// </summary>
		public static IGXFactory GetInstance()
		{
			return CGXFactory.GetInstance();
		}
	}
}
