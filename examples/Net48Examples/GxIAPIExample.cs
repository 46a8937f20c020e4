/*
 * Initialises the GxIAPI factory, searches for devices for up to 1000 ms and prints each one. It
 * then opens the first device by serial number with exclusive access and grabs one image.
 * StartGrab runs before AcquisitionStart, and teardown runs in reverse: the image is destroyed,
 * AcquisitionStop runs, then StopGrab, and the stream and device are closed. Uninit is in finally,
 * so it also runs after the empty-list return or an exception.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GxIAPINET;

namespace Net48Examples
{
    public static class GxIAPIExample
    {
        public static void Run()
        {
            IGXFactory factory = IGXFactory.GetInstance();
            factory.Init();
            try
            {
                List<IGXDeviceInfo> devices = new List<IGXDeviceInfo>();
                factory.UpdateDeviceList(1000, devices);
                foreach (IGXDeviceInfo info in devices)
                    Console.WriteLine("device: " + info.GetDisplayName() + " " + info.GetDeviceClass() + " IP=" + info.GetIP() + " user=" + info.GetUserID());
                if (devices.Count == 0)
                {
                    Console.WriteLine("no device (set GXIAPI_DEVICES)");
                    return;
                }

                IGXDevice device = factory.OpenDeviceBySN(devices[0].GetSN(), GX_ACCESS_MODE.GX_ACCESS_EXCLUSIVE);
                IGXFeatureControl remote = device.GetRemoteFeatureControl();
                Console.WriteLine("PayloadSize: " + remote.GetIntFeature("PayloadSize").GetValue());

                IGXStream stream = device.OpenStream(0);
                stream.StartGrab();
                remote.GetCommandFeature("AcquisitionStart").Execute();
                IImageData image = stream.GetImage(1000);
                int width = image.GetWidth(), height = image.GetHeight();
                // One byte per pixel, so the copy is width * height bytes, e.g. 640x480 copies
                // 307200 bytes. This matches 8-bit frames such as the Mono8 ones the simulation
                // produces.
                byte[] pixels = new byte[width * height];
                Marshal.Copy(image.GetBuffer(), pixels, 0, pixels.Length);
                Console.WriteLine("image " + image.GetFrameID() + ": " + width + "x" + height);
                for (int y = 0; y < Math.Min(3, height); y++)
                    Console.WriteLine("  row " + y + ": " + BitConverter.ToString(pixels, y * width, Math.Min(8, width)));
                image.Destroy();
                remote.GetCommandFeature("AcquisitionStop").Execute();
                stream.StopGrab();
                stream.Close();
                device.Close();
            }
            finally
            {
                factory.Uninit();
            }
        }
    }
}
