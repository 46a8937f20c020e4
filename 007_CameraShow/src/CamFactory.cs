/*
 * Tracks the cameras the Vimba driver reports in two lists, available (connCams) and streaming
 * (viewedCams), and moves each camera between them as it is connected or disconnected. The
 * constructor starts the driver and, when given a handler, subscribes to plug events. Each plug
 * event refreshes the lists and then invokes the handler, and connect and disconnect invoke it
 * too. The handler may run on the driver's thread, so list changes take the lock on connCams.
 * endDriver nulls the driver handle, so it must come after every other call, since updateCameras
 * reads the driver's camera collection.
 */
using GARVIDEX.VmbAPINET;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CameraShow
{
    class CamFactory
    {
        /// <summary>
        /// Cameras reported by the driver that are not streaming; this object also serves as the
        /// lock for both lists.
        /// </summary>
        private List<wCamera> connCams;
        /// <summary>
        /// Cameras currently streaming. A camera sits in at most one of the two lists, because each
        /// move removes before it adds and updateCameras skips cameras found in either list.
        /// </summary>
        private List<wCamera> viewedCams;

        /// <summary>
        /// Driver handle; it is null after endDriver or after a failed setup.
        /// </summary>
        private Vimba sys = null;
        private CameraListChangedHandler m_CameraListChangedHandler = null;

        public CamFactory(CameraListChangedHandler cameraListChangedHandler)
        {
            Vimba loadSys = new Vimba();
            loadSys.Startup();
            this.sys = loadSys; 

            connCams = new List<wCamera>();
            viewedCams = new List<wCamera>();

            // Stays true if anything in the try block throws, so the finally block shuts the
            // driver down again while the exception still propagates.
            bool setupFailed = true;

            try
            {
                // With a null handler no plug event is subscribed, so the lists change only
                // through explicit calls.
                if (null != cameraListChangedHandler)
                {
                    loadSys.OnCameraListChanged += new Vimba.OnCameraListChangeHandler(OnCameraListChange);
                    m_CameraListChangedHandler = cameraListChangedHandler;
                }
                setupFailed = false;
            }
            finally
            {
                if (setupFailed == true)
                {
                    ReleaseVimba();
                }
            }
        }

        /// <summary>
        /// Only plug-in and plug-out reasons are handled; both rerun updateCameras before the
        /// handler is told, and other reasons are ignored.
        /// </summary>
        private void OnCameraListChange(VmbUpdateTriggerType reason)
        {
            switch (reason)
            {
                case VmbUpdateTriggerType.VmbUpdateTriggerPluggedIn:
                case VmbUpdateTriggerType.VmbUpdateTriggerPluggedOut:
                    {
                        this.updateCameras();
                        if (null != m_CameraListChangedHandler)
                        {
                            m_CameraListChangedHandler(this, EventArgs.Empty);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Adds each reported camera that is in neither list, comparing by Id through
        /// wCamera.Equals, so a repeated call adds no duplicates. It only adds; a camera the driver
        /// no longer reports stays where it is.
        /// </summary>
        public void updateCameras()
        {
            CameraCollection cameras = sys.Cameras;

            // The driver's thread and the UI thread both change the lists, one at a time.
            lock (connCams)
            {
                foreach (Camera camera in cameras)
                {
                    if ((!viewedCams.Contains(new wCamera(camera))) && (!connCams.Contains(new wCamera(camera))))
                    {
                        connCams.Add(new wCamera(camera));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the list itself rather than a copy, so later moves show through it.
        /// </summary>
        public List<wCamera> getConnectedList()
        {
            return connCams;
        }

        public List<wCamera> getViewedList()
        {
            return viewedCams;
        }

        /// <summary>
        /// Moves the camera from available to streaming only if it is available, yet it always
        /// notifies and always starts streaming. The handler runs before connect, so a listener
        /// sees the new lists before the first frame arrives.
        /// </summary>
        public void connect(ref wCamera toBeConn)
        {
            lock (connCams)
            {
                if (connCams.Contains(toBeConn))
                {
                    connCams.Remove(toBeConn);
                    viewedCams.Add(toBeConn);
                }
            }

            if (null != m_CameraListChangedHandler)
            {
                m_CameraListChangedHandler(this, EventArgs.Empty);
            }

            //starts camera streaming
            toBeConn.connect();
        }

        /// <summary>
        /// Streaming is stopped before the camera moves back to available. A camera that is not in
        /// the streaming list only triggers the notification.
        /// </summary>
        public void disconnect(ref wCamera toBeDiss)
        {
            if (viewedCams.Contains(toBeDiss))
            {
                toBeDiss.disconect();
                lock (connCams)
                {
                    viewedCams.Remove(toBeDiss);
                    connCams.Add(toBeDiss);
                }
            }

            if (null != m_CameraListChangedHandler)
            {
                m_CameraListChangedHandler(this, EventArgs.Empty);
            }

        }


        /// <summary>
        /// The nested finally blocks make each step run even if an earlier one throws: release the
        /// cameras, detach the plug handler, clear the handler, shut the driver down, then null the
        /// handle.
        /// </summary>
        private void ReleaseVimba()
        {
            if (null != sys)
            {
                try
                {
                    try
                    {
                        try
                        {
                            ReleaseAllCams();
                        }
                        finally
                        {
                            //Detach camera list changed handler
                            if (null != m_CameraListChangedHandler)
                            {
                                // A new delegate over the same method removes the earlier
                                // subscription, because delegates compare by target and method.
                                sys.OnCameraListChanged -= new Vimba.OnCameraListChangeHandler(OnCameraListChange);
                            }
                        }
                    }
                    finally
                    {
                        m_CameraListChangedHandler = null;
                        sys.Shutdown();
                    }
                }
                finally
                {
                    sys = null;
                }
            }
        }

        private void ReleaseAllCams()
        {
            return;
        }

        /// <summary>
        /// Shuts the driver down without touching the lists or the plug handler.
        /// </summary>
        public void endDriver()
        {
            sys.Shutdown();
            this.sys = null;
        }

        /// <summary>
        /// Signature of the callback given to the constructor; sender is this factory.
        /// </summary>
        public delegate void CameraListChangedHandler(object sender, EventArgs args);
    }
}
