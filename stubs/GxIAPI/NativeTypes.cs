// Stand-in for the camera driver and the devices: the native device, stream, frame, offline event and
// GenApi node types the wrapper holds pointers to. Each is an unmanaged block whose first field is a
// handle to the simulated object (SimulatedDevice.cs) that does the work.
using System;
using System.Runtime.InteropServices;
using System.Threading;
using GenApi_3_0;

// The node blocks are filled by Module1.NewBlock, not through their fields.
#pragma warning disable 0649

namespace boost
{
    /// <summary>
    /// An opened device; GXOpenDevice fills it, Close ends the opening.
    /// </summary>
    internal unsafe struct shared_ptr_CDeviceEx
    {
        internal IntPtr m_hDevice;

        private SimulatedSession Session
        {
            get { return Module1.Target<SimulatedSession>(m_hDevice); }
        }

        public void* get() { return (void*)m_hDevice; }
        public INodeMap* GetRemoteNodeMap() { return Session.m_objDevice.m_objRemote.Native; }
        public INodeMap* GetLocalNodeMap() { return Session.m_objDevice.m_objLocal.Native; }
        /// <summary>
        /// Always one stream here, whereas a real device reports its own count.
        /// </summary>
        public uint GetStreamCount() { return 1; }
        public void OpenStream(uint nStreamID, CNativeDataStream* pStream) { pStream->m_hStream = Module1.NewHandle(new SimulatedStream(Session)); }
        /// <summary>
        /// There is no event queue here. The counter is raised once per delivered frame by the
        /// producer thread, and GetEventNumInQueue returns it.
        /// </summary>
        public void FlushEvent() { Session.m_objDevice.m_nEvents = 0; }
        public uint GetEventNumInQueue() { return Session.m_objDevice.m_nEvents; }
        public int ExportConfigFile(sbyte* pPath) { return Session.m_objDevice.Export(new string(pPath)); }
        public int ExportConfigFileW(char* pPath) { return Session.m_objDevice.Export(new string(pPath)); }
        public int ImportConfigFile(sbyte* pPath) { return Session.m_objDevice.Import(new string(pPath)); }
        public int ImportConfigFileW(char* pPath) { return Session.m_objDevice.Import(new string(pPath)); }

        public void Close()
        {
            if (Session.m_nBoot == Session.m_objDevice.m_nBoot)
                Session.m_objDevice.m_bOpen = false;
            GCHandle.FromIntPtr(m_hDevice).Free();
            m_hDevice = IntPtr.Zero;
        }
    }
}

internal unsafe struct CNativeDataStream
{
    internal IntPtr m_hStream;

    private SimulatedStream Stream
    {
        get { return Module1.Target<SimulatedStream>(m_hStream); }
    }

    public int StartGrab() { return Stream.StartGrab(); }
    public int StopGrab() { return Stream.StopGrab(); }
    public int GetFrame(uint nTimeout, CNativeFrame** ppFrame) { return Stream.GetFrame(nTimeout, ppFrame); }
    public void QueueFrame(CNativeFrame* pFrame) { Stream.QueueFrame(pFrame); }
    public void Flush() { Stream.Flush(); }
    public int SetBufferNumber(ulong nBufferNum) { return Stream.SetBufferNumber(nBufferNum); }
    public INodeMap* GetNodeMap() { return Stream.m_objNodeMap.Native; }

    public void Close()
    {
        Stream.StopGrab();
        GCHandle.FromIntPtr(m_hStream).Free();
        m_hStream = IntPtr.Zero;
    }
}

/// <summary>
/// A Mono8 frame buffer, nImgSize bytes at pImgBuf.
/// </summary>
internal unsafe struct CNativeFrame
{
    public int nStatus;
    public int nWidth;
    public int nHeight;
    public int nImgSize;
    public ulong nFrameID;
    public void* pImgBuf;
}

internal unsafe struct CNativeDeviceOfflineEvent
{
    private IntPtr m_hDevice;
    private std.NativeSyncObject m_objBreakEvent;

    public static CNativeDeviceOfflineEvent* Create()
    {
        CNativeDeviceOfflineEvent* pEvent = (CNativeDeviceOfflineEvent*)Marshal.AllocHGlobal(sizeof(CNativeDeviceOfflineEvent));
        std.NativeSyncObject.Initialize(&pEvent->m_objBreakEvent);
        return pEvent;
    }

    private EventWaitHandle BreakEvent
    {
        get
        {
            fixed (std.NativeSyncObject* pObject = &m_objBreakEvent)
                return Module1.Target<EventWaitHandle>(*(IntPtr*)pObject);
        }
    }

    public void SetDeviceOfflineCallback(void* hRemoteDevice)
    {
        m_hDevice = (IntPtr)hRemoteDevice;
    }

    /// <summary>
    /// Blocks until the device goes offline (0) or BreakDeviceOfflineEventProcess is called (-1).
    /// </summary>
    public int DeviceOfflineEventProcess()
    {
        SimulatedSession objSession = Module1.Target<SimulatedSession>(m_hDevice);
        // Finds the offline state by polling the session every 10 ms, so unlisting or a reboot is
        // seen up to about 10 ms late. The break event is reset before returning -1, so a later
        // call blocks again.
        while (!BreakEvent.WaitOne(10))
            if (objSession.IsOffline)
                return 0;
        BreakEvent.Reset();
        return -1;
    }

    public void BreakDeviceOfflineEventProcess()
    {
        BreakEvent.Set();
    }
}

namespace GenApi_3_0
{
    internal enum EInterfaceType
    {
        intfIInteger, intfIBoolean, intfICommand, intfIFloat, intfIString, intfIRegister, intfIEnumeration,
    }

    internal unsafe delegate void NodeCallbackFunction(INode* pNode);

    internal unsafe struct INodeMap
    {
        private IntPtr m_hNodeMap;

        private SimulatedNodeMap Map
        {
            get { return Module1.Target<SimulatedNodeMap>(m_hNodeMap); }
        }

        public uint GetNumNodes() { return (uint)Map.m_listNode.Count; }
        public sbyte* GetNodeName(uint nIndex) { return Module1.ToNative(Map.m_listNode[(int)nIndex].m_strName); }

        public INode* GetNode(sbyte* pName)
        {
            SimulatedNode objNode = Map.Find(new string(pName));
            return objNode == null ? null : objNode.Native;
        }
    }

    /// <summary>
    /// Every node kind shares this layout, so an INode* of the right kind is cast to it.
    /// </summary>
    internal unsafe struct INode
    {
        private IntPtr m_hNode;
        private SimulatedNode Node { get { return Module1.Target<SimulatedNode>(m_hNode); } }

        public EInterfaceType GetPrincipalInterfaceType() { return Node.m_emType; }
        /// <summary>
        /// Every node except a command counts as readable, and writability is fixed per node. A
        /// real GenApi node's access mode can change with the device state.
        /// </summary>
        public bool IsReadable() { return Node.m_emType != EInterfaceType.intfICommand; }
        public bool IsWritable() { return Node.m_bWritable; }
        public IntPtr RegisterCallback(NodeCallbackFunction funCallback) { return Node.Register(funCallback); }
        public void DeregisterCallback(IntPtr hCallback) { Node.Deregister(hCallback); }
    }

    internal unsafe struct IInteger
    {
        private IntPtr m_hNode;
        private SimulatedNode Node { get { return Module1.Target<SimulatedNode>(m_hNode); } }

        public long GetMin() { return (long)Node.m_dMin; }
        public long GetMax() { return (long)Node.m_dMax; }
        /// <summary>
        /// The integer increment is always 1 here, whereas a real node reports its own step.
        /// </summary>
        public long GetInc() { return 1; }
        public long GetValue() { return (long)Node.Read(); }
        public int SetValue(long nValue) { return Node.Write(nValue); }
    }

    internal unsafe struct IFloat
    {
        private IntPtr m_hNode;
        private SimulatedNode Node { get { return Module1.Target<SimulatedNode>(m_hNode); } }

        public double GetMin() { return Node.m_dMin; }
        public double GetMax() { return Node.m_dMax; }
        /// <summary>
        /// Float nodes never report an increment here.
        /// </summary>
        public bool HasInc() { return false; }
        public double GetInc() { return 0; }
        public sbyte* GetUnit() { return Module1.ToNative(Node.m_strUnit); }
        public double GetValue() { return (double)Node.Read(); }
        public int SetValue(double dValue) { return Node.Write(dValue); }
    }

    internal unsafe struct IEnumeration
    {
        private IntPtr m_hNode;
        private SimulatedNode Node { get { return Module1.Target<SimulatedNode>(m_hNode); } }

        public uint GetNumEntries() { return (uint)Node.m_arrEntries.Length; }
        public sbyte* GetEntryName(uint nIndex) { return Module1.ToNative(Node.m_arrEntries[nIndex]); }
        public sbyte* GetValue() { return Module1.ToNative((string)Node.Read()); }
        public int SetValue(sbyte* pValue) { return Node.Write(new string(pValue)); }
    }

    internal unsafe struct IBoolean
    {
        private IntPtr m_hNode;
        private SimulatedNode Node { get { return Module1.Target<SimulatedNode>(m_hNode); } }

        public bool GetValue() { return (bool)Node.Read(); }
        public int SetValue(bool bValue) { return Node.Write(bValue); }
    }

    internal unsafe struct IString
    {
        private IntPtr m_hNode;
        private SimulatedNode Node { get { return Module1.Target<SimulatedNode>(m_hNode); } }

        public sbyte* GetValue() { return Module1.ToNative((string)Node.Read()); }
        public int SetValue(sbyte* pValue) { return Node.Write(new string(pValue)); }
        public long GetMaxLength() { return (long)Node.m_dMax; }
    }

    internal unsafe struct ICommand
    {
        private IntPtr m_hNode;
        private SimulatedNode Node { get { return Module1.Target<SimulatedNode>(m_hNode); } }

        public int Execute() { return Node.Write(null); }
    }

    internal unsafe struct IRegister
    {
        private IntPtr m_hNode;
        private SimulatedNode Node { get { return Module1.Target<SimulatedNode>(m_hNode); } }

        public long GetLength() { return ((byte[])Node.Read()).Length; }

        public void Get(byte* pBuffer, long nLength)
        {
            byte[] arrValue = (byte[])Node.Read();
            Marshal.Copy(arrValue, 0, (IntPtr)pBuffer, (int)Math.Min(nLength, arrValue.Length));
        }

        public int Set(byte* pBuffer, long nLength)
        {
            byte[] arrValue = new byte[nLength];
            Marshal.Copy((IntPtr)pBuffer, arrValue, 0, (int)nLength);
            return Node.Write(arrValue);
        }
    }
}
