// Stand-in for the camera SDK's native library and the cameras: the native types that the
// GARVIDEX.VmbAPINET wrapper points at, as unmanaged structs. Compiled into GARVIDEX.dll.
// The objects of the simulated system (cameras, features, interfaces) carry the index that
// NativeMethods looks them up by; frames carry their buffer and what the simulated camera fills in.
using System;
using System.Runtime.InteropServices;

namespace GARVIDEX.VmbAPI
{
    internal struct Camera
    {
        public int m_nIndex;
    }

    internal struct Interface
    {
        public int m_nIndex;
    }

    internal struct Feature
    {
        public int m_nCamera;
        public int m_nKind;
    }

    internal unsafe struct Frame
    {
        public byte* m_pBuffer;
        public uint m_nBufferSize;
        public uint m_nWidth;
        public uint m_nHeight;
        public ulong m_nFrameID;
        /// <summary>Observer registered for the frame; the camera calls it once the frame is filled.</summary>
        public IFrameObserver* m_pObserver;
        /// <summary>The wrapper's FrameHelper.</summary>
        public void* m_pContext;
    }

    /// <summary>The simulated frames carry no ancillary data.</summary>
    internal struct AncillaryData
    {
    }

    /// <summary>Native observer interfaces: the implementing struct starts with it.</summary>
    internal struct IFrameObserver
    {
    }

    internal struct IFeatureObserver
    {
    }

    internal struct Mutex
    {
    }
}

/// <summary>
/// Frame observer of a managed camera: the internal one (acquire methods) sets the camera's
/// frame-received event, the other raises OnFrameReceived.
/// </summary>
internal unsafe struct FrameObserver
{
    public GARVIDEX.VmbAPI.IFrameObserver m_oBase;
    /// <summary>Weak GCHandle of the managed camera.</summary>
    public IntPtr m_hCamera;
    public int m_bInternal;

    public static FrameObserver* Create(GARVIDEX.VmbAPINET.Camera camera, bool bInternal)
    {
        FrameObserver* poObserver = NativeMethods.New<FrameObserver>();
        poObserver->m_hCamera = GCHandle.ToIntPtr(GCHandle.Alloc(camera, GCHandleType.Weak));
        poObserver->m_bInternal = bInternal ? 1 : 0;
        return poObserver;
    }

    public static void FrameReceived(GARVIDEX.VmbAPI.IFrameObserver* poObserver, GARVIDEX.VmbAPI.Frame* poFrame)
    {
        FrameObserver* poThis = (FrameObserver*)poObserver;
        GARVIDEX.VmbAPINET.Camera camera = GCHandle.FromIntPtr(poThis->m_hCamera).Target as GARVIDEX.VmbAPINET.Camera;
        GARVIDEX.VmbAPINET.Frame frame = GCHandle.FromIntPtr(((FrameHelper*)poFrame->m_pContext)->m_hFrame).Target as GARVIDEX.VmbAPINET.Frame;
        if (null == camera || null == frame)
            return;
        if (0 != poThis->m_bInternal)
            camera.SetFrameReceivedEvent();
        else
            camera.raise_OnFrameReceived(frame);
    }
}

internal struct FeatureObserver
{
    public GARVIDEX.VmbAPI.IFeatureObserver m_oBase;
}

/// <summary>
/// Ties a native frame to its managed frame: keeps the buffer pinned while the native frame
/// points into it.
/// </summary>
internal unsafe struct FrameHelper
{
    public IntPtr m_hBuffer;
    public IntPtr m_hFrame;
    public byte* m_pBuffer;

    public static FrameHelper* Create(GARVIDEX.VmbAPINET.Frame frame, byte[] buffer)
    {
        FrameHelper* poHelper = NativeMethods.New<FrameHelper>();
        GCHandle hBuffer = GCHandle.Alloc(buffer, GCHandleType.Pinned);
        poHelper->m_hBuffer = GCHandle.ToIntPtr(hBuffer);
        poHelper->m_pBuffer = (byte*)hBuffer.AddrOfPinnedObject();
        poHelper->m_hFrame = GCHandle.ToIntPtr(GCHandle.Alloc(frame, GCHandleType.Weak));
        return poHelper;
    }

    public static void Delete(FrameHelper* poHelper)
    {
        GCHandle.FromIntPtr(poHelper->m_hBuffer).Free();
        GCHandle.FromIntPtr(poHelper->m_hFrame).Free();
        NativeMethods.Delete(poHelper);
    }
}

/// <summary>Lock guarding the camera's queue flag.</summary>
internal unsafe struct AccessLock
{
    public IntPtr m_hMonitor;

    public static AccessLock* Create()
    {
        AccessLock* poLock = NativeMethods.New<AccessLock>();
        poLock->m_hMonitor = GCHandle.ToIntPtr(GCHandle.Alloc(new object()));
        return poLock;
    }
}

/// <summary>
/// Camera list observer of a managed Vimba: the system calls it when a camera is plugged in or
/// out, and it raises OnCameraListChanged.
/// </summary>
internal unsafe struct CameraListObserver
{
    public IntPtr m_hVimba;

    public static CameraListObserver* Create(GARVIDEX.VmbAPINET.Vimba vimba)
    {
        CameraListObserver* poObserver = NativeMethods.New<CameraListObserver>();
        poObserver->m_hVimba = GCHandle.ToIntPtr(GCHandle.Alloc(vimba));
        return poObserver;
    }

    public static void Delete(CameraListObserver* poObserver)
    {
        GCHandle.FromIntPtr(poObserver->m_hVimba).Free();
        NativeMethods.Delete(poObserver);
    }

    public static void CameraListChanged(CameraListObserver* poObserver, GARVIDEX.VmbAPINET.VmbUpdateTriggerType reason)
    {
        ((GARVIDEX.VmbAPINET.Vimba)GCHandle.FromIntPtr(poObserver->m_hVimba).Target).raise_OnCameraListChanged(reason);
    }
}

// Declared by the wrapper; no job of the simulated system uses them.
internal struct InterfaceListObserver
{
}

internal struct BitDepthInfo
{
}

internal struct ImageHeader
{
}

internal struct CameraFactory
{
}

internal struct RowStride
{
}
