using System;

namespace GARVIDEX
{
    namespace VmbAPINET
    {
        /// <summary>
        /// Class for ancillary data access.
        /// Any functions throwing exceptions will throw .Net exceptions, possibly ...
        ///   VimbaException on general errors
        ///   ArgumentException on wrong input parameters.
        /// An application must not hold references or pointers to VimbaAPINET objects after VimbaAPINET.Shutdown.
        /// </summary>
        public class AncillaryData
        {
            private AncillaryDataHandle m_tInternalCppClass;

            /// <summary>
            /// Only the wrapper code builds this class around a native pointer to ancillary data.
            /// </summary>
            internal unsafe AncillaryData(GARVIDEX.VmbAPI.AncillaryData* poAncillaryData)
            {
                m_tInternalCppClass = new AncillaryDataHandle(poAncillaryData);
            }

            internal unsafe GARVIDEX.VmbAPI.AncillaryData* GetNative()
            {
                return (m_tInternalCppClass.GetNative());
            }

            /// ©<summary>Parses the input buffer and creates a list of all contained features.</summary>
            /// ©<exception cref="GARVIDEX.VmbAPINET.VimbaException"></exception>
            public unsafe void Open()
            {
                // Pairs with Close, which releases the features that Open creates. A nonzero
                // native status throws a VimbaException carrying that code.
                int nError;
                nError = NativeMethods.AncillaryDataOpen(m_tInternalCppClass.GetNative());
                if (0 != nError)
                {
                    throw new GARVIDEX.VmbAPINET.VimbaException(nError, "AncillaryData.Open failed.");
                }
            }

            /// ©<summary>Releases the stored features and ends access the buffer.</summary>
            /// ©<exception cref="GARVIDEX.VmbAPINET.VimbaException"></exception>
            public unsafe void Close()
            {
                // Ends access to the buffer. Features read after this point refer to data that has
                // been released.
                int nError;
                nError = NativeMethods.AncillaryDataClose(m_tInternalCppClass.GetNative());
                if (0 != nError)
                {
                    throw new GARVIDEX.VmbAPINET.VimbaException(nError, "AncillaryData.Close failed.");
                }
            }

            /// <summary>Gets a FeatureCollection.</summary>
            /// <exception cref="GARVIDEX.VmbAPINET.VimbaException"></exception>
            public FeatureCollection Features
            {
                get
                {
                    // A new FeatureCollection is built on every access. Its features come from the
                    // list that Open creates and Close releases.
                    return new FeatureCollection(this);
                }
            }
        }
    }
}
