// Stand-in for the camera maker's camera and stream grabber (Basler.Pylon): a simulated camera that takes
// one frame per software trigger while its trigger source is Software; pixel (x, y) of frame n is
// ((x + y + n) % 32) * ExposureTime / 1000 * 10^(Gain / 20), clipped to 255.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Basler.Pylon
{
    /// <summary>
    /// Only OneByOne exists here, while Pylon's GrabStrategy also offers strategies such as
    /// LatestImages and LatestImageOnly.
    /// </summary>
    public enum GrabStrategy { OneByOne }

    /// <summary>
    /// Only ProvidedByStreamGrabber exists here, while Pylon also has ProvidedByUser; Start ignores
    /// both arguments anyway.
    /// </summary>
    public enum GrabLoop { ProvidedByStreamGrabber }

    public interface IGrabResult
    {
        bool IsValid { get; }
        int Width { get; }
        int Height { get; }
        object PixelData { get; }
    }

    internal class GrabResult : IGrabResult
    {
        public GrabResult(int width, int height, byte[] pixels)
        {
            Width = width;
            Height = height;
            PixelData = pixels;
        }

        public bool IsValid { get { return PixelData != null; } }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public object PixelData { get; private set; }
    }

    public class ImageGrabbedEventArgs : EventArgs
    {
        internal ImageGrabbedEventArgs(IGrabResult grabResult) { GrabResult = grabResult; }

        public IGrabResult GrabResult { get; private set; }

        // The simulated grab results are never clones and hold no buffers of their own.
        public void DisposeGrabResultIfClone() { }
    }

    public class StreamGrabber
    {
        BlockingCollection<IGrabResult> m_frames;
        Thread m_thread;

        public event EventHandler<ImageGrabbedEventArgs> ImageGrabbed;

        public bool IsGrabbing { get { return m_thread != null; } }

        // Frames are handed on in order on the grabber's own thread.
        public void Start(GrabStrategy strategy, GrabLoop grabLoop)
        {
            BlockingCollection<IGrabResult> frames = new BlockingCollection<IGrabResult>();
            m_frames = frames;
            m_thread = new Thread(() =>
            {
                foreach (IGrabResult frame in frames.GetConsumingEnumerable())
                {
                    EventHandler<ImageGrabbedEventArgs> handler = ImageGrabbed;
                    if (handler != null) handler(this, new ImageGrabbedEventArgs(frame));
                }
            });
            m_thread.IsBackground = true;
            m_thread.Start();
        }

        public void Stop()
        {
            if (m_thread == null) return;
            m_frames.CompleteAdding();
            if (m_thread != Thread.CurrentThread) m_thread.Join();
            m_thread = null;
        }

        internal void Deliver(IGrabResult frame) { m_frames.Add(frame); }
    }

    public class Camera : IDisposable
    {
        readonly SimulatedCameraInfo m_info;
        bool m_open;
        long m_frameNumber;

        public Camera(ICameraInfo cameraInfo)
        {
            // The cast throws for any camera info that is not a SimulatedCameraInfo, unlike Pylon,
            // which takes any ICameraInfo.
            m_info = (SimulatedCameraInfo)cameraInfo;
            Parameters = new ParameterCollection();
            StreamGrabber = new StreamGrabber();
        }

        public ParameterCollection Parameters { get; private set; }
        public StreamGrabber StreamGrabber { get; private set; }

        /// <summary>
        /// Open only sets a flag, so no device is connected, and it cannot fail as Pylon's Open
        /// can.
        /// </summary>
        public void Open() { m_open = true; }

        public void Close()
        {
            StreamGrabber.Stop();
            m_open = false;
        }

        public void Dispose() { Close(); }

        public void ExecuteSoftwareTrigger()
        {
            if (!m_open || !StreamGrabber.IsGrabbing
                || Parameters[PLCamera.TriggerSource].GetValue() != PLCamera.TriggerSource.Software)
            {
                return;
            }
            double level = Parameters[PLCamera.ExposureTime].GetValue() / 1000.0
                * Math.Pow(10.0, Parameters[PLCamera.Gain].GetValue() / 20.0);
            long frameNumber = m_frameNumber++;
            byte[] pixels = new byte[m_info.Width * m_info.Height];
            for (int y = 0; y < m_info.Height; y++)
            {
                for (int x = 0; x < m_info.Width; x++)
                {
                    pixels[y * m_info.Width + x] = (byte)Math.Min(255.0, ((x + y + frameNumber) % 32) * level);
                }
            }
            StreamGrabber.Deliver(new GrabResult(m_info.Width, m_info.Height, pixels));
        }
    }
}
