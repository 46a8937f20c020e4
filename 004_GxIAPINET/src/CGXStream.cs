/*
 * Wraps one native data stream and hands out its frames in one of two ways. Either the caller
 * requests them through GetImage and GetImageNoThrow, or a capture callback registered before
 * StartGrab receives them from a background thread that loops on GetFrame while m_bGrabbing is
 * true. Each frame is wrapped in a CImageData whose Destroy queues it back to the stream. The
 * callback cannot be set or cleared while grabbing, and GetImage refuses to run while one is
 * registered, so the thread and the caller never compete for frames. Close stops grabbing if
 * needed, closes and frees the native stream, and removes the stream from its device.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using GxIAPINET;

internal unsafe class CGXStream : IGXStream
{
    /// <summary>
    /// How long one wait of the capture thread lasts, so StopGrab ends it within that time.
    /// </summary>
    private const uint CAPTURE_WAIT_MS = 100;

    private CNativeDataStream* m_pStream;
    private CGXDevice m_objCGXDevice;
    private uint m_nStreamID;
    private IGXFeatureControl m_objCGXFeatureControl;
    private object m_objUserParam;
    private CaptureDelegate m_delCaptureFun;
    private Thread m_objCaptureThread;
    /// <summary>
    /// Read by the capture thread on every loop and written from the caller's thread by StopGrab.
    /// </summary>
    private volatile bool m_bGrabbing;

    public CGXStream(CNativeDataStream* pStream, CGXDevice objCGXDevice, uint nStreamID)
    {
        m_pStream = pStream;
        m_objCGXDevice = objCGXDevice;
        m_nStreamID = nStreamID;
        m_objCGXFeatureControl = new CGXFeatureControl(pStream->GetNodeMap());
    }

    /// <summary>
    /// With a capture callback registered, a thread hands it each frame as the frame arrives.
    /// </summary>
    public override void StartGrab()
    {
        // The flag is set only after the native start succeeds, and the thread starts only if a
        // callback is registered at this point.
        CGXFactory.CheckStatus(m_pStream->StartGrab());
        m_bGrabbing = true;
        if (null != m_delCaptureFun)
        {
            m_objCaptureThread = new Thread(new ThreadStart(__CaptureRun));
            m_objCaptureThread.Start();
        }
    }

    public override void StopGrab()
    {
        // The flag is cleared first so the loop ends after its current wait. The join finishes
        // before the native stop, so no GetFrame from the thread overlaps it.
        m_bGrabbing = false;
        if (null != m_objCaptureThread)
        {
            // The join also waits for a callback that is already running, so a slow callback
            // lengthens the stop beyond one wait.
            m_objCaptureThread.Join();
            m_objCaptureThread = null;
        }
        CGXFactory.CheckStatus(m_pStream->StopGrab());
    }

    public override void RegisterCaptureCallback(object objUserParam, CaptureDelegate delCaptureFun)
    {
        __CheckNotGrabbing();
        m_objUserParam = objUserParam;
        m_delCaptureFun = delCaptureFun;
    }

    public override void UnregisterCaptureCallback()
    {
        __CheckNotGrabbing();
        m_objUserParam = null;
        m_delCaptureFun = null;
    }

    public override IImageData GetImage(uint nTimeout)
    {
        if (null != m_delCaptureFun)
        {
            throw new CGalaxyException((int)GX_STATUS.INVALID_CALL, "GetImage is not available while a capture callback is registered");
        }
        CNativeFrame* pFrame;
        CGXFactory.CheckStatus(m_pStream->GetFrame(nTimeout, &pFrame));
        // The caller must call Destroy to give the frame back to the stream.
        return new CImageData(pFrame, m_pStream);
    }

    public override IImageData GetImageNoThrow(uint nTimeout)
    {
        CNativeFrame* pFrame;
        // With a callback registered, GetFrame is not called at all; any nonzero status, such as a
        // timeout, also yields null.
        if (null != m_delCaptureFun || 0 != m_pStream->GetFrame(nTimeout, &pFrame))
        {
            return null;
        }
        return new CImageData(pFrame, m_pStream);
    }

    public override IGXFeatureControl GetFeatureControl()
    {
        return m_objCGXFeatureControl;
    }

    public override void FlushQueue()
    {
        m_pStream->Flush();
    }

    /// <summary>
    /// Images still held must be destroyed before the stream closes.
    /// </summary>
    public override void Close()
    {
        // A closed stream has a null pointer, so a second Close returns here.
        if (null == m_pStream)
        {
            return;
        }
        if (m_bGrabbing)
        {
            StopGrab();
        }
        m_pStream->Close();
        Marshal.FreeHGlobal((IntPtr)m_pStream);
        m_pStream = null;
        m_objCGXDevice.RemoveStream(m_nStreamID);
    }

    public override void SetAcqusitionBufferNumber(ulong nBufferNum)
    {
        CGXFactory.CheckStatus(m_pStream->SetBufferNumber(nBufferNum));
    }

    private void __CheckNotGrabbing()
    {
        if (m_bGrabbing)
        {
            throw new CGalaxyException((int)GX_STATUS.INVALID_CALL, "The capture callback cannot change while grabbing");
        }
    }

    /// <summary>
    /// The frame goes back to the stream when the callback returns.
    /// </summary>
    private void __CaptureRun()
    {
        while (m_bGrabbing)
        {
            CNativeFrame* pFrame;
            // A nonzero status, such as no frame within the wait, just loops back to recheck the
            // flag.
            if (0 == m_pStream->GetFrame(CAPTURE_WAIT_MS, &pFrame))
            {
                CImageData objCImageData = new CImageData(pFrame, m_pStream);
                try
                {
                    m_delCaptureFun(m_objUserParam, objCImageData);
                }
                finally
                {
                    objCImageData.Destroy();
                }
            }
        }
    }
}

internal unsafe class CImageData : IImageData
{
    private CNativeFrame* m_pFrame;
    private CNativeDataStream* m_pStream;

    public CImageData(CNativeFrame* pFrame, CNativeDataStream* pStream)
    {
        m_pFrame = pFrame;
        m_pStream = pStream;
    }

    public override GX_FRAME_STATUS_LIST GetStatus() { return (GX_FRAME_STATUS_LIST)m_pFrame->nStatus; }
    public override int GetWidth() { return m_pFrame->nWidth; }
    public override int GetHeight() { return m_pFrame->nHeight; }
    public override ulong GetFrameID() { return m_pFrame->nFrameID; }
    public override IntPtr GetBuffer() { return (IntPtr)m_pFrame->pImgBuf; }

    /// <summary>
    /// Nulled after queueing, so a second Destroy does nothing.
    /// </summary>
    public override void Destroy()
    {
        if (null != m_pFrame)
        {
            m_pStream->QueueFrame(m_pFrame);
            m_pFrame = null;
        }
    }
}
