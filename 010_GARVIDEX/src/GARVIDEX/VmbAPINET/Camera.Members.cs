using System;

namespace GARVIDEX
{
    namespace VmbAPINET
    {
        public unsafe partial class Camera
        {
            /// <summary>
            /// Only the wrapper code builds a Camera around a native camera. The frame-received
            /// event, the queue mutex and the two frame observers are set up here: frames queued
            /// by QueueFrame raise OnFrameReceived, frames queued by QueueFrameInternal set the
            /// event that the acquire methods wait on.
            /// </summary>
            internal Camera(GARVIDEX.VmbAPI.Camera* poCamera)
            {
                m_tInternalCppClass = new CameraHandle(poCamera);
                m_hFrameReceivedEvent = NativeMethods.CreateEvent(null, false, false, null);
                m_pQueueFrameMutex = AccessLock.Create();
                m_poFrameObserver = FrameObserver.Create(this, false);
                m_poInternalFrameObserver = FrameObserver.Create(this, true);
                m_bAllowQueueFrame = true;
                m_oFrames = null;
            }

            /// <summary>
            /// The native getters share one signature; a nonzero status throws a VimbaException
            /// naming the getter.
            /// </summary>
            private delegate int NativeTextGetter(GARVIDEX.VmbAPI.Camera* poCamera, out string text);

            private string GetText(NativeTextGetter getter, string callName)
            {
                string text;
                int nError = getter(m_tInternalCppClass.GetNative(), out text);
                if (0 != nError)
                {
                    throw new GARVIDEX.VmbAPINET.VimbaException(nError, callName + " failed.");
                }
                return text;
            }

            ///©<summary>Opens the camera with the given access mode.</summary>
            public void Open(VmbAccessModeType accessMode)
            {
                int nError = NativeMethods.CameraOpen(m_tInternalCppClass.GetNative(), accessMode);
                if (0 != nError)
                {
                    throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Camera.Open failed.");
                }
            }

            ///©<summary>Closes the camera.</summary>
            public void Close()
            {
                int nError = NativeMethods.CameraClose(m_tInternalCppClass.GetNative());
                if (0 != nError)
                {
                    throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Camera.Close failed.");
                }
            }

            ///©<summary>Gets the ID of the camera; it is read once and kept.</summary>
            public String Id
            {
                get
                {
                    if (null == m_sCameraID)
                    {
                        m_sCameraID = GetText(NativeMethods.CameraGetID, "Camera.GetID");
                    }
                    return m_sCameraID;
                }
            }

            ///©<summary>Gets the name of the camera.</summary>
            public String Name
            {
                get { return GetText(NativeMethods.CameraGetName, "Camera.GetName"); }
            }

            ///©<summary>Gets the model name of the camera.</summary>
            public String Model
            {
                get { return GetText(NativeMethods.CameraGetModel, "Camera.GetModel"); }
            }

            ///©<summary>Gets the serial number of the camera.</summary>
            public String SerialNumber
            {
                get { return GetText(NativeMethods.CameraGetSerialNumber, "Camera.GetSerialNumber"); }
            }

            ///©<summary>Gets the ID of the interface the camera is connected to.</summary>
            public String InterfaceID
            {
                get { return GetText(NativeMethods.CameraGetInterfaceID, "Camera.GetInterfaceID"); }
            }

            ///©<summary>Gets the type of the interface the camera is connected to.</summary>
            public VmbInterfaceType InterfaceType
            {
                get
                {
                    VmbInterfaceType interfaceType;
                    int nError = NativeMethods.CameraGetInterfaceType(m_tInternalCppClass.GetNative(), out interfaceType);
                    if (0 != nError)
                    {
                        throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Camera.GetInterfaceType failed.");
                    }
                    return interfaceType;
                }
            }

            ///©<summary>Announces a frame to the camera.</summary>
            public void AnnounceFrame(Frame frame)
            {
                int nError = NativeMethods.CameraAnnounceFrame(m_tInternalCppClass.GetNative(), frame.GetNative());
                if (0 != nError)
                {
                    throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Camera.AnnounceFrame failed.");
                }
            }

            ///©<summary>Queues a frame; once filled it is handed to OnFrameReceived.</summary>
            public void QueueFrame(Frame frame)
            {
                // While StopContinuousImageAcquisition runs, a frame handed back by a handler is
                // not queued again.
                NativeMethods.AccessLockLock(m_pQueueFrameMutex);
                try
                {
                    if (m_bAllowQueueFrame)
                    {
                        QueueFrame(frame, (GARVIDEX.VmbAPI.IFrameObserver*)m_poFrameObserver);
                    }
                }
                finally
                {
                    NativeMethods.AccessLockUnlock(m_pQueueFrameMutex);
                }
            }

            /// <summary>
            /// Queues a frame for the acquire methods; once filled it sets m_hFrameReceivedEvent.
            /// </summary>
            internal void QueueFrameInternal(Frame frame)
            {
                QueueFrame(frame, (GARVIDEX.VmbAPI.IFrameObserver*)m_poInternalFrameObserver);
            }

            private void QueueFrame(Frame frame, GARVIDEX.VmbAPI.IFrameObserver* poObserver)
            {
                int nError = NativeMethods.FrameRegisterObserver(frame.GetNative(), poObserver);
                if (0 != nError)
                {
                    throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Frame.RegisterObserver failed.");
                }
                nError = NativeMethods.CameraQueueFrame(m_tInternalCppClass.GetNative(), frame.GetNative());
                if (0 != nError)
                {
                    throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Camera.QueueFrame failed.");
                }
            }
        }
    }
}
