// Stand-in for the camera driver and the devices: the driver's native entry points. Nothing native
// is loaded; the devices are simulated (SimulatedDevice.cs) and listed by the environment variable
// GXIAPI_DEVICES. Blocks handed to the wrapper hold a GCHandle to the simulated object behind them.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using GxIAPINET;
using GxIAPINET.Emums;

internal enum GX_STATUS
{
    SUCCESS = 0,
    ERROR = -1,
    NOT_FOUND_DEVICE = -3,
    INVALID_PARAMETER = -5,
    INVALID_CALL = -7,
    INVALID_ACCESS = -8,
    ERROR_TYPE = -10,
    OUT_OF_RANGE = -11,
    NOT_IMPLEMENTED = -12,
    NOT_INIT_API = -13,
    TIMEOUT = -14,
}

internal enum DEV_INFO_FIELD
{
    VENDOR_NAME, MODEL_NAME, SN, DISPLAY_NAME, DEVICE_ID, USER_ID, TL_TYPE, MAC, IP, SUBNET_MASK, GATEWAY,
    NIC_MAC, NIC_IP, NIC_SUBNET_MASK, NIC_GATEWAY, NIC_DESCRIPTION,
}

internal static unsafe class Module1
{
    /// <summary>
    /// Devices, ';'-separated, each "SN,MAC,IP,UserID,Model,WIDTHxHEIGHT"; an empty MAC and IP make a
    /// USB3 device. A device whose entry is removed goes offline.
    /// </summary>
    public const string DevicesVariable = "GXIAPI_DEVICES";
    private static readonly Dictionary<string, SimulatedDevice> ms_dictDevice = new Dictionary<string, SimulatedDevice>();
    /// <summary>
    /// Handle to the last enumeration's device list; zero until GXInitLib.
    /// </summary>
    private static IntPtr ms_hLibrary;
    [ThreadStatic] private static string ts_strLastError;
    [ThreadStatic] private static IntPtr ts_pText;

    public static void* GetLibraryHandle()
    {
        return (void*)ms_hLibrary;
    }

    public static void CopyDeviceInfo(DEV_INFO* pTarget, DEV_INFO* pSource)
    {
        *(IntPtr*)pTarget = NewHandle(GCHandle.FromIntPtr(*(IntPtr*)pSource).Target);
    }

    public static void ReleaseDeviceInfo(DEV_INFO* pInfo)
    {
        GCHandle.FromIntPtr(*(IntPtr*)pInfo).Free();
        *(IntPtr*)pInfo = IntPtr.Zero;
    }

    public static void InitializeSyncObject(std.NativeSyncObject* pObject, bool bManualReset, ulong nInitialState)
    {
        *(IntPtr*)pObject = NewHandle(new EventWaitHandle(nInitialState != 0, bManualReset ? EventResetMode.ManualReset : EventResetMode.AutoReset));
    }

    public static void* NewNativeArray(int nSize)
    {
        return (void*)Marshal.AllocHGlobal(nSize);
    }

    public static void DeleteNativeArray(void* pArray)
    {
        Marshal.FreeHGlobal((IntPtr)pArray);
    }

    public static int GXInitLib()
    {
        if (ms_hLibrary == IntPtr.Zero)
            ms_hLibrary = NewHandle(new List<SimulatedDevice>());
        return 0;
    }

    public static int GXCloseLib()
    {
        if (ms_hLibrary != IntPtr.Zero)
            GCHandle.FromIntPtr(ms_hLibrary).Free();
        ms_hLibrary = IntPtr.Zero;
        return 0;
    }

    /// <summary>
    /// LIST_BASE finds the USB3 devices and the GigE devices in the subnet of the IP they are listed
    /// with (the host's adapter is set up for it); LIST_ALL finds every GigE device.
    /// </summary>
    public static int GXUpdateDeviceList(void* hLibrary, int nMode, uint nTimeout, uint* pnCount)
    {
        if (hLibrary == null)
            return Fail(GX_STATUS.NOT_INIT_API, "The library is not initialized");
        List<SimulatedDevice> listFound = Target<List<SimulatedDevice>>((IntPtr)hLibrary);
        listFound.Clear();
        foreach (SimulatedDevice objDevice in ListDevices())
            if (nMode == (int)GIGE_UPDATE_MODE.LIST_ALL ? objDevice.IsGigE : !objDevice.IsGigE || objDevice.InHomeSubnet)
                listFound.Add(objDevice);
        *pnCount = (uint)listFound.Count;
        return 0;
    }

    public static int GXGetDeviceInfo(void* hLibrary, uint nIndex, DEV_INFO* pInfo)
    {
        SimulatedDevice objDevice = Target<List<SimulatedDevice>>((IntPtr)hLibrary)[(int)nIndex];
        *(IntPtr*)pInfo = NewHandle(Tuple.Create(objDevice, objDevice.Info(), objDevice.m_bOpen ? 3 : 1));
        return 0;
    }

    public static sbyte* GXGetDevInfoString(DEV_INFO* pInfo, DEV_INFO_FIELD emField)
    {
        return ToNative(Info(pInfo).Item2[(int)emField]);
    }

    public static int GXGetDevInfoAccessStatus(DEV_INFO* pInfo)
    {
        return Info(pInfo).Item3;
    }

    public static int GXOpenDevice(DEV_INFO* pInfo, int nAccessMode, boost.shared_ptr_CDeviceEx* pDevice)
    {
        SimulatedDevice objDevice = Info(pInfo).Item1;
        if (!objDevice.IsListed)
            return Fail(GX_STATUS.NOT_FOUND_DEVICE, "Device " + objDevice.m_strSN + " is not connected");
        if (objDevice.m_bOpen)
            return Fail(GX_STATUS.INVALID_ACCESS, "Device " + objDevice.m_strSN + " is already open");
        objDevice.m_bOpen = true;
        pDevice->m_hDevice = NewHandle(new SimulatedSession(objDevice));
        return 0;
    }

    public static int GXGigEForceIp(void* hLibrary, sbyte* pMAC, sbyte* pIP, sbyte* pSubnetMask, sbyte* pGateway)
    {
        SimulatedDevice objDevice;
        int nStatus = FindGigE(hLibrary, pMAC, out objDevice);
        if (nStatus == 0)
            objDevice.SetAddress(new string(pIP), new string(pSubnetMask), new string(pGateway));
        return nStatus;
    }

    /// <summary>
    /// Stores the address (and user id) the device keeps over a reset and takes it at once. There is
    /// no DHCP server, so every mode but STATIC_IP ends in a link-local address from the MAC.
    /// </summary>
    public static int GXGigEIpConfiguration(void* hLibrary, sbyte* pMAC, int nMode, sbyte* pIP, sbyte* pSubnetMask, sbyte* pGateway, sbyte* pUserID)
    {
        SimulatedDevice objDevice;
        int nStatus = FindGigE(hLibrary, pMAC, out objDevice);
        if (nStatus != 0)
            return nStatus;
        string[] arrMAC = objDevice.m_strMAC.Split(':', '-');
        if (nMode == (int)GX_IP_CONFIGURE_MODE.GX_IP_CONFIGURE_STATIC_IP)
            objDevice.m_arrPersistent = new string[] { new string(pIP), new string(pSubnetMask), new string(pGateway) };
        else
            objDevice.m_arrPersistent = new string[] { "169.254." + Convert.ToInt32(arrMAC[4], 16) + "." + Convert.ToInt32(arrMAC[5], 16), "255.255.0.0", "0.0.0.0" };
        objDevice.m_strUserID = new string(pUserID);
        objDevice.SetAddress(objDevice.m_arrPersistent[0], objDevice.m_arrPersistent[1], objDevice.m_arrPersistent[2]);
        return 0;
    }

    /// <summary>
    /// Both modes drop the open connection; RESET also reboots: the stored address and the features'
    /// power-up values come back.
    /// </summary>
    public static int GXGigEResetDevice(void* hLibrary, sbyte* pMAC, int nMode)
    {
        SimulatedDevice objDevice;
        int nStatus = FindGigE(hLibrary, pMAC, out objDevice);
        if (nStatus != 0)
            return nStatus;
        if (nMode == (int)GX_RESET_DEVICE_MODE.GX_MANUFACTURER_SPECIFIC_RESET)
            objDevice.Reset();
        else
        {
            objDevice.m_nBoot++;
            objDevice.m_bOpen = false;
        }
        return 0;
    }

    /// <summary>
    /// Text of the calling thread's last failure; valid until that thread's next call.
    /// </summary>
    public static sbyte* GXGetLastErrorText()
    {
        return ToNative(ts_strLastError);
    }

    private static int FindGigE(void* hLibrary, sbyte* pMAC, out SimulatedDevice objFound)
    {
        string strMAC = new string(pMAC);
        objFound = null;
        if (hLibrary == null)
            return Fail(GX_STATUS.NOT_INIT_API, "The library is not initialized");
        objFound = ListDevices().Find(objDevice => objDevice.IsGigE && string.Equals(objDevice.m_strMAC, strMAC, StringComparison.OrdinalIgnoreCase));
        return objFound == null ? Fail(GX_STATUS.NOT_FOUND_DEVICE, "No GigE device with MAC " + strMAC) : 0;
    }

    private static Tuple<SimulatedDevice, string[], int> Info(DEV_INFO* pInfo)
    {
        return Target<Tuple<SimulatedDevice, string[], int>>(*(IntPtr*)pInfo);
    }

    /// <summary>
    /// The devices the variable lists now; an entry keeps its device, and so its state, while listed.
    /// </summary>
    internal static List<SimulatedDevice> ListDevices()
    {
        List<SimulatedDevice> listDevice = new List<SimulatedDevice>();
        string strDevices = Environment.GetEnvironmentVariable(DevicesVariable) ?? "";
        lock (ms_dictDevice)
        {
            foreach (string strEntry in strDevices.Split(';'))
            {
                SimulatedDevice objDevice;
                if (strEntry.Trim().Length == 0)
                    continue;
                if (!ms_dictDevice.TryGetValue(strEntry.Trim(), out objDevice))
                    ms_dictDevice[strEntry.Trim()] = objDevice = new SimulatedDevice(strEntry.Trim());
                listDevice.Add(objDevice);
            }
        }
        return listDevice;
    }

    internal static int Fail(GX_STATUS emStatus, string strText)
    {
        ts_strLastError = strText;
        return (int)emStatus;
    }

    /// <summary>
    /// Copies a string into the calling thread's text buffer, valid until that thread's next call.
    /// </summary>
    internal static sbyte* ToNative(string strText)
    {
        if (ts_pText == IntPtr.Zero)
            ts_pText = Marshal.AllocHGlobal(1024);
        byte[] arrText = Encoding.Default.GetBytes(strText ?? "");
        int nLength = Math.Min(arrText.Length, 1023);
        Marshal.Copy(arrText, 0, ts_pText, nLength);
        ((byte*)ts_pText)[nLength] = 0;
        return (sbyte*)ts_pText;
    }

    internal static IntPtr NewHandle(object objTarget)
    {
        return GCHandle.ToIntPtr(GCHandle.Alloc(objTarget));
    }

    internal static T Target<T>(IntPtr hObject)
    {
        return (T)GCHandle.FromIntPtr(hObject).Target;
    }

    /// <summary>
    /// A native block holding a handle to the object, for the node and node map pointers.
    /// </summary>
    internal static IntPtr NewBlock(object objTarget)
    {
        IntPtr pBlock = Marshal.AllocHGlobal(IntPtr.Size);
        *(IntPtr*)pBlock = NewHandle(objTarget);
        return pBlock;
    }
}
