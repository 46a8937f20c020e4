/*
 * Tests MyBaslerCamera against cameras described in the BASLER_CAMERAS variable, each given as a
 * serial and a size. Connected subscribes a BlockingCollection to ImageReceived before connecting
 * and then reapplies the camera's own settings. Next waits up to two seconds for each image, so
 * the tests can count frames and look at their pixels.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using BaslerCamera;
using Common;
using HalconDotNet;
using Xunit;

namespace Net48Tests
{
    public class BaslerCameraTests
    {
        const string Listed = "23000001";

        public BaslerCameraTests()
        {
            // Set for each test, since xUnit builds a new instance each time. Listed is the second
            // entry, 8 by 4, so the tests can show that the serial picks the entry rather than the
            // first one being used.
            Environment.SetEnvironmentVariable("BASLER_CAMERAS", "23000002:4x4;" + Listed + ":8x4");
        }

        static MyCameraInfo Info(MyTriger triger, float exposeTime)
        {
            return new MyCameraInfo { ID = Listed, TrigerModel = triger, Gain = 0, ExposeTime = exposeTime };
        }

        static BlockingCollection<HImage> Connected(MyBaslerCamera camera)
        {
            BlockingCollection<HImage> images = new BlockingCollection<HImage>();
            // Subscribing before Connect means no frame can arrive unseen.
            camera.ImageReceived += images.Add;
            Assert.True(camera.Connect());
            camera.UpDateCameraInfo(camera.CameraInfo);
            return images;
        }

        static HImage Next(BlockingCollection<HImage> images)
        {
            HImage image;
            Assert.True(images.TryTake(out image, 2000), "no image arrived");
            return image;
        }

        [Fact]
        public void ConnectFindsAListedSerialOnly()
        {
            MyBaslerCamera camera = new MyBaslerCamera(Info(MyTriger.Software, 1000));
            Assert.True(camera.Connect());
            camera.Disconnect();
            MyCameraInfo unknown = Info(MyTriger.Software, 1000);
            unknown.ID = "99999999";
            Assert.False(new MyBaslerCamera(unknown).Connect());
        }

        [Fact]
        public void SoftwareTriggerHandsOneImageOnPerTrigger()
        {
            MyBaslerCamera camera = new MyBaslerCamera(Info(MyTriger.Software, 1000));
            BlockingCollection<HImage> images = Connected(camera);
            camera.Trigger();
            camera.Trigger();
            HImage first = Next(images);
            HImage second = Next(images);
            // 200 ms without a third image shows that each trigger gives exactly one image.
            Assert.False(images.TryTake(out _, 200));
            camera.Disconnect();
            // the second listed camera is chosen, with its size, and each frame is a new one
            Assert.Equal(8, first.Width);
            Assert.Equal(4, first.Height);
            // Differing pixels show that each trigger makes a new frame rather than repeating the
            // last one.
            Assert.NotEqual(first.Pixels, second.Pixels);
        }

        [Fact]
        public void UpDateCameraInfoAppliesTheExposureItIsGiven()
        {
            MyBaslerCamera camera = new MyBaslerCamera(Info(MyTriger.Software, 4000));
            BlockingCollection<HImage> images = Connected(camera);
            camera.Trigger();
            // The pixel sum serves as brightness, so after the exposure drops from 4000 to 1000
            // the next frame must be darker.
            int bright = Next(images).Pixels.Sum(p => p);
            camera.UpDateCameraInfo(Info(MyTriger.Software, 1000));
            camera.Trigger();
            int dark = Next(images).Pixels.Sum(p => p);
            camera.Disconnect();
            Assert.True(dark < bright, dark + " >= " + bright);
        }

        [Fact]
        public void HardwareTriggerIgnoresSoftwareTrigger()
        {
            MyBaslerCamera camera = new MyBaslerCamera(Info(MyTriger.Hardware, 1000));
            BlockingCollection<HImage> images = Connected(camera);
            camera.Trigger();
            // In hardware trigger mode the software trigger is expected to produce no image.
            Assert.False(images.TryTake(out _, 200));
            camera.Disconnect();
        }

        [Fact]
        public void DisconnectStopsDelivery()
        {
            MyBaslerCamera camera = new MyBaslerCamera(Info(MyTriger.Software, 1000));
            BlockingCollection<HImage> images = Connected(camera);
            Assert.True(camera.Disconnect());
            camera.Trigger();
            Assert.False(images.TryTake(out _, 200));
        }
    }
}
