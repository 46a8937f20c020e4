/*
 * Wraps a Vimba camera for display. It opens the camera, configures it and starts continuous
 * acquisition, then turns each received frame into a Gray8 WriteableBitmap that bindings read
 * through imgCam. Frames arrive on the driver's thread; the handler copies the pixels, posts the
 * bitmap write to the UI dispatcher, raises PropertyChanged and returns the frame to the camera.
 * connect must precede disconect, which stops acquisition, detaches the handler and closes the
 * camera. Two wrappers are equal when their Id strings match, and that is how CamFactory finds a
 * camera in its lists.
 */
using GARVIDEX.VmbAPINET;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using System.ComponentModel;
using AForge.Imaging.Filters;

namespace CameraShow
{
    class wCamera : INotifyPropertyChanged, IEquatable<wCamera>
    {
        private int frameCounter = 0;
        /// <summary>
        /// Driver camera; the descriptive properties read through it on every access.
        /// </summary>
        private Camera m_camm;
        private WriteableBitmap cameraImage;
        private BitmapSource cameraProc;

        public event PropertyChangedEventHandler PropertyChanged;

        public wCamera(Camera cam)
        {
            this.m_camm = cam;
            cameraImage = null;
        }

        public void open()
        {
            m_camm.Open(VmbAccessModeType.VmbAccessModeFull);

        }

        public void close()
        {
            m_camm.Close();
        }

        /// <summary>
        /// Configuration failures are swallowed, so acquisition is attempted even when the pixel
        /// format was not set.
        /// </summary>
        public void connect()
        {
            open();

            //Adjusts the GigE packet size and sets the pixel format.
            try
            {
                m_camm.Features["GVSPAdjustPacketSize"].RunCommand();
                // Polls without pause until the command reports completion.
                while (!m_camm.Features["GVSPAdjustPacketSize"].IsCommandDone())
                    ;

                    m_camm.Features["PixelFormat"].StringValue = "Mono8";
                
                
             }
            catch
            {

            }


            /* stream setup*/
            try
            {
                m_camm.OnFrameReceived += new Camera.OnFrameReceivedHandler(m_camm_OnFrameReceived);
                m_camm.StartContinuousImageAcquisition(30);
            }
            catch (Exception e)
            {
                MessageBox.Show("Error: " + e.ToString());
            }
        }

        /// <summary>
        /// If any step throws, a message box is shown and the steps after it do not run.
        /// </summary>
        public void disconect()
        {
            try
            {
                cameraImage = null;
                m_camm.StopContinuousImageAcquisition();
                m_camm.OnFrameReceived -= new Camera.OnFrameReceivedHandler(m_camm_OnFrameReceived);
                close();
            }
            catch (Exception e)
            {
                MessageBox.Show("Error: " + e.ToString());
            }
        }

        /// <summary>
        /// The empty setter lets two-way bindings write to this property without effect.
        /// </summary>
        public String Name
        {
            get { return m_camm.Name; }
            set { }
        }
        /// <summary>
        /// Carries the "Id: " prefix. Equals compares these strings, so the prefix cancels out.
        /// </summary>
        public String Id
        {
            get { return "Id: " + m_camm.Id; }
            set { }
        }
        public String IterfaceID { get { return "Iterface Id: " + m_camm.InterfaceID; } }
        public String InterfaceType { get { return "Iterface type:" + m_camm.InterfaceType.ToString(); } }
        public String Model { get { return "Model: " + m_camm.Model; } }
        public String SerialNumber { get { return "Serial No.: " + m_camm.SerialNumber; } }

        public WriteableBitmap imgCam
        {
            get {
                
                return cameraImage;
                 }
        }

        public BitmapSource procCam
        {
            get
            {
                return cameraProc;

            }
        }

        public void m_camm_OnFrameReceived(Frame fr)
        {
            this.frameCounter = 0;
            int width = (int)fr.Width, height = (int)fr.Height;
            // Frames with zero width are skipped and requeued.
            if (width == 0)
            {
                m_camm.QueueFrame(fr);
                return;
            }

            BitmapPalette pal = BitmapPalettes.WebPalette;
            // The UI write reads a copy, since the frame goes back to the camera below.
            byte[] buffer = (byte[])fr.Buffer.Clone();
            Application.Current.Dispatcher.BeginInvoke(
                new Action(
                    delegate()
                    {

                        try
                        {
                            // Created once, at the size of the first frame after connect.
                            // disconect resets it to null, so the next stream starts with a fresh
                            // bitmap.
                            if (this.cameraImage == null)
                                this.cameraImage = new WriteableBitmap(width, height, 96, 96, PixelFormats.Gray8, pal);

                            var rect = new System.Windows.Int32Rect(0, 0, width, height);
                            // Stride equals width, one byte per Gray8 pixel; a 640-pixel-wide
                            // frame gives 640 bytes per row.
                            this.cameraImage.WritePixels(rect, buffer, width, 0);

                        }
                        catch(Exception e)
                        {
                            close();
                            MessageBox.Show("Error: " + e.ToString());
                        }
                    }
                    )
                );

            // Raised on the driver's thread, possibly before the posted write has run.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("imgCam"));
            }

            // Returns the buffer to the camera; the queued UI write reads its own copy.
            m_camm.QueueFrame(fr);
            return;
        }

        /// <summary>
        /// A null argument gives false; equal Id strings give true regardless of which driver
        /// object each wrapper holds.
        /// </summary>
        public bool Equals(wCamera other)
        {
            return other != null && this.Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as wCamera);
        }
    }
}
