/*
 * Starts Vimba and prints every listed camera. It then opens the first camera with full access,
 * acquires one frame with a 2000 ms timeout, prints the first two rows of buffer bytes and closes
 * the camera. Shutdown sits in finally, so it also runs after the empty-list return or an
 * exception.
 */
using System;
using System.Linq;
using GARVIDEX.VmbAPINET;

namespace Net48Examples
{
    public static class GarvidexExample
    {
        public static void Run()
        {
            Vimba vimba = new Vimba();
            vimba.Startup();
            try
            {
                CameraCollection cameras = vimba.Cameras;
                foreach (Camera listed in cameras)
                    Console.WriteLine("camera " + listed.Id + ": " + listed.Name + ", " + listed.Model + ", serial " + listed.SerialNumber + ", interface " + listed.InterfaceID);
                if (cameras.Count == 0)
                {
                    Console.WriteLine("no camera listed (set GARVIDEX_CAMERAS, e.g. DEV_1,Sim Cam 1,SIM-100,S1001,IF_1,8x4)");
                    return;
                }
                Camera camera = vimba.OpenCameraByID(cameras[0].Id, VmbAccessModeType.VmbAccessModeFull);
                Frame frame = null;
                camera.AcquireSingleImage(ref frame, 2000);
                Console.WriteLine("image " + frame.Width + "x" + frame.Height + ", first row: " + string.Join(" ", frame.Buffer.Take((int)frame.Width)));
                // Reads the buffer as rows of Width bytes. Skipping Width bytes lands on the start
                // of the second row, e.g. with width 8 the output is bytes 8 to 15.
                Console.WriteLine("second row: " + string.Join(" ", frame.Buffer.Skip((int)frame.Width).Take((int)frame.Width)));
                camera.Close();
            }
            finally
            {
                vimba.Shutdown();
            }
        }
    }
}
