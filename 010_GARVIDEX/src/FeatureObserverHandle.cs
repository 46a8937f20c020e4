using System;

/// <summary>
/// Holds a pointer to a native feature observer.
/// </summary>
public unsafe partial class FeatureObserverHandle : IDisposable
{
	/// <summary>
	/// Stored as given; the internal constructor limits creation to this assembly.
	/// </summary>
	private GARVIDEX.VmbAPI.IFeatureObserver* m_pObject;

	internal FeatureObserverHandle( GARVIDEX.VmbAPI.IFeatureObserver* pObject )
	{
		m_pObject = pObject;
	}

	/// <summary>
	/// Releases native ressources held by the feature observer.
	/// </summary>
	public void Dispose()
	{
		// Suppressing finalization after release avoids a second release.
		Dispose( true );
		GC.SuppressFinalize( this );
	}

	internal GARVIDEX.VmbAPI.IFeatureObserver* GetNative()
	{
		return ( m_pObject );
	}
}
