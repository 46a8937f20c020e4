using System;

namespace GARVIDEX.VmbAPINET
{
	public partial class Vimba
	{
		/// <summary>
		/// Starts the API and registers the camera list observer, which raises
		/// OnCameraListChanged whenever a camera is plugged in or out.
		/// </summary>
		public unsafe void Startup()
		{
			int nError = NativeMethods.VimbaSystemStartup();
			if ( 0 != nError )
				throw new VimbaException( nError, "Vimba.Startup failed." );
			m_pCameraListObserver = CameraListObserver.Create( this );
			nError = NativeMethods.VimbaSystemRegisterCameraListObserver( m_pCameraListObserver );
			if ( 0 != nError )
			{
				VmbDispose();
				throw new VimbaException( nError, "Vimba.RegisterCameraListObserver failed." );
			}
		}

		/// <summary>
		/// Releases the observer and shuts the API down.
		/// </summary>
		public void Shutdown()
		{
			VmbDispose();
			int nError = NativeMethods.VimbaSystemShutdown();
			if ( 0 != nError )
				throw new VimbaException( nError, "Vimba.Shutdown failed." );
		}

		/// <summary>
		/// Unregisters and releases the camera list observer; no camera list change is raised
		/// afterwards.
		/// </summary>
		private unsafe void VmbDispose()
		{
			if ( null != m_pCameraListObserver )
			{
				NativeMethods.VimbaSystemUnregisterCameraListObserver( m_pCameraListObserver );
				CameraListObserver.Delete( m_pCameraListObserver );
				m_pCameraListObserver = null;
			}
		}

		/// <summary>
		/// Gets the camera with the given ID.
		/// </summary>
		/// <param name="cameraID">An ID which is known to VimbaNET</param>
		/// <returns>The camera proxy, or null if no camera has this ID</returns>
		public unsafe Camera GetCameraByID( string cameraID )
		{
			GARVIDEX.VmbAPI.Camera* poCamera;
			int nError = NativeMethods.VimbaSystemGetCameraByID( cameraID, out poCamera );
			if ( NativeMethods.VmbErrorNotFound == nError )
				return ( null );
			if ( 0 != nError )
				throw new VimbaException( nError, "Vimba.GetCameraByID failed." );
			return ( new Camera( poCamera ) );
		}

		/// <summary>
		/// Gets the interface with the given ID.
		/// </summary>
		/// <param name="interfaceID">An ID which is known to VimbaNET</param>
		/// <returns>The interface proxy, or null if no interface has this ID</returns>
		public unsafe Interface GetInterfaceByID( string interfaceID )
		{
			GARVIDEX.VmbAPI.Interface* poInterface;
			int nError = NativeMethods.VimbaSystemGetInterfaceByID( interfaceID, out poInterface );
			if ( NativeMethods.VmbErrorNotFound == nError )
				return ( null );
			if ( 0 != nError )
				throw new VimbaException( nError, "Vimba.GetInterfaceByID failed." );
			return ( new Interface( poInterface ) );
		}
	}
}
