using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace GARVIDEX.VmbAPINET
{
	/// <summary>
	/// Holds a pointer to a native frame object and its helper.
	/// </summary>
	internal unsafe partial class FrameHandle : IDisposable
	{
		private GARVIDEX.VmbAPI.Frame* m_pObject1;
		/// <summary>
		/// Null when the handle was built with the single-pointer constructor.
		/// </summary>
		private FrameHelper* m_pObject2;

		/// <summary>
		/// Internal call to Dispose to clean up any resource allocations
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose( [MarshalAs( UnmanagedType.U1 ) ] bool disposing )
		{
			// Both paths call Destroy, so finalization releases the same resources as an explicit
			// Dispose.
			if ( disposing )
			    Destroy();
			else
			{
				Destroy();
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

		public FrameHandle( GARVIDEX.VmbAPI.Frame* pObject1, FrameHelper* pObject2 )
		{
			m_pObject1 = pObject1;
			m_pObject2 = pObject2;
		}

		public FrameHandle( GARVIDEX.VmbAPI.Frame* pObject )
		{
			m_pObject1 = pObject;
			// No helper here; any code that uses the helper pointer must accept null.
			m_pObject2 = null;
		}

		public GARVIDEX.VmbAPI.Frame* GetNative()
		{
			return ( m_pObject1 );
		}
	}
}
