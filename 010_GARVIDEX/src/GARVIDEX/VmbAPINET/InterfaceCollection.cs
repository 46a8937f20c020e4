using System;

namespace GARVIDEX.VmbAPINET
{
    /// <summary>
    /// Managed class representing the interfaces visible when the collection was built.
    /// </summary>
    public unsafe class InterfaceCollection
    {
        private Interface[] m_oInterfaces;

        internal InterfaceCollection()
        {
            GARVIDEX.VmbAPI.Interface*[] apInterfaces;
            int nError = NativeMethods.VimbaSystemGetInterfaces( out apInterfaces );
            if ( 0 != nError )
            {
                throw new VimbaException( nError, "Vimba.GetInterfaces failed." );
            }
            m_oInterfaces = new Interface[apInterfaces.Length];
            for ( int i = 0; i < apInterfaces.Length; ++i )
            {
                m_oInterfaces[i] = new Interface( apInterfaces[i] );
            }
        }

        /// <summary>
        /// The number of interfaces in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return ( m_oInterfaces.Length );
            }
        }

        /// <summary>
        /// The interface at the given position.
        /// </summary>
        public Interface this[int index]
        {
            get
            {
                return ( m_oInterfaces[index] );
            }
        }
    }
}
