using System;

namespace GARVIDEX.VmbAPINET
{
    /// <summary>
    /// Thrown when a native call returns a nonzero status; carries that status.
    /// </summary>
    public class VimbaException : Exception
    {
        private int m_nReturnCode;

        public VimbaException( int returnCode, string message )
            : base( message )
        {
            m_nReturnCode = returnCode;
        }

        /// <summary>
        /// The status returned by the native call.
        /// </summary>
        public int ReturnCode
        {
            get
            {
                return ( m_nReturnCode );
            }
        }
    }
}
