using System;

namespace GARVIDEX.VmbAPINET
{
    /// <summary>
    /// Holds a pointer to a native feature object.
    /// </summary>
    internal unsafe partial class FeatureHandle : IDisposable
    {
        /// <summary>
        /// Pointer as given to the constructor; the handle does not allocate it.
        /// </summary>
        private GARVIDEX.VmbAPI.Feature* m_pObject;

        /// <summary>
        /// Call used to release unmanaged ressources.
        /// </summary>
        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        public FeatureHandle( GARVIDEX.VmbAPI.Feature* pObject )
        {
            m_pObject = pObject;
        }

        public GARVIDEX.VmbAPI.Feature* GetNative()
        {
            return ( m_pObject );
        }
    }

}
