using System;

namespace GARVIDEX.VmbAPINET
{
    /// <summary>
    /// Holds a pointer to a native ancillary data container.
    /// </summary>
    internal unsafe partial class AncillaryDataHandle : IDisposable
    {
        /// <summary>
        /// The handle only holds the pointer it was given; it does not allocate it.
        /// </summary>
        private GARVIDEX.VmbAPI.AncillaryData* m_pObject;

        /// <summary>
        /// Releases native ressources held by the 
        /// ancillary data container.
        /// </summary>
        public void Dispose()
        {
            // Suppressing finalization afterwards keeps the release from running twice.
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        public AncillaryDataHandle( GARVIDEX.VmbAPI.AncillaryData* pObject )
        {
            m_pObject = pObject;
        }

        public GARVIDEX.VmbAPI.AncillaryData* GetNative()
        {
            return ( m_pObject );
        }
    }
}
