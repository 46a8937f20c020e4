/*
 * Keeps one shared factory per process, created lazily under a static lock. It tracks opened
 * devices and the device-info objects found by enumeration. Devices are added and removed under
 * one instance lock. Enumeration first disposes every info and device-point pair kept from the
 * previous run, then appends the newly found infos to the caller's list. The GigE update mode and
 * the init flag are plain fields set without a lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using GxIAPINET;
using GxIAPINET.Emums;

internal unsafe partial class CGXFactory : IGXFactory, IDisposable
{
    #region 方法

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <returns></returns>
    public static CGXFactory GetInstance()
    {
        // The outer check lets later calls return without taking the lock, so only the first calls
        // contend for it.
        if (null == ms_objCGXFactory)
        {
            lock (ms_objlocker)
            {
                // This is checked again inside the lock because two threads may both have seen
                // null above; without it, each would build its own factory and one would be lost.
                if (null == ms_objCGXFactory)
                {
                    ms_objCGXFactory = new CGXFactory();
                }
            }
        }
        return (ms_objCGXFactory);
    }

    /// <summary>
    /// 构造函数
    /// </summary>
    public CGXFactory()
    {
        // Every collection starts empty and the mode starts at LIST_BASE, so IsInit reports false
        // until something sets the flag.
        this.m_objLockManager = new Object();
        this.m_HashtableDeviceInfoList = new Hashtable();
        this.m_HashtableDeviceInfoListInWholeNet = new Hashtable();
        this.m_listGXDevice = new List<IGXDevice>();
        this.m_emUpdateMode = GIGE_UPDATE_MODE.LIST_BASE;
        this.m_bIsInit = false;
    }
    /// <summary>
    /// 释放托管资源
    /// </summary>
    private void __ReleaseManagedResources()
    {
    }
    /// <summary>
    /// 释放非托管资源
    /// </summary>
    private void __ReleaseUnmanagedResources()
    {
    }
    /// <summary>
    /// 是否通过Init初始化工厂库的标志
    /// </summary>
    /// <returns>工厂是否初始化</returns>
    public Boolean IsInit()
    {
        return this.m_bIsInit;
    }
    /// <summary>
    /// 从设备列表中移除一个设备
    /// </summary>
    /// <param name="objIGXDevice">设备对象</param>
    public void RemoveDevice(IGXDevice objIGXDevice)
    {
        // This uses the same lock as __AddDevice, since List<T> is not safe for a concurrent add
        // and remove.
        lock (m_objLockManager)
        {
            foreach (IGXDevice objIGXDevice2 in m_listGXDevice)
            {
                if (objIGXDevice2.Equals(objIGXDevice))
                {
                    // Remove deletes the first element the list's equality check matches. The
                    // break is required because continuing the foreach after changing the list
                    // would throw InvalidOperationException. A device that is not in the list is
                    // ignored.
                    m_listGXDevice.Remove(objIGXDevice);
                    break;
                }
            }
        }

    }
    /// <summary>
    /// 往设备列表中添加一个设备
    /// </summary>
    /// <param name="objIGXDevice">设备对象</param>
    private void __AddDevice(IGXDevice objIGXDevice)
    {
        lock (this.m_objLockManager)
        {

            // There is no duplicate check, so adding the same device twice stores it twice and
            // RemoveDevice then takes out only one copy.
            this.m_listGXDevice.Add(objIGXDevice);
        }
    }
    /// <summary>
    /// 设置网络更新模式
    /// </summary>
    /// <param name="emUpdateMode">模式类型</param>
    private void __SetGIGEUpdateMode(GIGE_UPDATE_MODE emUpdateMode)
    {
        this.m_emUpdateMode = emUpdateMode;
    }
    /// <summary>
    /// 根据设备列表是否有相同的MAC地址
    /// </summary>
    /// <param name="listobjGXDeviceInfo">列表对象引用</param>
    /// <param name="objIGXDeviceInfo">设备对象引用</param>
    /// <returns>是否相同MAC地址的设备</returns>
    private Boolean __IsGevDeviceMAC(List<IGXDeviceInfo> listobjGXDeviceInfo, IGXDeviceInfo objIGXDeviceInfo)
    {
        // This is a linear scan, and an empty list returns false.
        for (Int32 nIndex = 0; nIndex < listobjGXDeviceInfo.Count; nIndex++)
        {
            String strMACSrc = listobjGXDeviceInfo[nIndex].GetMAC();
            String strMACTarget = objIGXDeviceInfo.GetMAC();
            // String equality is ordinal and case-sensitive, so two MACs that differ only in
            // letter case or separator count as different devices.
            if (strMACSrc == strMACTarget)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 更新设备列表
    /// </summary>
    /// <param name="nTimeOut">枚举设备超时时间</param>
    /// <param name="listDeviceInfo">枚举出的所有设备列表</param>
    private void __UpdateDeviceList(UInt32 nTimeOut, List<IGXDeviceInfo> listDeviceInfo)
    {
        List<IGXDeviceInfo> listDeviceHaveGCNULL = new List<IGXDeviceInfo>();
        //清空IP列表，保存当前列表
        __GCHashtableClear(m_HashtableDeviceInfoList);
        // This uses the library handle from Module1 and the caller's timeout. Found entries are
        // appended, so a caller list already holding 2 items plus a run that finds 3 ends with 5.
        listDeviceHaveGCNULL.AddRange(__CreateKnownDeviceList(Module1.GetLibraryHandle(), nTimeOut));
        foreach (IGXDeviceInfo objIGXDeviceInfo in listDeviceHaveGCNULL)
        {
            listDeviceInfo.Add(objIGXDeviceInfo);
        }
    }

    #region GC管理
    /// <summary>
    /// 清除哈希表中保存的所有对象
    /// </summary>
    private void __GCHashtableClear(Hashtable m_HashtableDeviceInfoList)
    {
        // Each key is a device info and each value is its CGXDevicePoint, and both are disposed.
        IDictionaryEnumerator objHashEnum = m_HashtableDeviceInfoList.GetEnumerator();
        while (objHashEnum.MoveNext())
        {
            DictionaryEntry objDicEntry = (DictionaryEntry)(objHashEnum.Current);
            IGXDeviceInfo objIGXDeviceInfo = (IGXDeviceInfo)objDicEntry.Key;
            CGXDevicePoint objCGXDevicePoint = (CGXDevicePoint)objDicEntry.Value;
            objCGXDevicePoint.Dispose();
            CGXDeviceInfo objCGXDeviceInfo = objIGXDeviceInfo as CGXDeviceInfo;
            objCGXDeviceInfo.Dispose();
        }
        // The table is cleared only after the loop, because a Hashtable enumerator throws if the
        // table changes mid-walk. GC.Collect then forces collection of the wrappers that are no
        // longer referenced.
        this.m_HashtableDeviceInfoList.Clear();
        System.GC.Collect();
    }
    /// <summary>
    /// 清除哈希表中保存的所有对象
    /// </summary>
    private void __GCClearHashtableInWholeNet()
    {
        IDictionaryEnumerator objHashEnum = m_HashtableDeviceInfoListInWholeNet.GetEnumerator();
        while (objHashEnum.MoveNext())
        {
            DictionaryEntry objDicEntry = (DictionaryEntry)(objHashEnum.Current);
            IGXDeviceInfo objIGXDeviceInfo = (IGXDeviceInfo)objDicEntry.Key;
            CGXDevicePoint objCGXDevicePoint = (CGXDevicePoint)objDicEntry.Value;
            objCGXDevicePoint.Dispose();
            CGXDeviceInfo objCGXDeviceInfo = objIGXDeviceInfo as CGXDeviceInfo;
            objCGXDeviceInfo.Dispose();
        }
        // This is the same teardown as __GCHashtableClear, but for the table of devices reachable
        // across the whole network.
        m_HashtableDeviceInfoListInWholeNet.Clear();
        System.GC.Collect();
    }

    #endregion
    #region IDisposable 成员


    /// <summary>
    /// 释放资源
    /// </summary>
    /// <param name="disposing">释放状态</param>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose(bool disposing)
    {
        // disposing is true when called from Dispose() and runs the managed release; with false,
        // only the unmanaged helper runs.
        if (disposing)
        {
            __ReleaseManagedResources();
        }
        else
        {
            __ReleaseUnmanagedResources();
        }
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);
        // Tells the garbage collector not to run a finalizer for this object once it has been
        // disposed.
        GC.SuppressFinalize(this);
    }

    #endregion

    #endregion

    #region 成员变量定义
    /// <summary>
    /// 操作设备锁定对象
    /// </summary>
    private Object m_objLockManager = null;
    /// <summary>
    /// 设备网络更新模式
    /// </summary>
    private GIGE_UPDATE_MODE m_emUpdateMode = GIGE_UPDATE_MODE.LIST_BASE;
    /// <summary>
    /// 是否初始化工厂库的标志
    /// </summary>
    private Boolean m_bIsInit = false;
    /// <summary>
    /// 枚举到的设备列表
    /// </summary>
    private List<IGXDevice> m_listGXDevice = new List<IGXDevice>();
    /// <summary>
    /// 设备列表Hashtable(实际连接的设备)
    /// </summary>
    private Hashtable m_HashtableDeviceInfoList = new Hashtable();
    /// <summary>
    /// 设备列表Hashtable(连通性)
    /// </summary>
    private Hashtable m_HashtableDeviceInfoListInWholeNet = new Hashtable();
    /// <summary>
    /// Set once by GetInstance; ms_objlocker is static readonly, so every thread locks the same
    /// object.
    /// </summary>
    private static CGXFactory ms_objCGXFactory = null;
    private static readonly object ms_objlocker = new Object();
    #endregion
}
