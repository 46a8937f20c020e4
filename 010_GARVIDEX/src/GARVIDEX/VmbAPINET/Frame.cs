/*
 * Represents one image buffer that is either backed by managed bytes or wraps a native frame. The
 * public constructors take or allocate a byte array and pass it to vCreateFrame, while the
 * internal constructor only wraps a native pointer. Two helpers let callers pick a System.Drawing
 * target: eConvertPixelFormat maps a camera pixel format to a target PixelFormat, and
 * nGetTargetBitsPerPixel gives the bit depth of that target.
 */
using System;


namespace GARVIDEX
{
    namespace VmbAPINET
    {
        ///©<summary>A class for frame objects.</summary>
        public unsafe partial class Frame : IFrame
        {
            private FrameHandle m_tInternalCppClass;
            private byte[] m_pBuffer;
            /// <summary>
            /// Set to true only by the internal constructor, which wraps an existing native frame
            /// instead of allocating a buffer.
            /// </summary>
            private bool m_bInternalCreatedObject;
            private UInt64 m_nFrameID;
            private UInt64 m_nFrameNumber;
            private FrameHelper* m_poHelper;

            /// <summary>
            /// Every field is reset to its empty state before vCreateFrame builds the frame around
            /// the caller's array.
            /// </summary>
            public Frame(byte[] buffer)
            {
                m_tInternalCppClass = null;
                m_pBuffer = null;
                m_bInternalCreatedObject = false;
                m_nFrameID = 0;
                m_nFrameNumber = 0;
                m_poHelper = null;

                vCreateFrame(buffer);  
            }

            /// <summary>
            /// The size is cast to int without a check. A negative result makes the array
            /// allocation throw OverflowException. Camera passes PayloadSize here, so each frame
            /// holds one full payload.
            /// </summary>
            public Frame(long bufferSize)
            {
                m_tInternalCppClass = null;
                m_pBuffer = null;
                m_bInternalCreatedObject = false;
                m_nFrameID = 0;
                m_nFrameNumber = 0;
                m_poHelper = null;
                byte[] buffer = new byte[(int)bufferSize];
                vCreateFrame(buffer);
            }

            /// <summary>
            /// Wraps an existing native frame without allocating a managed buffer, so m_pBuffer
            /// stays null.
            /// </summary>
            internal Frame(GARVIDEX.VmbAPI.Frame* poFrame)
            {
                m_tInternalCppClass = new FrameHandle(poFrame);
                m_pBuffer = null;
                m_bInternalCreatedObject = true;
                m_nFrameID = 0;
                m_nFrameNumber = 0;
                m_poHelper = null;
            }

            internal GARVIDEX.VmbAPI.Frame* GetNative()
            {
                return (m_tInternalCppClass.GetNative());
            }

            /// <summary>
            /// Gives the bits per pixel for the formats that eConvertPixelFormat can return. Any
            /// other format, including Undefined, yields 0.
            /// </summary>
            internal int nGetTargetBitsPerPixel(System.Drawing.Imaging.PixelFormat targetPixelFormat)
            {
                switch (targetPixelFormat)
                {
                    // The default case returns 0, so a caller can treat 0 as an unsupported
                    // target.
                    default:
                        return (0);

                    case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
                        return (8);

                    case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                        return (24);

                    case System.Drawing.Imaging.PixelFormat.Format16bppGrayScale:
                        return (16);

                    case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
                        return (48);

                    case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
                        return (32);

                    case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                        return (32);

                    case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
                        return (32);
                }
            }

            /// <summary>
            /// Groups camera formats by the bitmap format they are converted into. Source bit depth
            /// does not set the target depth: mono formats from 8 to 16 bits all map to an 8-bit
            /// indexed target.
            /// </summary>
            internal System.Drawing.Imaging.PixelFormat eConvertPixelFormat(VmbPixelFormatType type)
            {
                switch (type)
                {
                    // Every mono format and the 8-bit Bayer formats go to 8bppIndexed. For
                    // example, Mono12 gives Format8bppIndexed, which nGetTargetBitsPerPixel
                    // reports as 8.
                    case VmbPixelFormatType.VmbPixelFormatMono8:
                    case VmbPixelFormatType.VmbPixelFormatBayerGR8:
                    case VmbPixelFormatType.VmbPixelFormatBayerRG8:
                    case VmbPixelFormatType.VmbPixelFormatBayerGB8:
                    case VmbPixelFormatType.VmbPixelFormatBayerBG8:
                    case VmbPixelFormatType.VmbPixelFormatMono10:
                    case VmbPixelFormatType.VmbPixelFormatMono10p:
                    case VmbPixelFormatType.VmbPixelFormatMono12:
                    case VmbPixelFormatType.VmbPixelFormatMono12Packed:
                    case VmbPixelFormatType.VmbPixelFormatMono12p:
                    case VmbPixelFormatType.VmbPixelFormatMono14:
                    case VmbPixelFormatType.VmbPixelFormatMono16:
                        return (System.Drawing.Imaging.PixelFormat.Format8bppIndexed);


                    // Rgb8, Bgr8, the YUV and YCbCr formats, and the Bayer formats of 10, 12 and
                    // 16 bits go to 24bppRgb. For example, BayerRG12 gives 24 bits.
                    case VmbPixelFormatType.VmbPixelFormatRgb8:
                    case VmbPixelFormatType.VmbPixelFormatBgr8:
                    case VmbPixelFormatType.VmbPixelFormatYuv411:
                    case VmbPixelFormatType.VmbPixelFormatYCbCr411_8_CbYYCrYY:
                    case VmbPixelFormatType.VmbPixelFormatYuv422:
                    case VmbPixelFormatType.VmbPixelFormatYCbCr422_8_CbYCrY:
                    case VmbPixelFormatType.VmbPixelFormatYCbCr8_CbYCr:
                    case VmbPixelFormatType.VmbPixelFormatYuv444:
                    case VmbPixelFormatType.VmbPixelFormatBayerGR10:
                    case VmbPixelFormatType.VmbPixelFormatBayerRG10:
                    case VmbPixelFormatType.VmbPixelFormatBayerGB10:
                    case VmbPixelFormatType.VmbPixelFormatBayerBG10:
                    case VmbPixelFormatType.VmbPixelFormatBayerGR10p:
                    case VmbPixelFormatType.VmbPixelFormatBayerRG10p:
                    case VmbPixelFormatType.VmbPixelFormatBayerGB10p:
                    case VmbPixelFormatType.VmbPixelFormatBayerBG10p:
                    case VmbPixelFormatType.VmbPixelFormatBayerRG12Packed:
                    case VmbPixelFormatType.VmbPixelFormatBayerGR12Packed:
                    case VmbPixelFormatType.VmbPixelFormatBayerGB12Packed:
                    case VmbPixelFormatType.VmbPixelFormatBayerBG12Packed:
                    case VmbPixelFormatType.VmbPixelFormatBayerGR12:
                    case VmbPixelFormatType.VmbPixelFormatBayerRG12:
                    case VmbPixelFormatType.VmbPixelFormatBayerGB12:
                    case VmbPixelFormatType.VmbPixelFormatBayerBG12:
                    case VmbPixelFormatType.VmbPixelFormatBayerGR12p:
                    case VmbPixelFormatType.VmbPixelFormatBayerRG12p:
                    case VmbPixelFormatType.VmbPixelFormatBayerGB12p:
                    case VmbPixelFormatType.VmbPixelFormatBayerBG12p:
                    case VmbPixelFormatType.VmbPixelFormatBayerGR16:
                    case VmbPixelFormatType.VmbPixelFormatBayerRG16:
                    case VmbPixelFormatType.VmbPixelFormatBayerGB16:
                    case VmbPixelFormatType.VmbPixelFormatBayerBG16:
                        return (System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                    // Only Rgb16 gets the 48-bit RGB target.
                    case VmbPixelFormatType.VmbPixelFormatRgb16:
                        return (System.Drawing.Imaging.PixelFormat.Format48bppRgb);

                    // The 8-bit RGBA and BGRA formats and Rgb12 go to 32bppRgb, which
                    // nGetTargetBitsPerPixel reports as 32.
                    case VmbPixelFormatType.VmbPixelFormatRgba8:
                    case VmbPixelFormatType.VmbPixelFormatBgra8:
                    case VmbPixelFormatType.VmbPixelFormatRgb12:
                        return (System.Drawing.Imaging.PixelFormat.Format32bppRgb);

                    // Any format not listed returns Undefined, and nGetTargetBitsPerPixel then
                    // gives 0 for it.
                    default:
                        return System.Drawing.Imaging.PixelFormat.Undefined;
                }
            }
        }
    }
}
