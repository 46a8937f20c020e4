using System;

namespace GARVIDEX.VmbAPINET
{
    /// <summary>
    /// Holds a pointer to a native camera object.
    /// </summary>
    internal unsafe partial class CameraHandle : IDisposable
    {
        /// <summary>
        /// Stores the pointer passed to the constructor; GetNative returns it unchanged.
        /// </summary>
        private GARVIDEX.VmbAPI.Camera* m_pObject;

        /// <summary>
        ///  Call used to release unmanaged ressources.
        /// </summary>
        public void Dispose()
        {
            // Finalization is suppressed only after the release in Dispose(true) has returned.
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        public CameraHandle( GARVIDEX.VmbAPI.Camera* pObject )
        {
            m_pObject = pObject;
        }

        public GARVIDEX.VmbAPI.Camera* GetNative()
        {
            return ( m_pObject );
        }
    } 

}
