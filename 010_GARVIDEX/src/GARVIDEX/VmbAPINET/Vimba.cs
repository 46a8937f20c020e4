using System;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Runtime.InteropServices;

namespace GARVIDEX.VmbAPINET
{
	/// <summary>
	/// Managed class for entry into VimbaNET functionality.
	/// </summary>
	public partial class Vimba : IDisposable
	{
		#region Fields

		/// <summary>
		/// These native pointers start null in the constructor; code that uses them has to allow
		/// for null until they are set.
		/// </summary>
		private unsafe CameraListObserver* m_pCameraListObserver;
		private unsafe InterfaceListObserver* m_poInterfaceListObserver;
		private unsafe BitDepthInfo* m_pCameraObs;
		private unsafe ImageHeader* m_pInterfaceObs;
		private unsafe CameraFactory* m_pCameraFactory;
		private unsafe RowStride* m_pICamFac;
		/// <summary>
		/// Starts at zero in the constructor.
		/// </summary>
		private int m_nInternalCreateCameraCounter;

		private event OnCameraListChangeHandler m_InternalOnCameraListChanged;
		private event OnInterfaceListChangeHandler m_InternalOnInterfaceListChanged;
		private event CreateCameraHandler m_InternalCreateCamera;

		#endregion

		#region Constructor 

		/// <summary>
		/// Constructor of the managed entry class.
		/// </summary>
		public unsafe Vimba()
		{          
			m_pCameraListObserver = null;
			m_poInterfaceListObserver = null;
			m_pCameraObs = null;
			m_pInterfaceObs = null;
			m_pCameraFactory = null;
			m_nInternalCreateCameraCounter = 0;
		}

		#endregion
		
		#region Methods

		/// <summary> 
		/// Cares for the correct determination of this instance 
		/// </summary>
		/// <param name="disposing">True if called from Dispose, false if called during finalization</param>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose( [MarshalAs( UnmanagedType.U1 ) ] bool disposing )
		{
			// Both branches call VmbDispose, so disposal from Dispose and from finalization runs
			// the same release path.
			if ( disposing )
			{
                // Runs on an explicit Dispose; GC.SuppressFinalize in Dispose() then keeps the
                // finalizer path from running as well.
                VmbDispose();
			}
			else
			{
				VmbDispose();
			}
		}

		#endregion

		#region Properties

				
		/// <summary>
		/// Retrieves all interfaces currently visible to VimbaNET.
		/// If no transport layers are present, no interfaces will be found.
		/// </summary>
		/// <returns>A collection of Interface proxies</returns>
		public InterfaceCollection Interfaces
		{
			// Each read builds a new collection, so two reads may differ if devices come or go in
			// between.
			get
			{
				return new InterfaceCollection();
			}
		}

		/// <summary>
		/// Retrieves all cameras currently visible to VimbaNET
		/// (within all detected interfaces).
		/// If no transport layers or interfaces are present
		/// no cameras will be found.
		/// </summary>
		/// <returns>A collection of camera proxies</returns>
		public CameraCollection Cameras
		{
			// A new collection on every read; keep a reference to enumerate one consistent list.
			get
			{
				return new CameraCollection();
			}
		}

		/// <summary>
		/// Retrieves all system features registered during startup.
		/// </summary>
		/// <returns>A collection of Feature proxies</returns>
		public FeatureCollection Features
		{
			get
			{
				// A new collection is built on every read.
				return new FeatureCollection();
			}
		}

		#endregion

		#region General

		/// <summary>
		/// This function combines the functions GetCameraByID() and Open() into one
		/// for the specified camera.
		/// </summary>
		/// <param name="cameraID"> An ID which is known to VimbaNET (i.e., found during enumerations)</param>
		/// <param name="accessMode">Determines the kind of access</param>
		/// <returns>The requested camera proxy</returns>
		public Camera OpenCameraByID( string cameraID, VmbAccessModeType accessMode )
		{
			// A null result is returned to the caller as is, without opening anything, so callers
			// must check for null.
			Camera cam = GetCameraByID( cameraID );
			if ( null != cam )
			    cam.Open( accessMode );
			return ( cam );			
		}

		/// <summary>
		/// This function combines the functions GetInterfaceByID() and Open() into one
		/// for the specified interface.
		/// </summary>
		/// <param name="interfaceID">An ID which is known to VimbaNET (i.e., found during enumerations) </param>
		/// <returns>The requested interface proxy</returns>
		public Interface OpenInterfaceByID( string interfaceID )
		{
			// As with cameras, a null interface is passed back unopened.
			Interface pInterface = GetInterfaceByID( interfaceID );
			if ( pInterface != null )
			    pInterface.Open();
			return ( pInterface );
		}

		#endregion
		
		#region Handling asynchronous notifications

		/// <summary>
		/// Definition of a delegate function called on a camera list change event.
		/// </summary>
		public delegate void OnCameraListChangeHandler( VmbUpdateTriggerType reason );

		/// <summary>
		/// Adding a callback to a camera list change event.
		/// This event (asynchronously) tells you whenever VimbaNET detects a new camera.
		/// The types announced during this event may not be thread-safe; this means that
		/// you should call back into VimbaNET to get information. 
		/// This usually results in a dead lock if the next query ends up blocking.
		/// </summary>
		public event OnCameraListChangeHandler OnCameraListChanged
		{
			add
			{
				// Null handlers are dropped here, so adding null never changes the invocation
				// list.
				if ( null != value )
					m_InternalOnCameraListChanged += value;
			}
			remove
			{
				// Removing a handler that was never added leaves the list unchanged.
				m_InternalOnCameraListChanged -= value;
			}
		}

		/// <summary>
		/// Invokes the handlers registered for a camera list change event.
		/// </summary>
		/// <param name="reason">The reason this event occurred</param>
		public void raise_OnCameraListChanged( VmbUpdateTriggerType reason )
		{
			// Copying to a local first means a handler removed on another thread between the null
			// check and the call cannot leave a null delegate to invoke.
			OnCameraListChangeHandler handler = m_InternalOnCameraListChanged;
			if ( null != handler )
			    handler( reason );
		}

		/// <summary>
		/// Adding a callback to a transport layer change event.
		/// This event (asynchronously) tells you whenever VimbaNET detects a new transport layer.
		/// The types announced during this event may not be thread-safe; this means that
		/// you should call back into VimbaNET to get information. 
		/// This usually results in a dead lock if the next query ends up blocking.
		/// </summary> 
		public event OnInterfaceListChangeHandler OnInterfaceListChanged
		{
			add
			{
				if ( null != value )
					m_InternalOnInterfaceListChanged += value;
			}
			remove
			{
				m_InternalOnInterfaceListChanged -= value;
			}
		}

		/// <summary>
		/// Invokes the handlers registered for an interface list change event.
		/// </summary>
		/// <param name="reason">The reason this event occurred</param>
		public void raise_OnInterfaceListChanged( VmbUpdateTriggerType reason )
		{
			// Local copy for the same reason as in raise_OnCameraListChanged.
			OnInterfaceListChangeHandler handler = m_InternalOnInterfaceListChanged;
			if ( null != handler )
			    handler( reason );
		}

		/// <summary>
		/// Definition of a delegate function called on a change event of an interface.
		/// </summary>
		public delegate void OnInterfaceListChangeHandler( VmbUpdateTriggerType reason );

		/// <summary>
		/// Invocation method for the event handler for a camera list change event.
		/// </summary>
		/// <param name="reason">The reason this event occurred</param>
		protected void raise_m_InternalOnCameraListChanged( VmbUpdateTriggerType reason )
		{
			// Reads the field twice, unlike the public raise methods which copy it to a local
			// first.
			if ( null != m_InternalOnCameraListChanged )
			    m_InternalOnCameraListChanged( reason );
		}

		/// <summary>
		/// Invocation method for the event handler for an interface change event.
		/// </summary>  
		/// <param name="reason">The reason this event occurred</param>
		protected void raise_m_InternalOnInterfaceListChanged( VmbUpdateTriggerType reason )
		{
			// Reads the field twice; the public raise method copies it to a local first.
			if (null != m_InternalOnInterfaceListChanged)
				m_InternalOnInterfaceListChanged(reason);
		}

		#endregion

		#region CreateCamera callback

		/// <summary>
		/// Callback for the creation of camera proxy object.
		/// </summary>
		public delegate Camera CreateCameraHandler(
			string cameraID,
			string cameraName,
			string cameraModel,
			string cameraSerialNumber,
			string interfaceID,
			VmbInterfaceType interfaceType,
			string interfaceName,
			string interfaceSerialNumber,
			VmbAccessModeType interfacePermittedAccess
			);

		/// <summary>
		/// Invokes the handler registered for the creation of a camera proxy.
		/// </summary>
		/// <returns>The new camera proxy, or null if no handler is registered</returns>
		public Camera raise_CreateCamera( 
			string cameraID, 
			string cameraName, 
			string cameraModel,
			string cameraSerialNumber,
			string interfaceID, 
			VmbInterfaceType interfaceType, 
			string interfaceName, 
			string interfaceSerialNumber, 
			VmbAccessModeType interfacePermittedAccess )
		{
			// With several handlers on a multicast delegate, only the last handler's return value
			// is returned.
			CreateCameraHandler handler = m_InternalCreateCamera;
			Camera camera;
			if ( null != handler )
			    camera = handler( cameraID, cameraName, cameraModel, cameraSerialNumber, interfaceID, interfaceType, interfaceName, interfaceSerialNumber, interfacePermittedAccess );
			else
			    camera = null;
			return ( camera );
		}

		/// <summary>
		/// Invocation method for the CreateCamera event.
		/// </summary>
		/// <param name="cameraID">The ID of the camera to create</param> 
		/// <param name="cameraName">The name of the camera to create</param> 
		/// <param name="cameraModel">The model of the camera to create</param> 
		/// <param name="cameraSerialNumber">The serial number of the camera to create</param> 
		/// <param name="interfaceID">The interface ID of the camera to create</param> 
		/// <param name="interfaceType">The interface type of the camera to create</param> 
		/// <param name="interfaceName">The interface name of the camera to create</param> 
		/// <param name="interfaceSerialNumber">The interface serial number of the camera to create</param> 
		/// <param name="interfacePermittedAccess">The interface access mode of the camera to create</param> 
		/// <returns>The new camera proxy</returns>
		protected Camera raise_m_InternalCreateCamera( 
			string cameraID, 
			string cameraName, 
			string cameraModel,
			string cameraSerialNumber,
			string interfaceID, 
			VmbInterfaceType interfaceType, 
			string interfaceName, 
			string interfaceSerialNumber, 
			VmbAccessModeType interfacePermittedAccess )
		{
			// With several handlers on the delegate, the last handler's camera is returned.
			if ( null != m_InternalCreateCamera )
			    return ( m_InternalCreateCamera( cameraID, cameraName, cameraModel, cameraSerialNumber, interfaceID, interfaceType, interfaceName, interfaceSerialNumber, interfacePermittedAccess ) );
			else
			    return ( null );
		}

		#endregion

		/// <summary>
		/// Call used to release unmanaged ressources.
		/// </summary>
		public void Dispose()
		{
			// Release resources before suppressing finalization so a failure in release leaves the
			// finalizer as a fallback.
			Dispose( true );
			GC.SuppressFinalize( this );
		}

	}
}
