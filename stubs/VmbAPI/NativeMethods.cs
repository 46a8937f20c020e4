// Stand-in for the camera SDK's native library and the cameras: every native call the
// GARVIDEX.VmbAPINET wrapper makes (the Win32 event calls too), as managed code over a simulated
// system. Compiled into GARVIDEX.dll; no native library is loaded.
//
// The simulated cameras are listed by the environment variable GARVIDEX_CAMERAS, read at the first
// startup: entries separated by ';', each "id,name,model,serial,interfaceId,WIDTHxHEIGHT", e.g.
//   GARVIDEX_CAMERAS="DEV_1,Sim Cam 1,SIM-100,S1001,IF_1,64x48;DEV_2,Sim Cam 2,SIM-200,S2002,IF_2,32x16"
// Each camera is a GigE camera sending Mono8 images of its size. Once the system has started, each
// camera is announced as plugged in to every camera list observer registered, from another thread,
// a short while after the registration (as a discovery would). While acquisition runs, a queued,
// announced frame is filled every frame period with pixel (x, y) = (x + y + frame number) mod 256,
// then the frame's observer is called.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using GARVIDEX.VmbAPINET;
using VmbAPI = GARVIDEX.VmbAPI;

internal static unsafe class NativeMethods
{
    public const int VmbErrorSuccess = 0;
    public const int VmbErrorApiNotStarted = -2;
    public const int VmbErrorNotFound = -3;
    public const int VmbErrorBadHandle = -4;
    public const int VmbErrorInvalidAccess = -6;
    public const int VmbErrorBadParameter = -7;
    public const int VmbErrorWrongType = -9;
    public const int VmbErrorInvalidValue = -10;
    /// <summary>Acquisition start while it runs, or stop while it is stopped.</summary>
    public const int VmbErrorAcquisitionState = -102;

    public const string CamerasVariable = "GARVIDEX_CAMERAS";
    private const int DiscoveryDelay = 100;
    private const int FramePeriod = 10;
    private const uint WAIT_OBJECT_0 = 0;
    public const uint WAIT_TIMEOUT = 258;
    private const uint INFINITE = 0xFFFFFFFF;

    private const int PayloadSize = 0;
    private const int AcquisitionStart = 1;
    private const int AcquisitionStop = 2;
    private const int PixelFormat = 3;
    private const int GVSPAdjustPacketSize = 4;
    private static readonly string[] s_asFeatureNames = { "PayloadSize", "AcquisitionStart", "AcquisitionStop", "PixelFormat", "GVSPAdjustPacketSize" };

    private sealed class SimulatedCamera
    {
        public string Id, Name, Model, SerialNumber, InterfaceID;
        public uint Width, Height;
        public VmbAPI.Camera* Native;
        public IntPtr[] Features;
        public bool Open, Capturing, Acquiring;
        /// <summary>Changes whenever acquisition starts or stops; a delivery thread of another generation ends.</summary>
        public int Generation;
        public ulong FrameNumber;
        public List<IntPtr> Announced = new List<IntPtr>();
        public List<IntPtr> Queued = new List<IntPtr>();
    }

    private static readonly object s_oLock = new object();
    private static readonly object s_oObserverLock = new object();
    private static int s_nStartups;
    private static List<SimulatedCamera> s_aoCameras = new List<SimulatedCamera>();
    private static List<IntPtr> s_apInterfaces = new List<IntPtr>();
    private static List<string> s_asInterfaceIDs = new List<string>();
    private static List<IntPtr> s_apCameraListObservers = new List<IntPtr>();

    public static T* New<T>() where T : unmanaged
    {
        T* p = (T*)Marshal.AllocHGlobal(sizeof(T));
        *p = default(T);
        return p;
    }

    public static void Delete(void* p)
    {
        Marshal.FreeHGlobal((IntPtr)p);
    }

    #region System

    public static int VimbaSystemStartup()
    {
        lock (s_oLock)
        {
            if (0 == s_nStartups)
            {
                List<SimulatedCamera> aoCameras = new List<SimulatedCamera>();
                foreach (string sEntry in (Environment.GetEnvironmentVariable(CamerasVariable) ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] asField = sEntry.Split(',');
                    string[] asSize = asField[asField.Length - 1].Trim().Split('x');
                    uint nWidth, nHeight;
                    if (6 != asField.Length || 2 != asSize.Length || !uint.TryParse(asSize[0], out nWidth) || !uint.TryParse(asSize[1], out nHeight))
                        return VmbErrorBadParameter;
                    aoCameras.Add(new SimulatedCamera { Id = asField[0].Trim(), Name = asField[1].Trim(), Model = asField[2].Trim(), SerialNumber = asField[3].Trim(), InterfaceID = asField[4].Trim(), Width = nWidth, Height = nHeight });
                }
                foreach (SimulatedCamera oCamera in aoCameras)
                {
                    oCamera.Native = New<VmbAPI.Camera>();
                    oCamera.Native->m_nIndex = s_aoCameras.Count;
                    oCamera.Features = new IntPtr[s_asFeatureNames.Length];
                    for (int i = 0; i < oCamera.Features.Length; ++i)
                    {
                        VmbAPI.Feature* poFeature = New<VmbAPI.Feature>();
                        poFeature->m_nCamera = s_aoCameras.Count;
                        poFeature->m_nKind = i;
                        oCamera.Features[i] = (IntPtr)poFeature;
                    }
                    s_aoCameras.Add(oCamera);
                    if (!s_asInterfaceIDs.Contains(oCamera.InterfaceID))
                    {
                        VmbAPI.Interface* poInterface = New<VmbAPI.Interface>();
                        poInterface->m_nIndex = s_asInterfaceIDs.Count;
                        s_asInterfaceIDs.Add(oCamera.InterfaceID);
                        s_apInterfaces.Add((IntPtr)poInterface);
                    }
                }
            }
            ++s_nStartups;
            return VmbErrorSuccess;
        }
    }

    public static int VimbaSystemShutdown()
    {
        lock (s_oLock)
        {
            if (0 == s_nStartups)
                return VmbErrorApiNotStarted;
            if (0 == --s_nStartups)
            {
                foreach (SimulatedCamera oCamera in s_aoCameras)
                {
                    ++oCamera.Generation;
                    foreach (IntPtr pFeature in oCamera.Features)
                        Delete((void*)pFeature);
                    Delete(oCamera.Native);
                }
                foreach (IntPtr pInterface in s_apInterfaces)
                    Delete((void*)pInterface);
                s_aoCameras = new List<SimulatedCamera>();
                s_apInterfaces = new List<IntPtr>();
                s_asInterfaceIDs = new List<string>();
            }
            return VmbErrorSuccess;
        }
    }

    public static int VimbaSystemGetCameras(out VmbAPI.Camera*[] apCameras)
    {
        lock (s_oLock)
        {
            apCameras = new VmbAPI.Camera*[s_aoCameras.Count];
            for (int i = 0; i < apCameras.Length; ++i)
                apCameras[i] = s_aoCameras[i].Native;
            return 0 == s_nStartups ? VmbErrorApiNotStarted : VmbErrorSuccess;
        }
    }

    public static int VimbaSystemGetCameraByID(string sCameraID, out VmbAPI.Camera* poCamera)
    {
        lock (s_oLock)
        {
            poCamera = null;
            if (0 == s_nStartups)
                return VmbErrorApiNotStarted;
            foreach (SimulatedCamera oCamera in s_aoCameras)
            {
                if (oCamera.Id == sCameraID)
                    poCamera = oCamera.Native;
            }
            return null == poCamera ? VmbErrorNotFound : VmbErrorSuccess;
        }
    }

    public static int VimbaSystemGetInterfaces(out VmbAPI.Interface*[] apInterfaces)
    {
        lock (s_oLock)
        {
            apInterfaces = new VmbAPI.Interface*[s_apInterfaces.Count];
            for (int i = 0; i < apInterfaces.Length; ++i)
                apInterfaces[i] = (VmbAPI.Interface*)s_apInterfaces[i];
            return 0 == s_nStartups ? VmbErrorApiNotStarted : VmbErrorSuccess;
        }
    }

    public static int VimbaSystemGetInterfaceByID(string sInterfaceID, out VmbAPI.Interface* poInterface)
    {
        lock (s_oLock)
        {
            int nIndex = s_asInterfaceIDs.IndexOf(sInterfaceID);
            poInterface = nIndex < 0 ? null : (VmbAPI.Interface*)s_apInterfaces[nIndex];
            if (0 == s_nStartups)
                return VmbErrorApiNotStarted;
            return nIndex < 0 ? VmbErrorNotFound : VmbErrorSuccess;
        }
    }

    /// <summary>The simulated system has no features of its own.</summary>
    public static int VimbaSystemGetFeatures(out VmbAPI.Feature*[] apFeatures)
    {
        apFeatures = new VmbAPI.Feature*[0];
        return 0 == s_nStartups ? VmbErrorApiNotStarted : VmbErrorSuccess;
    }

    /// <summary>
    /// Registers the observer; a discovery thread then announces each camera to it as plugged in.
    /// </summary>
    public static int VimbaSystemRegisterCameraListObserver(CameraListObserver* poObserver)
    {
        lock (s_oObserverLock)
        {
            s_apCameraListObservers.Add((IntPtr)poObserver);
        }
        IntPtr pObserver = (IntPtr)poObserver;
        new Thread(() => AnnounceCameras(pObserver)) { IsBackground = true }.Start();
        return VmbErrorSuccess;
    }

    public static int VimbaSystemUnregisterCameraListObserver(CameraListObserver* poObserver)
    {
        lock (s_oObserverLock)
        {
            return s_apCameraListObservers.Remove((IntPtr)poObserver) ? VmbErrorSuccess : VmbErrorNotFound;
        }
    }

    private static void AnnounceCameras(IntPtr pObserver)
    {
        Thread.Sleep(DiscoveryDelay);
        int nCameras;
        lock (s_oLock)
        {
            nCameras = s_aoCameras.Count;
        }
        // Held while the observer runs, so that unregistering waits for it.
        lock (s_oObserverLock)
        {
            for (int i = 0; i < nCameras && s_apCameraListObservers.Contains(pObserver); ++i)
                CameraListObserver.CameraListChanged((CameraListObserver*)pObserver, VmbUpdateTriggerType.VmbUpdateTriggerPluggedIn);
        }
    }

    #endregion

    #region Interface

    public static int InterfaceOpen(VmbAPI.Interface* poInterface)
    {
        string sName;
        return InterfaceGetName(poInterface, out sName);
    }

    public static int InterfaceGetName(VmbAPI.Interface* poInterface, out string sName)
    {
        lock (s_oLock)
        {
            sName = null;
            if (!s_apInterfaces.Contains((IntPtr)poInterface))
                return VmbErrorBadHandle;
            sName = "Simulated GigE interface " + s_asInterfaceIDs[poInterface->m_nIndex];
            return VmbErrorSuccess;
        }
    }

    /// <summary>The simulated interfaces have no features.</summary>
    public static int InterfaceGetFeatures(VmbAPI.Interface* poInterface, out VmbAPI.Feature*[] apFeatures)
    {
        string sName;
        apFeatures = new VmbAPI.Feature*[0];
        return InterfaceGetName(poInterface, out sName);
    }

    #endregion

    #region Camera

    private static SimulatedCamera GetCamera(VmbAPI.Camera* poCamera)
    {
        foreach (SimulatedCamera oCamera in s_aoCameras)
        {
            if (oCamera.Native == poCamera)
                return oCamera;
        }
        return null;
    }

    private static int GetOpenCamera(VmbAPI.Camera* poCamera, out SimulatedCamera oCamera)
    {
        oCamera = GetCamera(poCamera);
        if (null == oCamera)
            return VmbErrorBadHandle;
        return oCamera.Open ? VmbErrorSuccess : VmbErrorInvalidAccess;
    }

    private static int GetCameraText(VmbAPI.Camera* poCamera, Func<SimulatedCamera, string> getText, out string sText)
    {
        lock (s_oLock)
        {
            SimulatedCamera oCamera = GetCamera(poCamera);
            sText = null == oCamera ? null : getText(oCamera);
            return null == oCamera ? VmbErrorBadHandle : VmbErrorSuccess;
        }
    }

    public static int CameraGetID(VmbAPI.Camera* poCamera, out string sID)
    {
        return GetCameraText(poCamera, c => c.Id, out sID);
    }

    public static int CameraGetName(VmbAPI.Camera* poCamera, out string sName)
    {
        return GetCameraText(poCamera, c => c.Name, out sName);
    }

    public static int CameraGetModel(VmbAPI.Camera* poCamera, out string sModel)
    {
        return GetCameraText(poCamera, c => c.Model, out sModel);
    }

    public static int CameraGetSerialNumber(VmbAPI.Camera* poCamera, out string sSerialNumber)
    {
        return GetCameraText(poCamera, c => c.SerialNumber, out sSerialNumber);
    }

    public static int CameraGetInterfaceID(VmbAPI.Camera* poCamera, out string sInterfaceID)
    {
        return GetCameraText(poCamera, c => c.InterfaceID, out sInterfaceID);
    }

    /// <summary>Every simulated camera is a GigE camera.</summary>
    public static int CameraGetInterfaceType(VmbAPI.Camera* poCamera, out VmbInterfaceType eInterfaceType)
    {
        string sID;
        eInterfaceType = VmbInterfaceType.VmbInterfaceEthernet;
        return CameraGetID(poCamera, out sID);
    }

    /// <summary>
    /// The access mode is ignored, so every open succeeds with the same full access. The Vimba API
    /// instead grants only the requested mode, for example read-only.
    /// </summary>
    public static int CameraOpen(VmbAPI.Camera* poCamera, VmbAccessModeType eAccessMode)
    {
        lock (s_oLock)
        {
            SimulatedCamera oCamera = GetCamera(poCamera);
            if (null == oCamera)
                return VmbErrorBadHandle;
            oCamera.Open = true;
            return VmbErrorSuccess;
        }
    }

    /// <summary>Closing ends acquisition and capture and revokes the frames.</summary>
    public static int CameraClose(VmbAPI.Camera* poCamera)
    {
        lock (s_oLock)
        {
            SimulatedCamera oCamera;
            int nError = GetOpenCamera(poCamera, out oCamera);
            if (VmbErrorSuccess == nError)
            {
                oCamera.Open = oCamera.Capturing = oCamera.Acquiring = false;
                ++oCamera.Generation;
                oCamera.Queued.Clear();
                oCamera.Announced.Clear();
            }
            return nError;
        }
    }

    public static int CameraGetFeatures(VmbAPI.Camera* poCamera, out VmbAPI.Feature*[] apFeatures)
    {
        lock (s_oLock)
        {
            SimulatedCamera oCamera = GetCamera(poCamera);
            apFeatures = new VmbAPI.Feature*[null == oCamera ? 0 : oCamera.Features.Length];
            for (int i = 0; i < apFeatures.Length; ++i)
                apFeatures[i] = (VmbAPI.Feature*)oCamera.Features[i];
            return null == oCamera ? VmbErrorBadHandle : VmbErrorSuccess;
        }
    }

    public static int CameraAnnounceFrame(VmbAPI.Camera* poCamera, VmbAPI.Frame* poFrame)
    {
        lock (s_oLock)
        {
            SimulatedCamera oCamera;
            int nError = GetOpenCamera(poCamera, out oCamera);
            if (VmbErrorSuccess == nError && !oCamera.Announced.Contains((IntPtr)poFrame))
                oCamera.Announced.Add((IntPtr)poFrame);
            return nError;
        }
    }

    /// <summary>Only an announced frame can be queued.</summary>
    public static int CameraQueueFrame(VmbAPI.Camera* poCamera, VmbAPI.Frame* poFrame)
    {
        lock (s_oLock)
        {
            SimulatedCamera oCamera;
            int nError = GetOpenCamera(poCamera, out oCamera);
            if (VmbErrorSuccess != nError)
                return nError;
            if (!oCamera.Announced.Contains((IntPtr)poFrame))
                return VmbErrorBadParameter;
            if (!oCamera.Queued.Contains((IntPtr)poFrame))
                oCamera.Queued.Add((IntPtr)poFrame);
            return VmbErrorSuccess;
        }
    }

    private static int ChangeCamera(VmbAPI.Camera* poCamera, Action<SimulatedCamera> change)
    {
        lock (s_oLock)
        {
            SimulatedCamera oCamera;
            int nError = GetOpenCamera(poCamera, out oCamera);
            if (VmbErrorSuccess == nError)
                change(oCamera);
            return nError;
        }
    }

    public static int CameraStartCapture(VmbAPI.Camera* poCamera)
    {
        return ChangeCamera(poCamera, c => c.Capturing = true);
    }

    public static int CameraEndCapture(VmbAPI.Camera* poCamera)
    {
        return ChangeCamera(poCamera, c => c.Capturing = false);
    }

    public static int CameraFlushQueue(VmbAPI.Camera* poCamera)
    {
        return ChangeCamera(poCamera, c => c.Queued.Clear());
    }

    public static int CameraRevokeAllFrames(VmbAPI.Camera* poCamera)
    {
        return ChangeCamera(poCamera, c => { c.Queued.Clear(); c.Announced.Clear(); });
    }

    /// <summary>
    /// Runs while acquisition of one generation lasts: every frame period the first queued frame
    /// is filled and handed to its observer.
    /// </summary>
    private static void DeliverFrames(SimulatedCamera oCamera, int nGeneration)
    {
        while (true)
        {
            Thread.Sleep(FramePeriod);
            lock (s_oLock)
            {
                if (nGeneration != oCamera.Generation)
                    return;
                if (!oCamera.Capturing || 0 == oCamera.Queued.Count)
                    continue;
                VmbAPI.Frame* poFrame = (VmbAPI.Frame*)oCamera.Queued[0];
                oCamera.Queued.RemoveAt(0);
                ulong nFrameNumber = ++oCamera.FrameNumber;
                poFrame->m_nFrameID = nFrameNumber;
                poFrame->m_nWidth = oCamera.Width;
                poFrame->m_nHeight = oCamera.Height;
                for (uint y = 0; y < oCamera.Height; ++y)
                {
                    for (uint x = 0; x < oCamera.Width; ++x)
                    {
                        ulong nIndex = (ulong)y * oCamera.Width + x;
                        if (nIndex < poFrame->m_nBufferSize)
                            poFrame->m_pBuffer[nIndex] = (byte)(x + y + nFrameNumber);
                    }
                }
                if (null != poFrame->m_pObserver)
                    FrameObserver.FrameReceived(poFrame->m_pObserver, poFrame);
            }
        }
    }

    #endregion

    #region Feature

    /// <summary>
    /// Runs the call with the feature's camera and kind under the system lock; the camera must be
    /// open, except for the name.
    /// </summary>
    private static int FeatureCall(VmbAPI.Feature* poFeature, bool bNeedsOpen, Func<SimulatedCamera, int, int> call)
    {
        lock (s_oLock)
        {
            foreach (SimulatedCamera oCamera in s_aoCameras)
            {
                if (Array.IndexOf(oCamera.Features, (IntPtr)poFeature) >= 0)
                    return bNeedsOpen && !oCamera.Open ? VmbErrorInvalidAccess : call(oCamera, poFeature->m_nKind);
            }
            return VmbErrorBadHandle;
        }
    }

    public static int FeatureGetName(VmbAPI.Feature* poFeature, out string sName)
    {
        string sFound = null;
        int nError = FeatureCall(poFeature, false, (c, k) => { sFound = s_asFeatureNames[k]; return VmbErrorSuccess; });
        sName = sFound;
        return nError;
    }

    /// <summary>PayloadSize: one byte per pixel of the Mono8 image.</summary>
    public static int FeatureGetIntValue(VmbAPI.Feature* poFeature, out long nValue)
    {
        long nFound = 0;
        int nError = FeatureCall(poFeature, true, (c, k) => { nFound = (long)c.Width * c.Height; return PayloadSize == k ? VmbErrorSuccess : VmbErrorWrongType; });
        nValue = VmbErrorSuccess == nError ? nFound : 0;
        return nError;
    }

    /// <summary>PixelFormat: the simulated cameras send Mono8 only.</summary>
    public static int FeatureSetStringValue(VmbAPI.Feature* poFeature, string sValue)
    {
        return FeatureCall(poFeature, true, (c, k) => PixelFormat != k ? VmbErrorWrongType : "Mono8" == sValue ? VmbErrorSuccess : VmbErrorInvalidValue);
    }

    /// <summary>The simulated cameras have no boolean feature.</summary>
    public static int FeatureSetBoolValue(VmbAPI.Feature* poFeature, bool bValue)
    {
        return FeatureCall(poFeature, true, (c, k) => VmbErrorWrongType);
    }

    private static bool IsCommand(int nKind)
    {
        return AcquisitionStart == nKind || AcquisitionStop == nKind || GVSPAdjustPacketSize == nKind;
    }

    /// <summary>
    /// AcquisitionStart starts the frame delivery, AcquisitionStop ends it; GVSPAdjustPacketSize
    /// has nothing to adjust on a simulated link.
    /// </summary>
    public static int FeatureRunCommand(VmbAPI.Feature* poFeature)
    {
        return FeatureCall(poFeature, true, (oCamera, nKind) =>
        {
            if (!IsCommand(nKind))
                return VmbErrorWrongType;
            if (GVSPAdjustPacketSize == nKind)
                return VmbErrorSuccess;
            if ((AcquisitionStart == nKind) == oCamera.Acquiring)
                return VmbErrorAcquisitionState;
            oCamera.Acquiring = !oCamera.Acquiring;
            int nGeneration = ++oCamera.Generation;
            if (oCamera.Acquiring)
                new Thread(() => DeliverFrames(oCamera, nGeneration)) { IsBackground = true }.Start();
            return VmbErrorSuccess;
        });
    }

    /// <summary>Every command of the simulated cameras completes while it runs.</summary>
    public static int FeatureIsCommandDone(VmbAPI.Feature* poFeature, out bool bIsDone)
    {
        int nError = FeatureCall(poFeature, true, (c, k) => IsCommand(k) ? VmbErrorSuccess : VmbErrorWrongType);
        bIsDone = VmbErrorSuccess == nError;
        return nError;
    }

    #endregion

    #region Frame

    public static int FrameCreate(byte* pBuffer, uint nBufferSize, void* pContext, out VmbAPI.Frame* poFrame)
    {
        poFrame = null;
        if (null == pBuffer)
            return VmbErrorBadParameter;
        poFrame = New<VmbAPI.Frame>();
        poFrame->m_pBuffer = pBuffer;
        poFrame->m_nBufferSize = nBufferSize;
        poFrame->m_pContext = pContext;
        return VmbErrorSuccess;
    }

    /// <summary>A frame deleted while announced is revoked first.</summary>
    public static void FrameDelete(VmbAPI.Frame* poFrame)
    {
        lock (s_oLock)
        {
            foreach (SimulatedCamera oCamera in s_aoCameras)
            {
                oCamera.Queued.Remove((IntPtr)poFrame);
                oCamera.Announced.Remove((IntPtr)poFrame);
            }
            Delete(poFrame);
        }
    }

    public static int FrameRegisterObserver(VmbAPI.Frame* poFrame, VmbAPI.IFrameObserver* poObserver)
    {
        lock (s_oLock)
        {
            poFrame->m_pObserver = poObserver;
            return VmbErrorSuccess;
        }
    }

    public static int FrameGetWidth(VmbAPI.Frame* poFrame, out uint nWidth)
    {
        nWidth = poFrame->m_nWidth;
        return VmbErrorSuccess;
    }

    public static int FrameGetHeight(VmbAPI.Frame* poFrame, out uint nHeight)
    {
        nHeight = poFrame->m_nHeight;
        return VmbErrorSuccess;
    }

    #endregion

    #region AncillaryData

    // The simulated frames carry no ancillary data, so no ancillary data handle is valid.
    public static int AncillaryDataOpen(VmbAPI.AncillaryData* poAncillaryData)
    {
        return VmbErrorBadHandle;
    }

    public static int AncillaryDataClose(VmbAPI.AncillaryData* poAncillaryData)
    {
        return VmbErrorBadHandle;
    }

    public static int AncillaryDataGetFeatures(VmbAPI.AncillaryData* poAncillaryData, out VmbAPI.Feature*[] apFeatures)
    {
        apFeatures = new VmbAPI.Feature*[0];
        return VmbErrorBadHandle;
    }

    #endregion

    #region Locks and Win32 events

    public static void AccessLockLock(AccessLock* poLock)
    {
        Monitor.Enter(GCHandle.FromIntPtr(poLock->m_hMonitor).Target);
    }

    public static void AccessLockUnlock(AccessLock* poLock)
    {
        Monitor.Exit(GCHandle.FromIntPtr(poLock->m_hMonitor).Target);
    }

    /// <summary>
    /// An auto-reset event that counts its sets, so a frame that arrives before its waiter wakes
    /// is not lost. Manual reset and names are not supported.
    /// </summary>
    public static void* CreateEvent(void* lpEventAttributes, bool bManualReset, bool bInitialState, string lpName)
    {
        // The security attributes are ignored as well, and a non-null handle is always returned,
        // whereas Win32 CreateEvent returns null when it fails. An initial state of true gives
        // exactly one pending set.
        return (void*)GCHandle.ToIntPtr(GCHandle.Alloc(new SemaphoreSlim(bInitialState ? 1 : 0)));
    }

    public static int SetEvent(void* hEvent)
    {
        ((SemaphoreSlim)GCHandle.FromIntPtr((IntPtr)hEvent).Target).Release();
        // This reports success without checking the handle, whereas Win32 SetEvent returns zero
        // when it is given a handle that is not a valid event.
        return 1;
    }

    public static uint WaitForSingleObject(void* hHandle, uint dwMilliseconds)
    {
        // Only INFINITE waits forever. A finite timeout above int.MaxValue milliseconds is cut to
        // int.MaxValue, about 24.8 days, whereas Win32 waits the full DWORD time. WAIT_FAILED is
        // never returned, unlike Win32 with a bad handle.
        int nTimeout = INFINITE == dwMilliseconds ? Timeout.Infinite : (int)Math.Min(dwMilliseconds, int.MaxValue);
        return ((SemaphoreSlim)GCHandle.FromIntPtr((IntPtr)hHandle).Target).Wait(nTimeout) ? WAIT_OBJECT_0 : WAIT_TIMEOUT;
    }

    #endregion
}
