/*
 * Waits in the background for a device to go offline and passes that event to every registered
 * callback. Registering a callback creates a CCLRDeviceOfflineHandle and adds it to a list guarded
 * by m_objCallbackLock. The first registration starts a worker thread, which arms the native event
 * object with the device handle and waits in DeviceOfflineEventProcess. On a zero result the
 * worker invokes each handle's delegate with its user object, and Stop breaks the native wait and
 * joins the thread. CGXDevice keeps one such event object beside its streams and feature controls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Registration token that pairs the caller's user object with its delegate; the same object is
/// handed back to the delegate when the callback fires.
/// </summary>
internal class CCLRDeviceOfflineHandle : GxIAPINET.GX_DEVICE_OFFLINE_CALLBACK_HANDLE, IDisposable
{
	private object m_obj;
	private GxIAPINET.DeviceOfflineDelegate m_delDeviceNotify;

	public CCLRDeviceOfflineHandle(object obj, GxIAPINET.DeviceOfflineDelegate delDeviceNotify)
	{
		m_obj = obj;
		m_delDeviceNotify = delDeviceNotify;
	}

	public object GetObject()
	{
		return m_obj;
	}

	public void OnDeviceOfflineCallback()
	{
		m_delDeviceNotify.Invoke(m_obj);
	}

	protected virtual void Dispose(bool disposing)
	{
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}

internal class CCLRDeviceOfflineEvent : IDisposable
{
	private Thread m_objDeviceOfflineEventThread;
	/// <summary>
	/// Set before the thread is created and cleared only by Stop, so once the worker ends on its
	/// own this stays true and Start will not launch a second thread until Stop has run.
	/// </summary>
	private bool m_bDeviceOfflineThreadStarted;
	private unsafe CNativeDeviceOfflineEvent* m_pobjCNativeDeviceOfflineEvent;
	/// <summary>
	/// Guards m_listDeviceOfflineHandle between caller threads and the worker, which walks the list
	/// while holding this lock.
	/// </summary>
	private object m_objCallbackLock;
	private List<GxIAPINET.GX_DEVICE_OFFLINE_CALLBACK_HANDLE> m_listDeviceOfflineHandle;
	private unsafe void* m_hRemoteDevice;

	public unsafe CCLRDeviceOfflineEvent(void* hRemoteDevice)
	{
		m_objCallbackLock = new object();
		m_listDeviceOfflineHandle = new List<GxIAPINET.GX_DEVICE_OFFLINE_CALLBACK_HANDLE>();
		m_hRemoteDevice = hRemoteDevice;
		m_pobjCNativeDeviceOfflineEvent = CNativeDeviceOfflineEvent.Create();
	}

	/// <summary>
	/// The first registration starts the thread that waits for the device to go offline.
	/// </summary>
	public GxIAPINET.GX_DEVICE_OFFLINE_CALLBACK_HANDLE RegisterDeviceOfflineCallback(object objUserParam, GxIAPINET.DeviceOfflineDelegate delDeviceNotify)
	{
		CCLRDeviceOfflineHandle objHandle = new CCLRDeviceOfflineHandle(objUserParam, delDeviceNotify);
		lock (m_objCallbackLock)
		{
			m_listDeviceOfflineHandle.Add(objHandle);
		}
		Start();
		return objHandle;
	}

	public void UnregisterDeviceOfflineCallback(GxIAPINET.GX_DEVICE_OFFLINE_CALLBACK_HANDLE hCallback)
	{
		lock (m_objCallbackLock)
		{
			// Remove uses reference equality, so only the exact token returned by
			// RegisterDeviceOfflineCallback matches; an unknown or already removed token raises
			// INVALID_PARAMETER, and a matched token is disposed after the lock is released.
			if (!m_listDeviceOfflineHandle.Remove(hCallback))
			{
				throw new GxIAPINET.CGalaxyException((int)GX_STATUS.INVALID_PARAMETER, "The offline callback is not registered");
			}
		}
		((IDisposable)hCallback).Dispose();
	}

	/// <summary>
	/// With disposing true, every registered handle is disposed and the list emptied under the
	/// lock, so a worker that later reaches its callback loop finds nobody to notify.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (disposing)
		{
			lock (m_objCallbackLock)
			{
				List<GxIAPINET.GX_DEVICE_OFFLINE_CALLBACK_HANDLE>.Enumerator _enumerator_ = m_listDeviceOfflineHandle.GetEnumerator();
				while (_enumerator_.MoveNext())
				{
					((IDisposable)(_enumerator_.Current as CCLRDeviceOfflineHandle)).Dispose();
				}
				m_listDeviceOfflineHandle.Clear();
				GC.Collect();
			}
		}
		else
		{
			GC.Collect();
		}
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	private unsafe void __Run()
	{
		CNativeDeviceOfflineEvent* pCNativeDeviceOfflineEvent = m_pobjCNativeDeviceOfflineEvent;
		// The native object is armed with the remote device handle before the wait starts; any
		// nonzero result from DeviceOfflineEventProcess ends the thread without invoking any
		// callback.
		pCNativeDeviceOfflineEvent->SetDeviceOfflineCallback(m_hRemoteDevice);
		if (
				0
				==
				pCNativeDeviceOfflineEvent->DeviceOfflineEventProcess()
			)
		{
			lock (m_objCallbackLock)
			{
				List<GxIAPINET.GX_DEVICE_OFFLINE_CALLBACK_HANDLE>.Enumerator _enumerator_ = m_listDeviceOfflineHandle.GetEnumerator();
				while (_enumerator_.MoveNext()
								)
				{
					(_enumerator_.Current as CCLRDeviceOfflineHandle).OnDeviceOfflineCallback();
				}
			}
		}
	}

	public void Start()
	{
		if (
			!m_bDeviceOfflineThreadStarted
			)
		{
			m_bDeviceOfflineThreadStarted = true;
			Thread objDeviceOfflineEventThread = new Thread(new ThreadStart(__Run));
			m_objDeviceOfflineEventThread = objDeviceOfflineEventThread;
			objDeviceOfflineEventThread.Start();
		}
	}

	public unsafe void Stop()
	{
		if (
			m_bDeviceOfflineThreadStarted
			)
		{
			m_bDeviceOfflineThreadStarted = false;
			// Break is called before Join so that the worker's native wait can return; Join then
			// blocks the caller until __Run has finished, including any callbacks already running.
			m_pobjCNativeDeviceOfflineEvent->BreakDeviceOfflineEventProcess();
			m_objDeviceOfflineEventThread.Join();
			m_objDeviceOfflineEventThread = null;
		}
	}

	public int GetDeviceOfflineThreadID()
	{
		int iId = -1;
		// The field is read once into a local, so a concurrent Stop that nulls it between the
		// check and the read cannot cause a null dereference; -1 means no worker thread exists.
		Thread objThread = m_objDeviceOfflineEventThread;
		if (null != objThread)
		{
			iId = objThread.ManagedThreadId;
		}
		return iId;
	}
}

internal partial class CGXDevice : GxIAPINET.IGXDevice, IDisposable
{
	private unsafe boost.shared_ptr_CDeviceEx* m_pobjDevicePointer;
	private CCLRDeviceOfflineEvent m_objCLRDeviceOfflineEvent;
	private Hashtable m_HashtableDataStreamList;
	private object m_objDataStreamLock;
	private GxIAPINET.IGXFeatureControl m_objCGXFeatureControl;
	private GxIAPINET.IGXFeatureControl m_objRemoteCGXFeatureControl;

	/// <summary>
	/// The disposing flag is ignored; ReleaseDeviceResources runs on both paths.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		ReleaseDeviceResources();
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}
