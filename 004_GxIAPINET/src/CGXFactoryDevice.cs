/*
 * Wraps the camera driver library: starting and closing it, scanning for devices, opening a device
 * by one of its identifiers, and setting GigE network options by MAC. Each scan turns the driver's
 * DEV_INFO records into CGXDeviceInfo objects. These become keys of a hashtable whose values are
 * CGXDevicePoint copies of the native record, and the subnet scan and the whole-network scan fill
 * separate tables, chosen by m_emUpdateMode. Opening searches those tables, so a device can only
 * be opened after a scan has listed it, and Init must come before any driver call. Every driver
 * status goes through CheckStatus, which turns a nonzero code into a CGalaxyException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GxIAPINET;
using GxIAPINET.Emums;
using msclr.interop;

internal unsafe partial class CGXFactory
{
    /// <summary>
    /// 初始化工厂库
    /// </summary>
    public override void Init()
    {
        // CheckStatus throws before the flag is set, so a failed start leaves m_bIsInit false.
        CheckStatus(Module1.GXInitLib());
        this.m_bIsInit = true;
    }
    /// <summary>
    /// 关闭所有打开的设备，释放设备列表，反初始化工厂库
    /// </summary>
    public override void Uninit()
    {
        // The open devices are copied under the lock and closed outside it, so the loop runs over
        // a fixed array that later changes to m_listGXDevice cannot disturb.
        IGXDevice[] arrIGXDevice;
        lock (m_objLockManager)
        {
            arrIGXDevice = m_listGXDevice.ToArray();
        }
        foreach (IGXDevice objIGXDevice in arrIGXDevice)
        {
            objIGXDevice.Close();
        }
        // Both device tables are emptied before the library closes, so a later open finds no
        // device point from this session.
        __GCHashtableClear(m_HashtableDeviceInfoList);
        __GCClearHashtableInWholeNet();
        CheckStatus(Module1.GXCloseLib());
        // Reached only when GXCloseLib returns zero; on failure the flag stays true.
        this.m_bIsInit = false;
    }
    /// <summary>
    /// 枚举本网段的设备
    /// </summary>
    public override void UpdateDeviceList(UInt32 nTimeout, List<IGXDeviceInfo> listDeviceInfo)
    {
        __UpdateDeviceList(nTimeout, listDeviceInfo);
    }
    /// <summary>
    /// 枚举全网设备：先枚举本网段，再加入全网枚举到的、列表中还没有其MAC的GigE设备
    /// </summary>
    public override void UpdateAllDeviceList(UInt32 nTimeout, List<IGXDeviceInfo> listDeviceInfo)
    {
        // The subnet scan runs first so its devices lead the list; the whole-network table is then
        // emptied so it holds only what this scan finds.
        __UpdateDeviceList(nTimeout, listDeviceInfo);
        __GCClearHashtableInWholeNet();
        // This mode makes __CreateKnownDeviceList ask the driver for all GigE devices and store
        // them in the whole-network table.
        __SetGIGEUpdateMode(GIGE_UPDATE_MODE.LIST_ALL);
        try
        {
            foreach (IGXDeviceInfo objIGXDeviceInfo in __CreateKnownDeviceList(Module1.GetLibraryHandle(), nTimeout))
            {
                // A camera in the host's subnet shows up in both scans; its second entry is
                // skipped here, though its device point stays in the whole-network table. Opening
                // searches the subnet table first, so that camera is opened through its subnet
                // entry.
                if (!__IsGevDeviceMAC(listDeviceInfo, objIGXDeviceInfo))
                {
                    listDeviceInfo.Add(objIGXDeviceInfo);
                }
            }
        }
        finally
        {
            // Restored in finally, so a throw from the scan cannot leave later scans filling the
            // whole-network table.
            __SetGIGEUpdateMode(GIGE_UPDATE_MODE.LIST_BASE);
        }
    }

    public override IGXDevice OpenDeviceByIP(String strIP, GX_ACCESS_MODE emAccessMode)
    {
        // The openers differ only in the field compared; here every table key's GetIP() is checked
        // against strIP.
        return __OpenDevice(strIP, emAccessMode, delegate (IGXDeviceInfo objIGXDeviceInfo) { return objIGXDeviceInfo.GetIP(); });
    }

    public override IGXDevice OpenDeviceByMAC(String strMAC, GX_ACCESS_MODE emAccessMode)
    {
        return __OpenDevice(strMAC, emAccessMode, delegate (IGXDeviceInfo objIGXDeviceInfo) { return objIGXDeviceInfo.GetMAC(); });
    }

    public override IGXDevice OpenDeviceBySN(String strSN, GX_ACCESS_MODE emAccessMode)
    {
        return __OpenDevice(strSN, emAccessMode, delegate (IGXDeviceInfo objIGXDeviceInfo) { return objIGXDeviceInfo.GetSN(); });
    }

    public override IGXDevice OpenDeviceByUserID(String strUserID, GX_ACCESS_MODE emAccessMode)
    {
        return __OpenDevice(strUserID, emAccessMode, delegate (IGXDeviceInfo objIGXDeviceInfo) { return objIGXDeviceInfo.GetUserID(); });
    }

    public override void GigEIpConfiguration(String strDeviceMacAddress, GX_IP_CONFIGURE_MODE emIpConfigMode, String strIpAddress, String strSubnetMask, String strDefaultGateway, String strUserID)
    {
        // The marshaled native strings live until the using block ends, so they stay valid for the
        // whole driver call and are freed right after it.
        using (marshal_context objContext = new marshal_context())
        {
            CheckStatus(Module1.GXGigEIpConfiguration(Module1.GetLibraryHandle(), objContext.marshal_as(strDeviceMacAddress), (Int32)emIpConfigMode,
                objContext.marshal_as(strIpAddress), objContext.marshal_as(strSubnetMask), objContext.marshal_as(strDefaultGateway), objContext.marshal_as(strUserID)));
        }
    }

    public override void GigEForceIp(String strDeviceMacAddress, String strIpAddress, String strSubnetMask, String strDefaultGateway)
    {
        using (marshal_context objContext = new marshal_context())
        {
            CheckStatus(Module1.GXGigEForceIp(Module1.GetLibraryHandle(), objContext.marshal_as(strDeviceMacAddress),
                objContext.marshal_as(strIpAddress), objContext.marshal_as(strSubnetMask), objContext.marshal_as(strDefaultGateway)));
        }
    }

    public override void GigEResetDevice(String strDeviceMacAddress, GX_RESET_DEVICE_MODE ui32FeatureInfo)
    {
        using (marshal_context objContext = new marshal_context())
        {
            CheckStatus(Module1.GXGigEResetDevice(Module1.GetLibraryHandle(), objContext.marshal_as(strDeviceMacAddress), (Int32)ui32FeatureInfo));
        }
    }

    /// <summary>
    /// 把驱动返回的错误码转成CGalaxyException
    /// </summary>
    /// <param name="emStatus">错误码，0为成功</param>
    internal static void CheckStatus(Int32 emStatus)
    {
        // The error text is read right after the failing call, before any other driver call can
        // replace it.
        if (0 != emStatus)
        {
            throw new CGalaxyException(emStatus, new String(Module1.GXGetLastErrorText()));
        }
    }
    /// <summary>
    /// 按当前网络更新模式枚举设备，每个设备的信息和设备点存入对应的哈希表
    /// </summary>
    /// <param name="pLibrary">驱动库句柄</param>
    /// <param name="nTimeOut">枚举设备超时时间</param>
    /// <returns>枚举到的设备信息</returns>
    private List<IGXDeviceInfo> __CreateKnownDeviceList(void* pLibrary, UInt32 nTimeOut)
    {
        // One method serves both scans; the current mode decides which table receives the new
        // device points.
        Hashtable objHashtable = (GIGE_UPDATE_MODE.LIST_ALL == m_emUpdateMode) ? m_HashtableDeviceInfoListInWholeNet : m_HashtableDeviceInfoList;
        List<IGXDeviceInfo> listDeviceInfo = new List<IGXDeviceInfo>();
        UInt32 nCount = 0;
        // The driver reports the number of devices found through nCount; a count of zero skips the
        // loop and returns an empty list.
        CheckStatus(Module1.GXUpdateDeviceList(pLibrary, (Int32)m_emUpdateMode, nTimeOut, &nCount));
        for (UInt32 nIndex = 0; nIndex < nCount; nIndex++)
        {
            DEV_INFO objDevInfo;
            CheckStatus(Module1.GXGetDeviceInfo(pLibrary, nIndex, &objDevInfo));
            // The managed info and the device point both copy what they need from objDevInfo
            // before Release frees the driver's record, so this order must hold.
            CGXDeviceInfo objCGXDeviceInfo = __CreateDeviceInfo(&objDevInfo);
            // Hashtable.Add throws if an equal key is already present.
            objHashtable.Add(objCGXDeviceInfo, new CGXDevicePoint(&objDevInfo));
            DEV_INFO.Release(&objDevInfo);
            listDeviceInfo.Add(objCGXDeviceInfo);
        }
        return listDeviceInfo;
    }

    private static CGXDeviceInfo __CreateDeviceInfo(DEV_INFO* pDevInfo)
    {
        CGXDeviceInfo objCGXDeviceInfo = new CGXDeviceInfo();
        objCGXDeviceInfo.SetVendorName(__GetDevInfoString(pDevInfo, DEV_INFO_FIELD.VENDOR_NAME));
        objCGXDeviceInfo.SetModelName(__GetDevInfoString(pDevInfo, DEV_INFO_FIELD.MODEL_NAME));
        objCGXDeviceInfo.SetSN(__GetDevInfoString(pDevInfo, DEV_INFO_FIELD.SN));
        objCGXDeviceInfo.SetDisplayName(__GetDevInfoString(pDevInfo, DEV_INFO_FIELD.DISPLAY_NAME));
        objCGXDeviceInfo.SetDeviceID(__GetDevInfoString(pDevInfo, DEV_INFO_FIELD.DEVICE_ID));
        objCGXDeviceInfo.SetUserID(__GetDevInfoString(pDevInfo, DEV_INFO_FIELD.USER_ID));
        objCGXDeviceInfo.SetDeviceAccessStatus(Module1.GXGetDevInfoAccessStatus(pDevInfo));
        objCGXDeviceInfo.SetDeviceClass(__GetDevInfoString(pDevInfo, DEV_INFO_FIELD.TL_TYPE));
        objCGXDeviceInfo.SetMAC(__GetDevInfoString(pDevInfo, DEV_INFO_FIELD.MAC));
        objCGXDeviceInfo.SetIP(__GetDevInfoString(pDevInfo, DEV_INFO_FIELD.IP));
        objCGXDeviceInfo.SetSubnetMask(__GetDevInfoString(pDevInfo, DEV_INFO_FIELD.SUBNET_MASK));
        objCGXDeviceInfo.SetGateway(__GetDevInfoString(pDevInfo, DEV_INFO_FIELD.GATEWAY));
        objCGXDeviceInfo.SetNICMAC(__GetDevInfoString(pDevInfo, DEV_INFO_FIELD.NIC_MAC));
        objCGXDeviceInfo.SetNICIP(__GetDevInfoString(pDevInfo, DEV_INFO_FIELD.NIC_IP));
        objCGXDeviceInfo.SetNICSubnetMask(__GetDevInfoString(pDevInfo, DEV_INFO_FIELD.NIC_SUBNET_MASK));
        objCGXDeviceInfo.SetNICGateway(__GetDevInfoString(pDevInfo, DEV_INFO_FIELD.NIC_GATEWAY));
        objCGXDeviceInfo.SetNICDescription(__GetDevInfoString(pDevInfo, DEV_INFO_FIELD.NIC_DESCRIPTION));
        return objCGXDeviceInfo;
    }

    private static String __GetDevInfoString(DEV_INFO* pDevInfo, DEV_INFO_FIELD emField)
    {
        return new String(Module1.GXGetDevInfoString(pDevInfo, emField));
    }
    /// <summary>
    /// 在本网段和全网的设备列表中查找设备并打开
    /// </summary>
    /// <param name="strKey">设备标识</param>
    /// <param name="emAccessMode">访问模式</param>
    /// <param name="funGetKey">从设备信息中取出同类标识</param>
    private IGXDevice __OpenDevice(String strKey, GX_ACCESS_MODE emAccessMode, Func<IGXDeviceInfo, String> funGetKey)
    {
        // The subnet table is searched first, so a key found in both tables opens the subnet
        // entry. Within a table, the first match in Hashtable enumeration order wins, and that
        // order is not fixed. Keys are compared by exact, case-sensitive string equality.
        CGXDevicePoint objCGXDevicePoint = __FindDevicePoint(m_HashtableDeviceInfoList, strKey, funGetKey)
            ?? __FindDevicePoint(m_HashtableDeviceInfoListInWholeNet, strKey, funGetKey);
        if (null == objCGXDevicePoint)
        {
            throw new CGalaxyException((Int32)GX_STATUS.NOT_FOUND_DEVICE, "No device " + strKey + " in the device list");
        }
        // Native memory for the shared pointer that the driver fills. On failure it is freed
        // before CheckStatus throws; on success it passes to the new CGXDevice.
        boost.shared_ptr_CDeviceEx* pobjDevicePointer = (boost.shared_ptr_CDeviceEx*)Marshal.AllocHGlobal(sizeof(boost.shared_ptr_CDeviceEx));
        Int32 emStatus = Module1.GXOpenDevice(objCGXDevicePoint.GetDevInfo(), (Int32)emAccessMode, pobjDevicePointer);
        if (0 != emStatus)
        {
            Marshal.FreeHGlobal((IntPtr)pobjDevicePointer);
            CheckStatus(emStatus);
        }
        // The device gets its own info object, built from the point's copy rather than taken from
        // the table key.
        CGXDevice objCGXDevice = new CGXDevice(pobjDevicePointer, __CreateDeviceInfo(objCGXDevicePoint.GetDevInfo()));
        __AddDevice(objCGXDevice);
        return objCGXDevice;
    }

    private static CGXDevicePoint __FindDevicePoint(Hashtable objHashtable, String strKey, Func<IGXDeviceInfo, String> funGetKey)
    {
        foreach (DictionaryEntry objDicEntry in objHashtable)
        {
            if (funGetKey((IGXDeviceInfo)objDicEntry.Key) == strKey)
            {
                return (CGXDevicePoint)objDicEntry.Value;
            }
        }
        return null;
    }
}

/// <summary>
/// The driver's copy of one enumerated device's info, from which that device is opened.
/// </summary>
internal unsafe class CGXDevicePoint : IDisposable
{
    /// <summary>
    /// A native copy owned by this object; Dispose releases its contents and frees the block.
    /// </summary>
    private DEV_INFO* m_pDevInfo;

    public CGXDevicePoint(DEV_INFO* pDevInfo)
    {
        m_pDevInfo = (DEV_INFO*)Marshal.AllocHGlobal(sizeof(DEV_INFO));
        // The copy lets the caller release its own record right after construction, as
        // __CreateKnownDeviceList does.
        DEV_INFO.CopyFrom(m_pDevInfo, pDevInfo);
    }

    public DEV_INFO* GetDevInfo()
    {
        return m_pDevInfo;
    }

    public void Dispose()
    {
        if (null != m_pDevInfo)
        {
            DEV_INFO.Release(m_pDevInfo);
            Marshal.FreeHGlobal((IntPtr)m_pDevInfo);
            // Nulled so a second Dispose does nothing.
            m_pDevInfo = null;
        }
    }
}
