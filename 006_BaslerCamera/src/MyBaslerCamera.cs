/*
 * Connects to one Basler camera chosen by serial number and turns each frame it grabs into a
 * HALCON image for the base class. StartConnect finds the matching device and opens it with
 * triggering on and continuous acquisition. It then starts a grab loop that the stream grabber
 * runs itself. UpDateCameraInfo and TriggerSoftware use m_Camera, which only StartConnect assigns,
 * so they need a successful start first. OnImageGrabbed keeps each frame's unmanaged pixel copy in
 * m_UnmanagedPointer, and StopConnect frees it.
 */
using Basler.Pylon;
using Common;
using HalconDotNet;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace BaslerCamera
{
    public class MyBaslerCamera : MyBaseCamera
    {
        /// <summary>
        /// Stays null when no enumerated device matches the serial number.
        /// </summary>
        Camera m_Camera;
        public MyBaslerCamera(MyCameraInfo cameraInfo):base(cameraInfo) 
        {
           
        }
        public override void UpDateCameraInfo(MyCameraInfo cameraInfo)
        {
            // Other trigger models leave the trigger source unchanged.
            switch (cameraInfo.TrigerModel)
            {
             
                case MyTriger.Software:
                    m_Camera.Parameters[PLCamera.TriggerSource].SetValue(PLCamera.TriggerSource.Software);
                    break;
                case MyTriger.Hardware:
                    m_Camera.Parameters[PLCamera.TriggerSource].SetValue(PLCamera.TriggerSource.Line1);
                    break;
                default:
                    break;
            }
            // Models name gain differently, so only the first of GainAbs, Gain and GainRaw that
            // exists is set. If none exists, gain is left alone.
            if (this.m_Camera.Parameters.Contains(PLCamera.GainAbs))
            {
                m_Camera.Parameters[PLCamera.GainAbs].SetValue((double)cameraInfo.Gain);
            }
            else if (this.m_Camera.Parameters.Contains(PLCamera.Gain))
            {
                m_Camera.Parameters[PLCamera.Gain].SetValue((double)cameraInfo.Gain);
            }
            else if (this.m_Camera.Parameters.Contains(PLCamera.GainRaw))
            {
                // GainRaw takes an integer, so Gain is cast to long here.
                m_Camera.Parameters[PLCamera.GainRaw].SetValue((long)cameraInfo.Gain);
            }
            // ExposureTime is used whenever ExposureTimeAbs is absent, without checking that it
            // exists.
            if (this.m_Camera.Parameters.Contains(PLCamera.ExposureTimeAbs))
            {
                m_Camera.Parameters[PLCamera.ExposureTimeAbs].SetValue((double)cameraInfo.ExposeTime);
            }
            else
            {
                m_Camera.Parameters[PLCamera.ExposureTime].SetValue((double)cameraInfo.ExposeTime);
            }
        }
        protected override bool StartConnect()
        {
             m_Camera = null;
            List<ICameraInfo> allCameraInfos = CameraFinder.Enumerate();
            foreach (ICameraInfo cameraInfo in allCameraInfos)
            {
                string string_serialNum = cameraInfo[CameraInfoKey.SerialNumber];
                // Exact string equality against CameraInfo.ID decides the match; the first
                // matching device is taken.
                if (string_serialNum == CameraInfo.ID)
                {
                    m_Camera = new Camera(cameraInfo);
                    break;
                }
            }
            if (m_Camera == null)
            {
                return false;
            }
            // The handler is attached before Open and Start, so the first frame is not missed.
            m_Camera.StreamGrabber.ImageGrabbed += OnImageGrabbed;
            m_Camera.Open();
            // With trigger mode on, frames come only on a trigger from the source chosen in
            // UpDateCameraInfo.
            m_Camera.Parameters[PLCamera.TriggerMode].SetValue(PLCamera.TriggerMode.On);
            m_Camera.Parameters[PLCamera.AcquisitionMode].SetValue(PLCamera.AcquisitionMode.Continuous);
            // The grabber's own thread calls OnImageGrabbed, so SetHImage runs on that thread, one
            // frame at a time in arrival order.
            m_Camera.StreamGrabber.Start(GrabStrategy.OneByOne, GrabLoop.ProvidedByStreamGrabber);
            return true;
        }

        protected override bool StopConnect()
        {
            // The null-conditional calls let stop run even when start found no camera.
            m_Camera?.StreamGrabber.Stop();
            m_Camera?.Close();
            m_Camera?.Dispose();
            // The last frame's pixel copy is released once no more frames can arrive.
            Marshal.FreeHGlobal(m_UnmanagedPointer);
            m_UnmanagedPointer = IntPtr.Zero;
            return true;
        }

        protected override bool TriggerSoftware()
        {
            this.m_Camera.ExecuteSoftwareTrigger();
            return true;
        }
        /// <summary>
        /// The caller owns the returned block and must release it with Marshal.FreeHGlobal.
        /// </summary>
        public static IntPtr Bytes2IntPtr(byte[] bytes)
        {
            // 申请非托管内存
            IntPtr unmanagedPointer = Marshal.AllocHGlobal(bytes.Length);
            // Copy by marshaling
            Marshal.Copy(bytes, 0, unmanagedPointer, bytes.Length);          
            return unmanagedPointer;
        }
        IntPtr m_UnmanagedPointer = IntPtr.Zero;
        private void OnImageGrabbed(Object sender, ImageGrabbedEventArgs e)
        {
            
            // The buffer from the previous frame is released here, when the next frame arrives
            // (or at stop), so a frame's pixel copy stays alive until then; FreeHGlobal on
            // IntPtr.Zero does nothing on the first frame or after an invalid one.
            Marshal.FreeHGlobal(m_UnmanagedPointer);
            m_UnmanagedPointer = IntPtr.Zero;
            try
            {
                IGrabResult grab_result = e.GrabResult;
                if (grab_result.IsValid)
                {
                    HImage hImage = new HImage();
                    // `as` yields null when the pixel data is not a byte array. Reading its Length
                    // then throws, the catch swallows it, and the frame is dropped.
                    byte[] bytes = grab_result.PixelData as byte[];
                    m_UnmanagedPointer = Bytes2IntPtr(bytes);                 
                    // "byte" makes a single 8-bit channel of Width by Height pixels, read from the
                    // unmanaged copy.
                    hImage.GenImage1("byte", grab_result.Width, grab_result.Height, m_UnmanagedPointer);
                    SetHImage(hImage);
                }                
            }
            catch (Exception)
            {
                
            }
            finally
            {
                // The grab result is released here only when it is a clone.
                e.DisposeGrabResultIfClone();
            }
        }

    }
}
