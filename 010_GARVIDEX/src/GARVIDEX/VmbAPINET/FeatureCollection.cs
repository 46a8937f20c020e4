/*
 * Captures the features of one owner (the system, a camera, an interface or ancillary data) as a
 * managed array of Feature proxies. Each constructor calls its own native getter and passes the
 * status, the pointer array and an error message to vSetFeatures. vSetFeatures throws on a nonzero
 * status and otherwise wraps every pointer in order. The array is filled once, so Count and both
 * indexers show the features as they were at construction. Lookup by name scans the array from the
 * start.
 */
using System;
using System.Collections;

namespace GARVIDEX.VmbAPINET
{
    /// <summary>
    /// Managed class representing the features of the system, a camera, an interface or
    /// ancillary data.
    /// </summary>
    public unsafe class FeatureCollection : IEnumerable
    {
        private Feature[] m_oFeatures;

        internal FeatureCollection()
        {
            GARVIDEX.VmbAPI.Feature*[] apFeatures;
            vSetFeatures( NativeMethods.VimbaSystemGetFeatures( out apFeatures ), apFeatures, "Vimba.GetFeatures failed." );
        }

        internal FeatureCollection( Camera camera )
        {
            GARVIDEX.VmbAPI.Feature*[] apFeatures;
            vSetFeatures( NativeMethods.CameraGetFeatures( camera.GetNative(), out apFeatures ), apFeatures, "Camera.GetFeatures failed." );
        }

        internal FeatureCollection( Interface pInterface )
        {
            GARVIDEX.VmbAPI.Feature*[] apFeatures;
            vSetFeatures( NativeMethods.InterfaceGetFeatures( pInterface.GetNative(), out apFeatures ), apFeatures, "Interface.GetFeatures failed." );
        }

        internal FeatureCollection( AncillaryData ancillaryData )
        {
            GARVIDEX.VmbAPI.Feature*[] apFeatures;
            vSetFeatures( NativeMethods.AncillaryDataGetFeatures( ancillaryData.GetNative(), out apFeatures ), apFeatures, "AncillaryData.GetFeatures failed." );
        }

        /// <summary>
        /// Receives the status instead of making the call, so the four constructors share one
        /// check. On failure the constructor throws and no collection is returned.
        /// </summary>
        private void vSetFeatures( int nError, GARVIDEX.VmbAPI.Feature*[] apFeatures, string message )
        {
            if ( 0 != nError )
            {
                throw new VimbaException( nError, message );
            }
            // Position i here matches position i of the native list, so index 0 is the first
            // feature the getter returned.
            m_oFeatures = new Feature[apFeatures.Length];
            for ( int i = 0; i < apFeatures.Length; ++i )
            {
                m_oFeatures[i] = new Feature( apFeatures[i] );
            }
        }

        /// <summary>
        /// The number of features in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return ( m_oFeatures.Length );
            }
        }

        /// <summary>
        /// The feature at the given position.
        /// </summary>
        public Feature this[int index]
        {
            get
            {
                // An index outside 0 to Count-1 throws IndexOutOfRangeException from the array,
                // not a VimbaException.
                return ( m_oFeatures[index] );
            }
        }

        /// <summary>
        /// The feature with the given name; an unknown name throws a VimbaException.
        /// </summary>
        public Feature this[string name]
        {
            get
            {
                // The == comparison is exact and case-sensitive, and if two features share a name,
                // the first one in the array wins.
                foreach ( Feature feature in m_oFeatures )
                {
                    if ( feature.Name == name )
                    {
                        return ( feature );
                    }
                }
                // An unknown name throws here, whereas Vimba.GetCameraByID returns null. Callers
                // looking for a feature that may be absent must catch VimbaException.
                throw new VimbaException( NativeMethods.VmbErrorNotFound, "Feature " + name + " not found." );
            }
        }

        public IEnumerator GetEnumerator()
        {
            return ( new FeatureCollectionEnumerator( this ) );
        }
    }
}
