using HalconDotNet;
using System;
namespace Common
{
    public abstract class MyBaseCamera
    {
        /// <summary>
        /// The settings the camera was made with; ID selects the camera in StartConnect.
        /// </summary>
        public MyCameraInfo CameraInfo { get; private set; }
        /// <summary>
        /// Raised with each image the camera hands on, on the camera's grab thread.
        /// </summary>
        public event Action<HImage> ImageReceived;
        protected MyBaseCamera(MyCameraInfo cameraInfo)
        {
            CameraInfo = cameraInfo;
        }
        /// <summary>
        /// Applies trigger model, gain and exposure to the connected camera.
        /// </summary>
        public abstract void UpDateCameraInfo(MyCameraInfo cameraInfo);
        protected abstract bool StartConnect();
        protected abstract bool StopConnect();
        protected abstract bool TriggerSoftware();
        public bool Connect()
        {
            return StartConnect();
        }
        public bool Disconnect()
        {
            return StopConnect();
        }
        public bool Trigger()
        {
            return TriggerSoftware();
        }
        protected void SetHImage(HImage hImage)
        {
            ImageReceived?.Invoke(hImage);
        }
    }
}
