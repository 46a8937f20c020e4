/*
 * Takes the first camera that CameraFinder lists and connects a MyBaslerCamera to it with software
 * triggering, gain 6 and exposure 2000. It fires two software triggers, prints each image that
 * arrives, then disconnects. Images reach the loop through the ImageReceived event and a blocking
 * collection, so the loop ends once no image has arrived for 1000 ms.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Basler.Pylon;
using BaslerCamera;
using Common;
using HalconDotNet;

namespace Net48Examples
{
    public static class BaslerExample
    {
        public static void Run()
        {
            ICameraInfo listed = CameraFinder.Enumerate().FirstOrDefault();
            // An empty list gives null here, for example when BASLER_CAMERAS is unset or empty.
            if (listed == null)
            {
                Console.WriteLine("no camera listed (set BASLER_CAMERAS, e.g. 23000001:8x4)");
                return;
            }
            MyCameraInfo info = new MyCameraInfo { ID = listed[CameraInfoKey.SerialNumber], TrigerModel = MyTriger.Software, Gain = 6, ExposeTime = 2000 };
            MyBaslerCamera camera = new MyBaslerCamera(info);
            BlockingCollection<HImage> images = new BlockingCollection<HImage>();
            camera.ImageReceived += images.Add;
            Console.WriteLine("connect " + info.ID + ": " + camera.Connect());
            camera.UpDateCameraInfo(info);
            camera.Trigger();
            camera.Trigger();
            HImage image;
            while (images.TryTake(out image, 1000))
            {
                Console.WriteLine("image " + image.Width + "x" + image.Height + ", first row: " + string.Join(" ", image.Pixels.Take(image.Width)));
            }
            Console.WriteLine("disconnect: " + camera.Disconnect());
        }
    }
}
