using System;

namespace GARVIDEX
{
    namespace VmbAPINET
    {
        /// <summary>
        /// Class for interfaces access.
        /// Any functions throwing exceptions will throw .Net exceptions, possibly...
        ///   VimbaException on general errors
        ///   ArgumentException on wrong input parameters.
        /// An application must not hold references or pointers to VimbaAPINET objects after VimbaAPINET.Shutdown.
        /// </summary>
        public unsafe partial class Interface
        {
            private String m_sInterfaceID;
            private InterfaceHandle m_tInternalCppClass;
            
            /// <summary>
            /// Only the wrapper code builds an Interface around a native pointer. This constructor
            /// leaves m_sInterfaceID unset.
            /// </summary>
            internal Interface(GARVIDEX.VmbAPI.Interface* poInterface)
            {
                m_tInternalCppClass = new InterfaceHandle(poInterface);
            }

            internal GARVIDEX.VmbAPI.Interface* GetNative()
            {
                return (m_tInternalCppClass.GetNative());
            }

            /// <summary>Gets a FeatureCollection.</summary>
            /// <exception cref="GARVIDEX.VmbAPINET.VimbaException"></exception>
            public FeatureCollection Features
            {
                get
                {
                    // A new FeatureCollection is built on every access, so fetch it once when
                    // reading several features.
                    return new FeatureCollection(this);
                }
            }
            /// <summary>Converts the current object to a human-readable format.</summary>
            public override string ToString()
            {
                return (Name);
            }
        }
    }
}
