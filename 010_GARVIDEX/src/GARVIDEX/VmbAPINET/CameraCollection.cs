using System;
using System.Collections;

namespace GARVIDEX.VmbAPINET
{
    /// <summary>
    /// Managed class representing the cameras visible when the collection was built.
    /// </summary>
    public unsafe class CameraCollection : IEnumerable
    {
        private Camera[] m_oCameras;

        internal CameraCollection()
        {
            GARVIDEX.VmbAPI.Camera*[] apCameras;
            int nError = NativeMethods.VimbaSystemGetCameras( out apCameras );
            if ( 0 != nError )
            {
                throw new VimbaException( nError, "Vimba.GetCameras failed." );
            }
            m_oCameras = new Camera[apCameras.Length];
            for ( int i = 0; i < apCameras.Length; ++i )
            {
                m_oCameras[i] = new Camera( apCameras[i] );
            }
        }

        /// <summary>
        /// The number of cameras in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return ( m_oCameras.Length );
            }
        }

        /// <summary>
        /// The camera at the given position.
        /// </summary>
        public Camera this[int index]
        {
            get
            {
                return ( m_oCameras[index] );
            }
        }

        public IEnumerator GetEnumerator()
        {
            return ( new CameraCollectionEnumerator( this ) );
        }
    }
}
