using System;

/// <summary>
/// Holds a pointer to a native mutex.
/// </summary>
public unsafe partial class NativeMutexHandle : IDisposable
{
	/// <summary>
	/// Set only through the internal constructor.
	/// </summary>
	private GARVIDEX.VmbAPI.Mutex* m_pObject;

	internal GARVIDEX.VmbAPI.Mutex* GetNative()
	{
		return ( m_pObject );
	}

	/// <summary>
	/// Releases native ressources held by the mutex.
	/// </summary>
	public void Dispose()
	{
		// Release first, then suppress finalization so it does not release twice.
		Dispose( true );
		GC.SuppressFinalize( this );
	}

	internal NativeMutexHandle( GARVIDEX.VmbAPI.Mutex* pObject )
	{
		m_pObject = pObject;
	}
}
