/*
 * Managed device built around a native shared pointer to the device. The constructor wraps the
 * local and remote node maps in two feature controls and creates the offline-event bridge. Most
 * methods forward to the native device and pass its status through CGXFactory.CheckStatus. Open
 * streams are cached per ID in a hashtable guarded by m_objDataStreamLock. Close releases the
 * offline event, the cached streams and the native device in that order, then removes the device
 * from CGXFactory.GetInstance().
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using GxIAPINET;
using msclr.interop;

internal partial class CGXDevice
{
    private IGXDeviceInfo m_objIGXDeviceInfo;

    /// <summary>
    /// pobjDevicePointer must point at a live device: it is dereferenced at once, and this object
    /// later closes it and frees its memory.
    /// </summary>
    public unsafe CGXDevice(boost.shared_ptr_CDeviceEx* pobjDevicePointer, IGXDeviceInfo objIGXDeviceInfo)
    {
        m_pobjDevicePointer = pobjDevicePointer;
        m_objIGXDeviceInfo = objIGXDeviceInfo;
        m_HashtableDataStreamList = new Hashtable();
        m_objDataStreamLock = new object();
        // Both are built once here; GetFeatureControl returns the local one and
        // GetRemoteFeatureControl the remote one.
        m_objCGXFeatureControl = new CGXFeatureControl(pobjDevicePointer->GetLocalNodeMap());
        m_objRemoteCGXFeatureControl = new CGXFeatureControl(pobjDevicePointer->GetRemoteNodeMap());
        m_objCLRDeviceOfflineEvent = new CCLRDeviceOfflineEvent(pobjDevicePointer->get());
    }

    public override IGXDeviceInfo GetDeviceInfo()
    {
        return m_objIGXDeviceInfo;
    }

    public override unsafe uint GetStreamCount()
    {
        return m_pobjDevicePointer->GetStreamCount();
    }

    /// <summary>
    /// Opening a stream that is open already gives the same stream object.
    /// </summary>
    public override unsafe IGXStream OpenStream(uint nStreamID)
    {
        // Valid IDs run from 0 to GetStreamCount()-1. With two streams, ID 2 throws
        // INVALID_PARAMETER before any lock is taken or memory allocated.
        if (nStreamID >= GetStreamCount())
        {
            throw new CGalaxyException((int)GX_STATUS.INVALID_PARAMETER, "The device has no stream " + nStreamID);
        }
        // Lookup and insert happen under one lock, so concurrent opens of one ID share one stream
        // and one allocation.
        lock (m_objDataStreamLock)
        {
            // The Hashtable indexer yields null for a missing key. Keys are boxed uint, the same
            // type RemoveStream passes, so lookups and removals match.
            CGXStream objCGXStream = m_HashtableDataStreamList[nStreamID] as CGXStream;
            if (null == objCGXStream)
            {
                // Uninitialised native memory sized for one CNativeDataStream, filled by the
                // device's OpenStream and handed to the new CGXStream.
                CNativeDataStream* pStream = (CNativeDataStream*)Marshal.AllocHGlobal(sizeof(CNativeDataStream));
                m_pobjDevicePointer->OpenStream(nStreamID, pStream);
                objCGXStream = new CGXStream(pStream, this, nStreamID);
                m_HashtableDataStreamList[nStreamID] = objCGXStream;
            }
            return objCGXStream;
        }
    }

    internal void RemoveStream(uint nStreamID)
    {
        lock (m_objDataStreamLock)
        {
            // Removing an ID that isn't cached does nothing.
            m_HashtableDataStreamList.Remove(nStreamID);
        }
    }

    public override IGXFeatureControl GetFeatureControl()
    {
        return m_objCGXFeatureControl;
    }

    public override IGXFeatureControl GetRemoteFeatureControl()
    {
        return m_objRemoteCGXFeatureControl;
    }

    public override unsafe void FlushEvent()
    {
        m_pobjDevicePointer->FlushEvent();
    }

    public override unsafe uint GetEventNumInQueue()
    {
        return m_pobjDevicePointer->GetEventNumInQueue();
    }

    public override GX_DEVICE_OFFLINE_CALLBACK_HANDLE RegisterDeviceOfflineCallback(object objUserParam, DeviceOfflineDelegate delDeviceNotify)
    {
        return m_objCLRDeviceOfflineEvent.RegisterDeviceOfflineCallback(objUserParam, delDeviceNotify);
    }

    public override void UnregisterDeviceOfflineCallback(GX_DEVICE_OFFLINE_CALLBACK_HANDLE hCallback)
    {
        m_objCLRDeviceOfflineEvent.UnregisterDeviceOfflineCallback(hCallback);
    }

    public override unsafe void ExportConfigFile(string strFilePath)
    {
        using (marshal_context objContext = new marshal_context())
        {
            // The narrow path copy lives until the context is disposed; the W variants below pass
            // a UTF-16 path through marshal_as_wide instead.
            CGXFactory.CheckStatus(m_pobjDevicePointer->ExportConfigFile(objContext.marshal_as(strFilePath)));
        }
    }

    public override unsafe void ImportConfigFile(string strFilePath)
    {
        using (marshal_context objContext = new marshal_context())
        {
            CGXFactory.CheckStatus(m_pobjDevicePointer->ImportConfigFile(objContext.marshal_as(strFilePath)));
        }
    }

    public override unsafe void ExportConfigFileW(string strFilePath)
    {
        using (marshal_context objContext = new marshal_context())
        {
            CGXFactory.CheckStatus(m_pobjDevicePointer->ExportConfigFileW(objContext.marshal_as_wide(strFilePath)));
        }
    }

    public override unsafe void ImportConfigFileW(string strFilePath)
    {
        using (marshal_context objContext = new marshal_context())
        {
            CGXFactory.CheckStatus(m_pobjDevicePointer->ImportConfigFileW(objContext.marshal_as_wide(strFilePath)));
        }
    }

    public override void Close()
    {
        ReleaseDeviceResources();
        CGXFactory.GetInstance().RemoveDevice(this);
    }

    public override IImageProcessConfig CreateImageProcessConfig()
    {
        return new CImageProcessConfig();
    }

    /// <summary>
    /// Stops the offline thread, closes the open streams, then the device; a second call does nothing.
    /// </summary>
    private unsafe void ReleaseDeviceResources()
    {
        if (null == m_pobjDevicePointer)
        {
            return;
        }
        // The offline event is torn down before the streams and the device it watches.
        m_objCLRDeviceOfflineEvent.Stop();
        ((IDisposable)m_objCLRDeviceOfflineEvent).Dispose();
        ArrayList listStream;
        // Streams close from a copy taken under the lock, so the loop survives the table changing
        // during the closes and the lock isn't held across them.
        lock (m_objDataStreamLock)
        {
            listStream = new ArrayList(m_HashtableDataStreamList.Values);
        }
        foreach (CGXStream objCGXStream in listStream)
        {
            objCGXStream.Close();
        }
        // The device closes only after its streams; nulling the pointer after the free is what the
        // check at the method's start tests.
        m_pobjDevicePointer->Close();
        Marshal.FreeHGlobal((IntPtr)m_pobjDevicePointer);
        m_pobjDevicePointer = null;
    }
}
