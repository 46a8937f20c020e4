using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace GARVIDEX.VmbAPINET
{
    /// <summary>
	/// Holds a pointer to a native interface object.
	/// </summary>
	internal unsafe partial class InterfaceHandle : IDisposable
	{
		private GARVIDEX.VmbAPI.Interface* m_pObject;

		/// <summary>
		/// Internal call to Dispose to clean up any resource allocations
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose( [MarshalAs( UnmanagedType.U1 ) ] bool disposing )
		{
			// Explicit disposal and finalization take different release routines, unlike the frame
			// and entry classes.
			if ( disposing )
			    ReleaseOnDispose();
			else
			{
				// Runs on the finalizer thread, where other managed objects may already have been
				// finalized.
				ReleaseOnFinalize();
			}
		}

		/// <summary>
		/// Call used to release unmanaged ressources.
		/// </summary>
		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		public InterfaceHandle( GARVIDEX.VmbAPI.Interface* pObject )
		{
			m_pObject = pObject;
		}

		public GARVIDEX.VmbAPI.Interface* GetNative()
		{
			return ( m_pObject );
		}
	}
}
