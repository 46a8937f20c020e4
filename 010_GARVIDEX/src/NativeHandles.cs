using System;

// Release of the handles. Observers and mutexes belong to the wrapper and are deleted; cameras,
// features, interfaces and ancillary data belong to the system, so their handles only let go.

public unsafe partial class FeatureObserverHandle
{
	protected virtual void Dispose( bool disposing )
	{
		if ( null != m_pObject )
		{
			NativeMethods.Delete( m_pObject );
			m_pObject = null;
		}
	}
}

public unsafe partial class FrameObserverHandle
{
	protected virtual void Dispose( bool disposing )
	{
		if ( null != m_pObject )
		{
			NativeMethods.Delete( m_pObject );
			m_pObject = null;
		}
	}
}

public unsafe partial class NativeMutexHandle
{
	protected virtual void Dispose( bool disposing )
	{
		if ( null != m_pObject )
		{
			NativeMethods.Delete( m_pObject );
			m_pObject = null;
		}
	}
}

namespace GARVIDEX.VmbAPINET
{
	internal unsafe partial class CameraHandle
	{
		protected virtual void Dispose( bool disposing )
		{
			m_pObject = null;
		}
	}

	internal unsafe partial class FeatureHandle
	{
		protected virtual void Dispose( bool disposing )
		{
			m_pObject = null;
		}
	}

	internal unsafe partial class AncillaryDataHandle
	{
		protected virtual void Dispose( bool disposing )
		{
			m_pObject = null;
		}
	}

	internal unsafe partial class InterfaceHandle
	{
		private void ReleaseOnDispose()
		{
			m_pObject = null;
		}

		private void ReleaseOnFinalize()
		{
			m_pObject = null;
		}
	}

	internal unsafe partial class FrameHandle
	{
		/// <summary>
		/// Frames belong to the wrapper: the finalizer releases a frame that was never disposed.
		/// </summary>
		~FrameHandle()
		{
			Dispose( false );
		}

		/// <summary>
		/// Deletes the native frame (revoking it if still announced) and releases the helper, which
		/// unpins the buffer.
		/// </summary>
		private void Destroy()
		{
			if ( null != m_pObject1 )
			{
				NativeMethods.FrameDelete( m_pObject1 );
				m_pObject1 = null;
			}
			if ( null != m_pObject2 )
			{
				FrameHelper.Delete( m_pObject2 );
				m_pObject2 = null;
			}
		}
	}
}
