using System;

namespace GARVIDEX
{
    namespace VmbAPINET
    {
        public unsafe partial class Frame
        {
            /// <summary>
            /// Builds the native frame around the buffer. The helper keeps the buffer pinned while
            /// the native frame points into it and leads the frame observer back to this object.
            /// </summary>
            private void vCreateFrame(byte[] buffer)
            {
                m_pBuffer = buffer;
                m_poHelper = FrameHelper.Create(this, buffer);
                GARVIDEX.VmbAPI.Frame* poFrame;
                int nError = NativeMethods.FrameCreate(m_poHelper->m_pBuffer, (uint)buffer.Length, m_poHelper, out poFrame);
                if (0 != nError)
                {
                    FrameHelper.Delete(m_poHelper);
                    m_poHelper = null;
                    throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Frame.Create failed.");
                }
                m_tInternalCppClass = new FrameHandle(poFrame, m_poHelper);
            }

            /// <summary>Gets the image data; the camera fills it in place.</summary>
            public byte[] Buffer
            {
                get { return m_pBuffer; }
            }

            /// <summary>Gets the width of the received image.</summary>
            public uint Width
            {
                get
                {
                    uint width;
                    int nError = NativeMethods.FrameGetWidth(m_tInternalCppClass.GetNative(), out width);
                    if (0 != nError)
                    {
                        throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Frame.GetWidth failed.");
                    }
                    return width;
                }
            }

            /// <summary>Gets the height of the received image.</summary>
            public uint Height
            {
                get
                {
                    uint height;
                    int nError = NativeMethods.FrameGetHeight(m_tInternalCppClass.GetNative(), out height);
                    if (0 != nError)
                    {
                        throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Frame.GetHeight failed.");
                    }
                    return height;
                }
            }
        }
    }
}
