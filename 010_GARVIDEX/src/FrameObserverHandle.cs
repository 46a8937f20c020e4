using System;

/// <summary>
/// Holds a pointer to a native frame observer.
/// </summary>
public unsafe partial class FrameObserverHandle : IDisposable
{
	/// <summary>
	/// Stores the observer pointer; the constructor is internal, so only this assembly creates it.
	/// </summary>
	private GARVIDEX.VmbAPI.IFrameObserver* m_pObject;

	internal FrameObserverHandle( GARVIDEX.VmbAPI.IFrameObserver* pObject )
	{
		m_pObject = pObject;
	}

    /// <summary>
    /// Releases native ressources held by the frame observer.
    /// </summary>
	public void Dispose()
	{
		// Finalization is suppressed after the release so it does not run twice.
		Dispose( true );
		GC.SuppressFinalize( this );
	}

	internal GARVIDEX.VmbAPI.IFrameObserver* GetNative()
	{
		return ( m_pObject );
	}
}
