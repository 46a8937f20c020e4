// Stand-in for the camera driver and the devices: the simulated GigE and USB3 devices, their feature
// nodes and their image stream. Images are Mono8, each pixel computed from the frame number and its
// position: LUTValueAll[(x + y + frame) mod 256], x mirrored when ReverseX is set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using GenApi_3_0;

internal class SimulatedNode
{
    public readonly string m_strName;
    public readonly EInterfaceType m_emType;
    public readonly bool m_bWritable;
    /// <summary>
    /// long, double, string, bool or byte[]; m_dMin and m_dMax bound a number, m_dMax a string's length.
    /// </summary>
    public object m_objValue;
    public readonly double m_dMin, m_dMax;
    public string m_strUnit = "";
    public string[] m_arrEntries;
    public Func<object> m_funGet;
    public Action<object> m_actSet;
    public Action m_actExecute;
    private readonly List<NodeCallbackFunction> m_listCallback = new List<NodeCallbackFunction>();
    private IntPtr m_pNative;

    public SimulatedNode(string strName, EInterfaceType emType, bool bWritable, object objValue, double dMin = 0, double dMax = 0)
    {
        m_strName = strName;
        m_emType = emType;
        m_bWritable = bWritable;
        m_objValue = objValue;
        m_dMin = dMin;
        m_dMax = dMax;
    }

    public unsafe INode* Native
    {
        get
        {
            lock (m_listCallback)
            {
                if (m_pNative == IntPtr.Zero)
                    m_pNative = Module1.NewBlock(this);
                return (INode*)m_pNative;
            }
        }
    }

    public object Read()
    {
        return m_funGet != null ? m_funGet() : m_objValue;
    }

    /// <summary>
    /// Checks access and range, stores the value (a command runs), then calls the node's callbacks.
    /// </summary>
    public unsafe int Write(object objValue)
    {
        if (!m_bWritable)
            return Module1.Fail(GX_STATUS.INVALID_ACCESS, m_strName + " is not writable");
        bool bValid = true;
        if (m_arrEntries != null)
            bValid = Array.IndexOf(m_arrEntries, objValue) >= 0;
        else if (objValue is long || objValue is double)
            bValid = Convert.ToDouble(objValue) >= m_dMin && Convert.ToDouble(objValue) <= m_dMax;
        else if (objValue is string)
            bValid = ((string)objValue).Length <= m_dMax;
        else if (objValue is byte[])
            bValid = ((byte[])objValue).Length == ((byte[])Read()).Length;
        if (!bValid)
            return Module1.Fail(GX_STATUS.OUT_OF_RANGE, objValue + " is out of the range of " + m_strName);
        if (m_actExecute != null)
            m_actExecute();
        else if (m_actSet != null)
            m_actSet(objValue);
        else
            m_objValue = objValue;
        NodeCallbackFunction[] arrCallback;
        lock (m_listCallback)
            arrCallback = m_listCallback.ToArray();
        foreach (NodeCallbackFunction funCallback in arrCallback)
            funCallback(Native);
        return 0;
    }

    public IntPtr Register(NodeCallbackFunction funCallback)
    {
        lock (m_listCallback)
            m_listCallback.Add(funCallback);
        return Module1.NewHandle(funCallback);
    }

    public void Deregister(IntPtr hCallback)
    {
        lock (m_listCallback)
            m_listCallback.Remove(Module1.Target<NodeCallbackFunction>(hCallback));
        GCHandle.FromIntPtr(hCallback).Free();
    }
}

internal class SimulatedNodeMap
{
    public readonly List<SimulatedNode> m_listNode;
    private IntPtr m_pNative;

    public SimulatedNodeMap(params SimulatedNode[] arrNode)
    {
        m_listNode = new List<SimulatedNode>(arrNode);
        m_pNative = Module1.NewBlock(this);
    }

    public unsafe INodeMap* Native
    {
        get { return (INodeMap*)m_pNative; }
    }

    public SimulatedNode Find(string strName)
    {
        return m_listNode.Find(objNode => objNode.m_strName == strName);
    }

    public object this[string strName]
    {
        get { return Find(strName).Read(); }
    }
}

internal class SimulatedDevice
{
    public readonly string m_strSN, m_strMAC, m_strModel, m_strHomeIP;
    public readonly long m_nWidthMax, m_nHeightMax;
    public string m_strUserID;
    /// <summary>
    /// Current IP, subnet mask and gateway, and the ones the device boots with.
    /// </summary>
    public string[] m_arrAddress, m_arrPersistent;
    public int m_nBoot;
    public bool m_bOpen, m_bAcquiring;
    public int m_nTriggers;
    public uint m_nEvents;
    public SimulatedNodeMap m_objRemote, m_objLocal;

    public SimulatedDevice(string strEntry)
    {
        string[] arrField = strEntry.Split(',');
        if (arrField.Length != 6)
            throw new FormatException(Module1.DevicesVariable + ": \"" + strEntry + "\" is not SN,MAC,IP,UserID,Model,WIDTHxHEIGHT");
        m_strSN = arrField[0].Trim();
        m_strMAC = arrField[1].Trim();
        m_strHomeIP = arrField[2].Trim();
        m_strUserID = arrField[3].Trim();
        m_strModel = arrField[4].Trim();
        string[] arrSize = arrField[5].Trim().Split('x');
        m_nWidthMax = long.Parse(arrSize[0]);
        m_nHeightMax = long.Parse(arrSize[1]);
        m_arrPersistent = IsGigE ? new string[] { m_strHomeIP, "255.255.255.0", "0.0.0.0" } : new string[] { "", "", "" };
        Reset();
    }

    public bool IsGigE
    {
        get { return m_strMAC.Length > 0; }
    }

    public bool IsListed
    {
        get { return Module1.ListDevices().Contains(this); }
    }

    public bool InHomeSubnet
    {
        get { return m_arrAddress[0].Substring(0, m_arrAddress[0].LastIndexOf('.') + 1) == m_strHomeIP.Substring(0, m_strHomeIP.LastIndexOf('.') + 1); }
    }

    public void SetAddress(string strIP, string strSubnetMask, string strGateway)
    {
        m_arrAddress = new string[] { strIP, strSubnetMask, strGateway };
    }

    /// <summary>
    /// Power-up: stored address, features at their defaults, no connection, no acquisition.
    /// </summary>
    public void Reset()
    {
        SetAddress(m_arrPersistent[0], m_arrPersistent[1], m_arrPersistent[2]);
        // Raising the boot count makes every session opened before this reset report IsOffline.
        // Rebuilding both node maps puts every feature back at its start value.
        m_nBoot++;
        m_bOpen = m_bAcquiring = false;
        m_nTriggers = 0;
        byte[] arrLUT = new byte[256];
        for (int nIndex = 0; nIndex < arrLUT.Length; nIndex++)
            arrLUT[nIndex] = (byte)nIndex;
        m_objRemote = new SimulatedNodeMap(
            new SimulatedNode("DeviceVendorName", EInterfaceType.intfIString, false, "Simulated"),
            new SimulatedNode("DeviceModelName", EInterfaceType.intfIString, false, m_strModel),
            new SimulatedNode("DeviceSerialNumber", EInterfaceType.intfIString, false, m_strSN),
            new SimulatedNode("DeviceUserID", EInterfaceType.intfIString, true, null, 0, 16) { m_funGet = () => m_strUserID, m_actSet = objValue => m_strUserID = (string)objValue },
            new SimulatedNode("Width", EInterfaceType.intfIInteger, true, m_nWidthMax, 1, m_nWidthMax),
            new SimulatedNode("Height", EInterfaceType.intfIInteger, true, m_nHeightMax, 1, m_nHeightMax),
            new SimulatedNode("PayloadSize", EInterfaceType.intfIInteger, false, null) { m_funGet = () => (long)m_objRemote["Width"] * (long)m_objRemote["Height"] },
            new SimulatedNode("AcquisitionFrameRate", EInterfaceType.intfIFloat, true, 100.0, 1, 1000) { m_strUnit = "Hz" },
            new SimulatedNode("TriggerMode", EInterfaceType.intfIEnumeration, true, "Off") { m_arrEntries = new string[] { "Off", "On" } },
            new SimulatedNode("ReverseX", EInterfaceType.intfIBoolean, true, false),
            new SimulatedNode("AcquisitionStart", EInterfaceType.intfICommand, true, null) { m_actExecute = () => m_bAcquiring = true },
            new SimulatedNode("AcquisitionStop", EInterfaceType.intfICommand, true, null) { m_actExecute = () => m_bAcquiring = false },
            new SimulatedNode("TriggerSoftware", EInterfaceType.intfICommand, true, null) { m_actExecute = () => { if ((string)m_objRemote["TriggerMode"] == "On") Interlocked.Increment(ref m_nTriggers); } },
            new SimulatedNode("LUTValueAll", EInterfaceType.intfIRegister, true, arrLUT));
        m_objLocal = new SimulatedNodeMap(
            new SimulatedNode("DeviceID", EInterfaceType.intfIString, false, m_strSN),
            new SimulatedNode("DeviceTLType", EInterfaceType.intfIString, false, IsGigE ? "GEV" : "U3V"));
    }

    /// <summary>
    /// The device info fields in DEV_INFO_FIELD order. The host adapter sits at .254 of the subnet
    /// the device is listed in.
    /// </summary>
    public string[] Info()
    {
        string strNIC = IsGigE ? m_strHomeIP.Substring(0, m_strHomeIP.LastIndexOf('.') + 1) + "254" : "";
        return new string[] { "Simulated", m_strModel, m_strSN, m_strModel + "(" + m_strSN + ")", m_strSN, m_strUserID, IsGigE ? "GEV" : "U3V",
            m_strMAC, m_arrAddress[0], m_arrAddress[1], m_arrAddress[2],
            "", strNIC, IsGigE ? "255.255.255.0" : "", "", IsGigE ? "Simulated network adapter" : "" };
    }

    /// <summary>
    /// Writes "Name=Value" for every writable value feature; a register or a command is not saved.
    /// </summary>
    public int Export(string strPath)
    {
        StringBuilder objText = new StringBuilder();
        foreach (SimulatedNode objNode in m_objRemote.m_listNode)
            if (objNode.m_bWritable && objNode.m_emType != EInterfaceType.intfICommand && objNode.m_emType != EInterfaceType.intfIRegister)
                objText.AppendLine(objNode.m_strName + "=" + Convert.ToString(objNode.Read(), CultureInfo.InvariantCulture));
        try
        {
            File.WriteAllText(strPath, objText.ToString());
        }
        catch (Exception objException)
        {
            return Module1.Fail(GX_STATUS.ERROR, objException.Message);
        }
        return 0;
    }

    public int Import(string strPath)
    {
        string[] arrLine;
        try
        {
            arrLine = File.ReadAllLines(strPath);
        }
        catch (Exception objException)
        {
            return Module1.Fail(GX_STATUS.ERROR, objException.Message);
        }
        foreach (string strLine in arrLine)
        {
            int nEqual = strLine.IndexOf('=');
            SimulatedNode objNode = nEqual > 0 ? m_objRemote.Find(strLine.Substring(0, nEqual)) : null;
            if (objNode == null)
                return Module1.Fail(GX_STATUS.ERROR, "Not a feature of this device: " + strLine);
            // Each value is converted to the type the node currently reads, so the line's text
            // must parse as that type. The first failing line stops the import, and earlier lines
            // stay applied.
            int nStatus = objNode.Write(Convert.ChangeType(strLine.Substring(nEqual + 1), objNode.Read().GetType(), CultureInfo.InvariantCulture));
            if (nStatus != 0)
                return nStatus;
        }
        return 0;
    }
}

/// <summary>
/// One opening of a device; it is offline once the device is unlisted or has rebooted.
/// </summary>
internal class SimulatedSession
{
    public readonly SimulatedDevice m_objDevice;
    public readonly int m_nBoot;

    public SimulatedSession(SimulatedDevice objDevice)
    {
        m_objDevice = objDevice;
        m_nBoot = objDevice.m_nBoot;
    }

    public bool IsOffline
    {
        get { return m_objDevice.m_nBoot != m_nBoot || !m_objDevice.IsListed; }
    }
}

/// <summary>
/// While grabbing, a thread fills a free buffer at AcquisitionFrameRate if the device acquires (and,
/// with TriggerMode On, a software trigger is pending) and queues it for GetFrame; QueueFrame gives a
/// buffer back. With no free buffer the frame is dropped.
/// </summary>
internal unsafe class SimulatedStream
{
    private readonly SimulatedSession m_objSession;
    private readonly Queue<IntPtr> m_queueFree = new Queue<IntPtr>(), m_queueFilled = new Queue<IntPtr>();
    private ulong m_nBufferNum = 4;
    private volatile bool m_bGrabbing;
    private Thread m_objThread;
    private long m_nFrameID, m_nDelivered;
    public readonly SimulatedNodeMap m_objNodeMap;

    public SimulatedStream(SimulatedSession objSession)
    {
        m_objSession = objSession;
        m_objNodeMap = new SimulatedNodeMap(new SimulatedNode("StreamDeliveredFrameCount", EInterfaceType.intfIInteger, false, null) { m_funGet = () => Interlocked.Read(ref m_nDelivered) });
    }

    public int StartGrab()
    {
        lock (this)
        {
            if (m_bGrabbing)
                return Module1.Fail(GX_STATUS.INVALID_CALL, "The stream is already grabbing");
            for (ulong nIndex = 0; nIndex < m_nBufferNum; nIndex++)
            {
                IntPtr pFrame = Marshal.AllocHGlobal(sizeof(CNativeFrame));
                *(CNativeFrame*)pFrame = new CNativeFrame();
                m_queueFree.Enqueue(pFrame);
            }
            m_bGrabbing = true;
        }
        m_objThread = new Thread(__Produce) { IsBackground = true };
        m_objThread.Start();
        return 0;
    }

    public int StopGrab()
    {
        // Join comes first so the producer thread, which may be asleep, has left its loop before
        // any buffer is freed.
        if (!m_bGrabbing)
            return 0;
        m_bGrabbing = false;
        m_objThread.Join();
        lock (this)
        {
            while (m_queueFilled.Count > 0)
                m_queueFree.Enqueue(m_queueFilled.Dequeue());
            while (m_queueFree.Count > 0)
                FreeFrame((CNativeFrame*)m_queueFree.Dequeue());
        }
        return 0;
    }

    public int GetFrame(uint nTimeout, CNativeFrame** ppFrame)
    {
        lock (this)
        {
            DateTime dtEnd = DateTime.UtcNow.AddMilliseconds(nTimeout);
            while (m_queueFilled.Count == 0)
            {
                TimeSpan tsLeft = dtEnd - DateTime.UtcNow;
                // Waits in slices until the deadline and rechecks after each pulse. Monitor.Wait
                // releases the lock so the producer can enqueue meanwhile. A timeout of 0 fails at
                // once when nothing is queued.
                if (tsLeft <= TimeSpan.Zero || !Monitor.Wait(this, (int)Math.Min(Math.Ceiling(tsLeft.TotalMilliseconds), int.MaxValue)))
                    return Module1.Fail(GX_STATUS.TIMEOUT, "No image within " + nTimeout + " ms");
            }
            *ppFrame = (CNativeFrame*)m_queueFilled.Dequeue();
            return 0;
        }
    }

    public void QueueFrame(CNativeFrame* pFrame)
    {
        lock (this)
        {
            if (m_bGrabbing)
                m_queueFree.Enqueue((IntPtr)pFrame);
            else
                FreeFrame(pFrame);
        }
    }

    public void Flush()
    {
        lock (this)
        {
            while (m_queueFilled.Count > 0)
                m_queueFree.Enqueue(m_queueFilled.Dequeue());
        }
    }

    public int SetBufferNumber(ulong nBufferNum)
    {
        if (m_bGrabbing)
            return Module1.Fail(GX_STATUS.INVALID_CALL, "The buffer number cannot change while grabbing");
        m_nBufferNum = nBufferNum;
        return 0;
    }

    private static void FreeFrame(CNativeFrame* pFrame)
    {
        Marshal.FreeHGlobal((IntPtr)pFrame->pImgBuf);
        Marshal.FreeHGlobal((IntPtr)pFrame);
    }

    private void __Produce()
    {
        while (m_bGrabbing)
        {
            SimulatedDevice objDevice = m_objSession.m_objDevice;
            SimulatedNodeMap objRemote = objDevice.m_objRemote;
            // The interval is 1000 / AcquisitionFrameRate truncated to whole milliseconds, plus
            // the time to fill the image. For example, 3 Hz sleeps 333 ms and 1000 Hz sleeps 1 ms.
            Thread.Sleep((int)(1000 / (double)objRemote["AcquisitionFrameRate"]));
            if (!objDevice.m_bAcquiring || m_objSession.IsOffline)
                continue;
            int nTriggers = objDevice.m_nTriggers;
            // With TriggerMode On, a frame needs one pending trigger. CompareExchange takes it
            // only if no other thread changed the count meanwhile; otherwise this round is
            // skipped. Each round takes at most one trigger, so two TriggerSoftware calls give
            // frames on two rounds.
            if ((string)objRemote["TriggerMode"] == "On" && (nTriggers == 0 || Interlocked.CompareExchange(ref objDevice.m_nTriggers, nTriggers - 1, nTriggers) != nTriggers))
                continue;
            lock (this)
            {
                // A dropped frame advances neither the frame ID nor the delivered count. A
                // software trigger taken above is still used up.
                if (m_queueFree.Count == 0)
                    continue;
                CNativeFrame* pFrame = (CNativeFrame*)m_queueFree.Dequeue();
                int nWidth = (int)(long)objRemote["Width"], nHeight = (int)(long)objRemote["Height"];
                bool bReverseX = (bool)objRemote["ReverseX"];
                byte[] arrLUT = (byte[])objRemote["LUTValueAll"];
                // The pixel block is reallocated only when Width * Height changed. A buffer fresh
                // from StartGrab has nImgSize 0 and a null pImgBuf, so its first frame allocates.
                if (pFrame->nImgSize != nWidth * nHeight)
                {
                    Marshal.FreeHGlobal((IntPtr)pFrame->pImgBuf);
                    pFrame->pImgBuf = (void*)Marshal.AllocHGlobal(nWidth * nHeight);
                    pFrame->nImgSize = nWidth * nHeight;
                }
                byte* pPixel = (byte*)pFrame->pImgBuf;
                for (int y = 0; y < nHeight; y++)
                    for (int x = 0; x < nWidth; x++)
                        pPixel[y * nWidth + x] = arrLUT[(byte)((bReverseX ? nWidth - 1 - x : x) + y + m_nFrameID)];
                pFrame->nStatus = 0;
                pFrame->nWidth = nWidth;
                pFrame->nHeight = nHeight;
                pFrame->nFrameID = (ulong)m_nFrameID++;
                Interlocked.Increment(ref m_nDelivered);
                objDevice.m_nEvents++;
                m_queueFilled.Enqueue((IntPtr)pFrame);
                Monitor.PulseAll(this);
            }
        }
    }
}
