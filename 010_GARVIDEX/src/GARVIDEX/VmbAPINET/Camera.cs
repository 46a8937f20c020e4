/*
 * Wraps a native camera handle and drives frame acquisition in three modes: one frame, a fixed
 * batch, or continuous. Each mode reads the PayloadSize feature to size its frames, announces
 * them, starts capture, queues them and runs the AcquisitionStart command. The one-shot and batch
 * modes then block on m_hFrameReceivedEvent, which SetFrameReceivedEvent signals once per received
 * frame, and tear down in a fixed order: AcquisitionStop, end capture, flush queue, revoke frames.
 * A failure between starting capture and AcquisitionStart is undone by ReleaseCapture. Continuous
 * mode keeps its frames in m_oFrames, whose being non-null marks acquisition as running, until
 * StopContinuousImageAcquisition.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;

namespace GARVIDEX
{
    namespace VmbAPINET
    {
        /// <summary>
        /// Class for camera access.
        /// Any functions throwing exceptions will throw .Net exceptions, possibly...
        ///   VimbaException on general errors
        ///   ArgumentException on wrong input parameters.
        /// An application must not hold references or pointers to VimbaAPINET objects after VimbaAPINET.Shutdown.
        /// </summary>
        public unsafe partial class Camera
        {
            private CameraHandle m_tInternalCppClass;
            /// <summary>
            /// Backing delegate for the frame event. The add and remove accessors and both raise
            /// methods all read or replace this one field.
            /// </summary>
            private OnFrameReceivedHandler _onFrameReceivedHandler;
            private FrameObserver* m_poFrameObserver;
            private FrameObserver* m_poInternalFrameObserver;
            /// <summary>
            /// Native event handle. SetFrameReceivedEvent signals it, and the single and multiple
            /// acquire methods wait on it with WaitForSingleObject.
            /// </summary>
            private void* m_hFrameReceivedEvent;
            private void* m_pIFrameObs;
            private void* m_pIInternalFrameObs;
            private String m_sCameraID;
            /// <summary>
            /// Non-null only between a successful StartContinuousImageAcquisition and
            /// StopContinuousImageAcquisition. The start method refuses to run while it is set, and
            /// the stop method refuses to run while it is null.
            /// </summary>
            private Frame[] m_oFrames;
            /// <summary>
            /// Written only while m_pQueueFrameMutex is held. StopContinuousImageAcquisition clears
            /// it for the length of the stop.
            /// </summary>
            private bool m_bAllowQueueFrame;
            private AccessLock* m_pQueueFrameMutex;
            /// <summary>
            /// These three settings are filled only by LoadSaveSettingsSetup, which forces each one
            /// into a fixed range.
            /// </summary>
            private uint m_persistType;
            private int m_maxIterations;
            private int m_loggingLevel;

            /// <summary>Handler for received frames.</summary>
            public delegate void OnFrameReceivedHandler(Frame frame);

            // persistType camera or module (streameable)
            // maxIterations - 1..5
            // loggingLevel - 1..4
            public void LoadSaveSettingsSetup(VmbFeaturePersistType persistType, int maxIterations, int loggingLevel)
            {
                // Only the All, Streamable and NoLUT persist types are kept as given. Any other
                // value falls back to NoLUT.
                if (VmbFeaturePersistType.VmbFeaturePersistAll != persistType &&
                    VmbFeaturePersistType.VmbFeaturePersistStreamable != persistType &&
                    VmbFeaturePersistType.VmbFeaturePersistNoLUT != persistType)
                {
                    m_persistType = (uint)VmbFeaturePersistType.VmbFeaturePersistNoLUT;
                }
                else
                {
                    m_persistType = (uint)persistType;
                }

                // Values outside 1..5 become 5. For example, 0 or 9 gives 5, while 3 stays 3.
                if(maxIterations < 1 || maxIterations > 5)
                {
                    m_maxIterations = 5;
                }
                else
                {
                    m_maxIterations = maxIterations;
                }

                // Values outside 1..4 become 4. For example, 7 gives 4, while 2 stays 2.
                if (loggingLevel < 1 || loggingLevel > 4)
                {
                    m_loggingLevel = 4;
                }
                else
                {
                    m_loggingLevel = loggingLevel;
                }
            }

            private event OnFrameReceivedHandler InternalOnFrameReceived
            {
                // Synchronized on an instance accessor locks this object. Concurrent subscribe and
                // unsubscribe calls therefore cannot lose each other's Combine or Remove.
                [MethodImpl(MethodImplOptions.Synchronized)]
                add
                {
                    _onFrameReceivedHandler = (OnFrameReceivedHandler)Delegate.Combine(_onFrameReceivedHandler, value);
                }
                [MethodImpl(MethodImplOptions.Synchronized)]
                remove
                {
                    _onFrameReceivedHandler = (OnFrameReceivedHandler)Delegate.Remove(_onFrameReceivedHandler, value);
                }
            }

            /// <summary>Method for raising InternalOnFrameReceived.</summary>
            /// <param name="frame">The received frame.</param>
            protected void raise_InternalOnFrameReceived(Frame frame)
            {
                // Copies the delegate to a local first, so an unsubscribe on another thread cannot
                // make it null between the check and the call.
                OnFrameReceivedHandler tempHandler = _onFrameReceivedHandler;
                if (tempHandler != null)
                {
                    tempHandler(frame);
                }
            }

            /// <summary>Event that is raised whenever a frame is received.</summary>
            public event OnFrameReceivedHandler OnFrameReceived
            {
                // A null handler is dropped here so it never reaches Delegate.Combine. Remove is
                // passed through as is, and Delegate.Remove returns the current list unchanged
                // when the value is not in it.
                add
                {
                    if (null != value)
                    {
                        InternalOnFrameReceived += value;
                    }
                }
                remove
                {
                    InternalOnFrameReceived -= value;
                }
            }

            /// ©<summary>Handler for CameraEvent raising.</summary>
            /// ©<param name="frame">The received frame.</param>
            public void raise_OnFrameReceived(Frame frame)
            {
                // Does the same snapshot-then-invoke as raise_InternalOnFrameReceived and fires
                // the same shared delegate.
                OnFrameReceivedHandler tempHandler = _onFrameReceivedHandler;
                if (tempHandler != null)
                {
                    tempHandler(frame);
                }
            }

            /// ©<summary>Gets the FeatureCollection.</summary>
            public FeatureCollection Features
            {
                get
                {
                    // Builds a new collection on every access. The acquire methods therefore read
                    // Features once and reuse the local collection for all their lookups.
                    return new FeatureCollection(this);
                }
            }

            internal GARVIDEX.VmbAPI.Camera* GetNative()
            {
                return (m_tInternalCppClass.GetNative());
            }

            internal void SetFrameReceivedEvent()
            {
                // Wakes a thread blocked in WaitForSingleObject on m_hFrameReceivedEvent. The
                // batch wait loops count one completed frame per wake.
                NativeMethods.SetEvent(m_hFrameReceivedEvent);
            }


            /// <summary>
            /// Encodes the text as UTF-16 and converts it to ASCII. Encoding.ASCII replaces each
            /// character outside 0..127 with '?'. For example, "Ä1" becomes the bytes 0x3F 0x31.
            /// </summary>
            internal byte[] GetByteArray(String text)
            {
                Encoding srcEncoding;
                byte[] srcEncodedBytes;
                Encoding dstEncoding;

                dstEncoding = Encoding.ASCII;
                srcEncoding = Encoding.Unicode;

                srcEncodedBytes = srcEncoding.GetBytes(text);

                return Encoding.Convert(srcEncoding, dstEncoding, srcEncodedBytes);
            }

            /// <summary>
            /// Revokes every announced frame. A nonzero native code becomes a VimbaException
            /// carrying that code.
            /// </summary>
            public void RevokeAllFrames()
            {
                int nError = NativeMethods.CameraRevokeAllFrames(m_tInternalCppClass.GetNative());
                if (0 != nError)
                {
                    throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Camera.RevokeAll failed.");
                }
            }

            /// <summary>
            /// Discards the frames still waiting in the capture queue. A nonzero native code
            /// becomes a VimbaException.
            /// </summary>
            public void FlushQueue()
            {
                int nError = NativeMethods.CameraFlushQueue(m_tInternalCppClass.GetNative());
                if (0 != nError)
                {
                    throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Camera.Flush failed.");
                }
            }

            /// <summary>
            /// Starts the capture engine for this camera. A nonzero native code becomes a
            /// VimbaException.
            /// </summary>
            public void StartCapture()
            {
                int nError = NativeMethods.CameraStartCapture(m_tInternalCppClass.GetNative());
                if (0 != nError)
                {
                    throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Camera.StartCapture failed.");
                }
            }

            /// <summary>
            /// Stops the capture engine for this camera. A nonzero native code becomes a
            /// VimbaException.
            /// </summary>
            public void EndCapture()
            {
                int nError = NativeMethods.CameraEndCapture(m_tInternalCppClass.GetNative());
                if (0 != nError)
                {
                    throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Camera.EndCapture failed.");
                }
            }
            /// <summary>
            /// Undoes a start that failed after capture began: ends the capture, flushes the queue
            /// and revokes the frames. Their results are not checked, so the error of the start is
            /// the one passed on.
            /// </summary>
            private void ReleaseCapture()
            {
                NativeMethods.CameraEndCapture(m_tInternalCppClass.GetNative());
                NativeMethods.CameraFlushQueue(m_tInternalCppClass.GetNative());
                NativeMethods.CameraRevokeAllFrames(m_tInternalCppClass.GetNative());
            }

            /// <summary>
            /// Captures one frame sized to PayloadSize and blocks until it arrives or the timeout
            /// passes. The timeout is cast to uint, so -1 becomes 0xFFFFFFFF, which
            /// WaitForSingleObject treats as INFINITE.
            /// </summary>
            public void AcquireSingleImage(ref Frame frame, int timeout)
            {
                FeatureCollection vmbFeatureCollection = this.Features;
                Feature payloadSize = vmbFeatureCollection["PayloadSize"];
                Feature acquisitionStart = vmbFeatureCollection["AcquisitionStart"];
                Feature acquisitionStop = vmbFeatureCollection["AcquisitionStop"];

                Frame refFrame = new Frame((int)payloadSize.IntValue);
                // The ref parameter is assigned before the announce. The caller therefore gets the
                // frame object even when a later step throws.
                frame = refFrame;
                // Announce Frame
                this.AnnounceFrame(refFrame);
                // Capture Start

                int nError;
                // Covers every step from starting capture up to the AcquisitionStart command. Any
                // failure in it runs ReleaseCapture and is rethrown unchanged.
                try
                {
                    nError = NativeMethods.CameraStartCapture(m_tInternalCppClass.GetNative());
                    if (0 != nError)
                    {
                        throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Camera.StartCapture failed.");
                    }
                    // Queue Frame
                    QueueFrameInternal(frame);
                    // AcquisitionStart
                    acquisitionStart.RunCommand();
                }
                catch
                {
                    ReleaseCapture();
                    throw;
                }
                // Returns 0 when the event is signalled and WAIT_TIMEOUT when the wait expires.
                // Teardown runs in either case.
                uint retVal = NativeMethods.WaitForSingleObject(m_hFrameReceivedEvent, (uint)timeout);
                // AcquisitionStop
                acquisitionStop.RunCommand();
                // Capture End
                nError = NativeMethods.CameraEndCapture(m_tInternalCppClass.GetNative());
                if (0 != nError)
                {
                    throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Camera.EndCapture failed.");
                }
                // Flush Queue
                nError = NativeMethods.CameraFlushQueue(m_tInternalCppClass.GetNative());
                if (0 != nError)
                {
                    throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Camera.Flush failed.");
                }
                // Revoke Frames
                nError = NativeMethods.CameraRevokeAllFrames(m_tInternalCppClass.GetNative());
                if (0 != nError)
                {
                    throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Camera.RevokeAll failed.");
                }

                // The wait result is checked only after the capture has been ended, flushed and
                // revoked. A timeout therefore surfaces only once that teardown has finished.
                if (retVal == NativeMethods.WAIT_TIMEOUT)
                {
                    throw new System.TimeoutException();
                }
                else if (retVal != 0)
                {
                    // Any wait result other than 0 or WAIT_TIMEOUT ends up here.
                    throw new System.ExecutionEngineException();
                }
            }

            // Multiple images 
            public void AcquireMultipleImages(ref Frame[] frames, int timeout, ref int numFramesCompleted)
            {
                int nError;
                // A null or empty array skips all capture work and throws a VimbaException with
                // code -100.
                if (null != frames && frames.Length > 0)
                {
                    //Get PayloadSize
                    FeatureCollection vmbFeatureCollection = this.Features;
                    Feature payloadSize = vmbFeatureCollection["PayloadSize"];
                    Feature acquisitionStart = vmbFeatureCollection["AcquisitionStart"];
                    Feature acquisitionStop = vmbFeatureCollection["AcquisitionStop"];
                    // Get the PayloadSize
                    int nSize = (int)payloadSize.IntValue;
                    // Frames that fail to announce or to queue are not fatal. These counters
                    // record how many of each succeeded, and the wait loop expects only the queued
                    // count.
                    int frameAnnouncedCount = 0;
                    int frameQueuedCount = 0;
                    numFramesCompleted = 0;
                    // Allocate Frames
                    for (int i = 0; i < frames.Length; i++)
                    {
                        frames[i] = new Frame(nSize);
                        // Announce Frame
                        try
                        {
                            // A VimbaException from the announce is swallowed and only leaves the
                            // count lower. Any other exception type escapes immediately.
                            AnnounceFrame(frames[i]);
                            ++frameAnnouncedCount;
                        }
                        catch (GARVIDEX.VmbAPINET.VimbaException)
                        {
                            // All frames may not be announced
                            // Track the number of successfully annonced frames
                        }
                    }
                    // Capture Start
                    try
                    {
                        StartCapture();
                        // Queues as many frames as were announced, taking them from the front of
                        // the array.
                        for (int i = 0; i < frameAnnouncedCount; i++)
                        {
                            try
                            {
                                // Queue Frame
                                // All frames may not be queued
                                QueueFrameInternal(frames[i]);
                                ++frameQueuedCount;
                            }
                            catch (GARVIDEX.VmbAPINET.VimbaException)
                            {
                                // Track the number of successfully queued frames
                            }
                        }
                        // AcquisitionStart
                        acquisitionStart.RunCommand();
                    }
                    catch
                    {
                        ReleaseCapture();
                        throw;
                    }

                    //Wait for number of queued frames
                    //Wait while either (1) the frame is acquired properly or (2) the timeout occurs
                    int i2 = 0;
                    // When no frame was queued, the wait is skipped and numFramesCompleted stays
                    // 0.
                    if (0 < frameQueuedCount)
                    {
                        // Each signalled wait counts one frame, and the timeout applies to each
                        // wait separately. The loop ends on the first wait that does not return 0,
                        // or once the queued count is reached. For example, with 3 frames queued,
                        // if 2 arrive and then a wait times out, numFramesCompleted is 2 and no
                        // timeout exception is thrown.
                        while(0 == NativeMethods.WaitForSingleObject(m_hFrameReceivedEvent, (uint)timeout))
                        {
                            numFramesCompleted++;
                            ++i2;
                            if (i2 >= frameQueuedCount)
                            {
                                break;
                            }
                        }
                    }

                    // AcquisitionStop
                    acquisitionStop.RunCommand();
                    // Capture End
                    nError = NativeMethods.CameraEndCapture(m_tInternalCppClass.GetNative());
                    if (0 != nError)
                    {
                        throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Camera.EndCapture failed.");
                    }
                    // Flush Queue
                    nError = NativeMethods.CameraFlushQueue(m_tInternalCppClass.GetNative());
                    if (0 != nError)
                    {
                        throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Camera.Flush failed.");
                    }
                    // Revoke Frames
                    nError = NativeMethods.CameraRevokeAllFrames(m_tInternalCppClass.GetNative());
                    if (0 != nError)
                    {
                        throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Camera.RevokeAll failed.");
                    }
                 }
                else
                {
                    //Set error code
                    nError = -100; //No frame[] set
                    // Both AcquireMultipleImages overloads use -100 to mean that no usable array
                    // was given.
                    throw new GARVIDEX.VmbAPINET.VimbaException(nError, "no Frame[] set.");
                }
            }


            //Acquires a given number of frames, aborts after timeout or if not all frames have been acquired.
            public void AcquireMultipleImages(ref Frame[] frames, int timeout)
            {
                // Keeps the last wait result so the timeout check can run after teardown.
                uint retVal = 0;
                if (null != frames && frames.Length > 0)
                {
                    //Get PayloadSize
                    FeatureCollection vmbFeatureCollection = this.Features;
                    Feature payloadSize = vmbFeatureCollection["PayloadSize"];
                    Feature acquisitionStart = vmbFeatureCollection["AcquisitionStart"];
                    Feature acquisitionStop = vmbFeatureCollection["AcquisitionStop"];
                    // Get the PayloadSize
                    int nSize = (int)payloadSize.IntValue;
                    //Allocate Frames
                    for (int i = 0; i < frames.Length; ++i)
                    {
                        // Unlike the other overload, an announce failure here is not caught and
                        // propagates directly.
                        frames[i] = new Frame(nSize);
                        // Announce Frame
                        AnnounceFrame(frames[i]);
                    }
                    // Capture Start
                    int nError;
                    try
                    {
                        nError = NativeMethods.CameraStartCapture(m_tInternalCppClass.GetNative());
                        if (0 != nError)
                        {
                            throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Camera.StartCapture failed.");
                        }
                        for(int i = 0; i < frames.Length; ++i)
                        {
                            // Queue Frame
                            QueueFrameInternal(frames[i]);
                        }
                        // AcquisitionStart
                        acquisitionStart.RunCommand();
                    }
                    catch
                    {
                        ReleaseCapture();
                        throw;
                    }

                    //Wait for number of queued frames
                    //Wait while either (1) the frame is acquired properly or (2) the timeout occurs
                    int i2 = 0;
                    if (0 < frames.Length)
                    {
                        // i2 counts completed frames and stops at the first wait that returns
                        // nonzero. It is then the zero-based index of the frame that did not
                        // arrive. For example, with 4 frames and a timeout on the third wait, i2
                        // is 2 and the message names frame #2.
                        do
                        {
                            retVal = NativeMethods.WaitForSingleObject(m_hFrameReceivedEvent, (uint)timeout);
                            if (retVal != 0)
                            {
                                break;
                            }
                            ++i2;
                        } while (i2 < frames.Length);
                    }
                    // AcquisitionStop
                    acquisitionStop.RunCommand();
                    // Capture End
                    nError = NativeMethods.CameraEndCapture(m_tInternalCppClass.GetNative());
                    if (0 != nError)
                    {
                        throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Camera.EndCapture failed.");
                    }
                    // Flush Queue
                    nError = NativeMethods.CameraFlushQueue(m_tInternalCppClass.GetNative());
                    if (0 != nError)
                    {
                        throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Camera.Flush failed.");
                    }
                    // Revoke Frames
                    nError = NativeMethods.CameraRevokeAllFrames(m_tInternalCppClass.GetNative());
                    if (0 != nError)
                    {
                        throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Camera.RevokeAll failed.");
                    }
                    // A timeout thrown here comes after AcquisitionStop, EndCapture, FlushQueue
                    // and RevokeAllFrames have all completed.
                    if (retVal == NativeMethods.WAIT_TIMEOUT)
                    {
                        throw new System.TimeoutException("Timed out waiting for frame #" + i2 + "(zero-based)");
                    }
                    else if (retVal != 0)
                    {
                        throw new System.ExecutionEngineException();
                    }                   
                }
                else
                {
                    //Set error code
                    int nError = -100; //No frame[] set
                    throw new GARVIDEX.VmbAPINET.VimbaException(nError, "no Frame[] set.");
                }
            }

            ///©<summary>Starts continuous image acquisition.</summary>
            ///©<param name="frameCount">The number of Frames to allocate.</param>
            public void StartContinuousImageAcquisition(int frameCount)
            {
                //get PayloadSize
                FeatureCollection vmbFeatureCollection = this.Features;
                Feature payloadSize = vmbFeatureCollection["PayloadSize"];
                Feature acquisitionStart = vmbFeatureCollection["AcquisitionStart"];
                //get the PayloadSize
                int payloadSizeValue = (int)payloadSize.IntValue;

                // m_oFrames being null is the only check that no continuous acquisition is already
                // running.
                if (null == m_oFrames)
                {
                    if (frameCount > 0)
                    {
                        m_oFrames = new Frame[frameCount];
                        //allocate Frames
                        for (int i = 0; i < frameCount; i++)
                        {
                            // Each frame is announced as soon as it is allocated. These announces
                            // sit outside the try below, so their failures skip ReleaseCapture and
                            // leave m_oFrames set.
                            m_oFrames[i] = new Frame(payloadSizeValue);
                            AnnounceFrame(m_oFrames[i]);
                        }
                        //capture Start
                        try
                        {
                            int nError = NativeMethods.CameraStartCapture(m_tInternalCppClass.GetNative());
                            if (0 != nError)
                            {
                                throw new GARVIDEX.VmbAPINET.VimbaException(nError, "Camera.StartCapture failed.");
                            }
                            for (int i = 0; i < frameCount; i++)
                            {
                                // Uses the public QueueFrame, not QueueFrameInternal as the
                                // one-shot and batch paths do.
                                QueueFrame(m_oFrames[i]);
                            }
                            acquisitionStart.RunCommand();
                        }
                        catch
                        {
                            // Clearing m_oFrames lets a later start run again.
                            m_oFrames = null;
                            ReleaseCapture();
                            throw;
                        }
                    }
                    else
                    {
                        //Set error code
                        int nError = -100; //No frame[] set
                        throw new GARVIDEX.VmbAPINET.VimbaException(nError, "frameCount must be greater than 0.");
                    }
                }
                else
                {
                    // A second start while frames are held throws VmbErrorAcquisitionState and
                    // leaves the running acquisition untouched.
                    int nError = NativeMethods.VmbErrorAcquisitionState; //Acquisition already started
                    throw new GARVIDEX.VmbAPINET.VimbaException(nError, "acquisition already started.");
                }
            }

            ///©<summary>Stops continuous image acquisition.</summary>
            public void StopContinuousImageAcquisition()
            {
                // The flag is cleared under m_pQueueFrameMutex for the length of the stop. The
                // finally block sets it back to true even when the stop throws or acquisition was
                // already stopped.
                NativeMethods.AccessLockLock(m_pQueueFrameMutex);
                m_bAllowQueueFrame = false;
                NativeMethods.AccessLockUnlock(m_pQueueFrameMutex);
                try
                {
                    // Shuts down in the same order as the one-shot path: AcquisitionStop,
                    // EndCapture, FlushQueue, then RevokeAllFrames. m_oFrames is cleared only if
                    // all four succeed.
                    Feature acquisitionStop = this.Features["AcquisitionStop"];
                    if (null != m_oFrames)
                    {
                        acquisitionStop.RunCommand();
                        EndCapture();
                        FlushQueue();
                        RevokeAllFrames();
                        m_oFrames = null;
                        // Requests a collection right after the frame array is released, so the
                        // managed frame buffers can be reclaimed.
                        GC.Collect();
                    }
                    else
                    {
                        int nError = NativeMethods.VmbErrorAcquisitionState; //Acquisition already stopped
                        throw new GARVIDEX.VmbAPINET.VimbaException(nError, "acquisition already stopped.");
                    }
                }
                finally
                {
                    NativeMethods.AccessLockLock(m_pQueueFrameMutex);
                    m_bAllowQueueFrame = true;
                    NativeMethods.AccessLockUnlock(m_pQueueFrameMutex);
                }
            }

            ///©<summary>Converts the current object to a human-readable format.</summary>
            public override string ToString()
            {
                // Name is defined in another part of this partial class.
                return Name;
            }
        }
    }
}
