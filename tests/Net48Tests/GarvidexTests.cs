/*
 * Tests for the Vimba-style camera API, run against two cameras described in an environment
 * variable. The constructor sets that variable and starts the system for each test, and Dispose
 * shuts it down again unless the test already did. Most tests open the first camera, which is
 * 32x24 pixels, and then read its features or acquire frames. ImageNumber checks a frame's pixels
 * against the expected pattern, and CheckImage turns a mismatch into a test failure.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using GARVIDEX.VmbAPINET;
using Xunit;

namespace Net48Tests
{
    public class GarvidexTests : IDisposable
    {
        const string First = "DEV_A";
        const string Second = "DEV_B";

        /// <summary>
        /// One system object per test instance; tests reach cameras, interfaces and list-change
        /// events through it.
        /// </summary>
        readonly Vimba vimba = new Vimba();
        /// <summary>
        /// Set by the shutdown test so Dispose does not call Shutdown a second time.
        /// </summary>
        bool shutDown;

        public GarvidexTests()
        {
            // Entries are split by semicolons and fields by commas: Id, Name, Model, SerialNumber,
            // InterfaceID, then WidthxHeight. The startup test reads the first five back. The
            // variable is set before Startup because Startup builds the camera list.
            Environment.SetEnvironmentVariable("GARVIDEX_CAMERAS",
                First + ",Cam A,SIM-100,S100,IF_1,32x24;" + Second + ",Cam B,SIM-200,S200,IF_2,16x8");
            vimba.Startup();
        }

        public void Dispose()
        {
            if (!shutDown)
                vimba.Shutdown();
        }

        Camera OpenFirst()
        {
            // Full access mode; for an id that is not listed this returns null rather than
            // throwing.
            return vimba.OpenCameraByID(First, VmbAccessModeType.VmbAccessModeFull);
        }

        // The frame number if the frame holds the stand-in's image (x + y + frame number), else -1.
        static int ImageNumber(Frame frame)
        {
            // Only the first camera's 32x24 size can pass, so a frame of any other size gives -1
            // without its pixels being read.
            if (frame.Width != 32 || frame.Height != 24)
                return -1;
            // Pixel (0,0) is 0 + 0 + number, so the first byte is the frame number, and every
            // other pixel is checked against it. With number 5, pixel x=3, y=2 must be 10. The
            // byte cast wraps, so with number 250, pixel x=10, y=0 must be 4.
            int number = frame.Buffer[0];
            for (int y = 0; y < 24; y++)
                for (int x = 0; x < 32; x++)
                    if (frame.Buffer[y * 32 + x] != (byte)(x + y + number))
                        return -1;
            return number;
        }

        static int CheckImage(Frame frame)
        {
            int number = ImageNumber(frame);
            Assert.True(number >= 0, "the frame does not hold the camera's image");
            return number;
        }

        [Fact]
        public void StartupListsCamerasAndInterfacesWithTheirIdentities()
        {
            CameraCollection cameras = vimba.Cameras;
            // Both listed cameras appear in entry order, so index 1 is the second entry.
            Assert.Equal(2, cameras.Count);
            Camera second = cameras[1];
            Assert.Equal(new[] { Second, "Cam B", "SIM-200", "S200", "IF_2" },
                new[] { second.Id, second.Name, second.Model, second.SerialNumber, second.InterfaceID });
            Assert.Equal(VmbInterfaceType.VmbInterfaceEthernet, second.InterfaceType);
            int listed = 0;
            // Counting through foreach checks that the enumerator yields the same items as Count
            // reports.
            foreach (Camera camera in cameras)
                listed++;
            Assert.Equal(2, listed);

            InterfaceCollection interfaces = vimba.Interfaces;
            Assert.Equal(2, interfaces.Count);
            Assert.Contains("IF_2", interfaces[1].Name);
            Assert.Contains("IF_1", vimba.OpenInterfaceByID("IF_1").Name);
            // GetInterfaceByID returns null for an unknown id, while OpenInterfaceByID finds a
            // listed one.
            Assert.Null(vimba.GetInterfaceByID("IF_9"));
        }

        [Fact]
        public void OpenCameraByIdOpensAListedCameraAndGivesNullForAnUnknownId()
        {
            Assert.Null(vimba.OpenCameraByID("DEV_UNKNOWN", VmbAccessModeType.VmbAccessModeFull));
            Camera camera = OpenFirst();
            Assert.Equal(First, camera.Id);
            Assert.Equal(32 * 24, camera.Features["PayloadSize"].IntValue);
            camera.Close();
            // After Close, feature reads throw, and the message names the failing Feature.GetValue
            // call.
            VimbaException closed = Assert.Throws<VimbaException>(() => camera.Features["PayloadSize"].IntValue);
            Assert.Contains("Feature.GetValue", closed.Message);
        }

        [Fact]
        public void CameraListObserverAnnouncesEachCameraPluggedInAfterStartup()
        {
            // The count is two because each of the two cameras is announced as plugged in, even
            // though the handler is attached after Startup.
            CountdownEvent pluggedIn = new CountdownEvent(2);
            vimba.OnCameraListChanged += reason =>
            {
                if (reason == VmbUpdateTriggerType.VmbUpdateTriggerPluggedIn)
                    pluggedIn.Signal();
            };
            Assert.True(pluggedIn.Wait(5000), "not every camera was announced");
        }

        [Fact]
        public void FeaturesGivePayloadSizeSetPixelFormatAndRunCommands()
        {
            Camera camera = OpenFirst();
            FeatureCollection features = camera.Features;
            // The camera exposes five features, and PayloadSize comes first. Its value is one byte
            // per pixel: 32 * 24 = 768.
            Assert.Equal(5, features.Count);
            Assert.Equal("PayloadSize", features[0].Name);
            Assert.Equal(32 * 24, features["PayloadSize"].IntValue);
            features["PixelFormat"].StringValue = "Mono8";
            // Mono8 is accepted but Rgb8 is refused with an exception.
            Assert.Throws<VimbaException>(() => features["PixelFormat"].StringValue = "Rgb8");
            features["GVSPAdjustPacketSize"].RunCommand();
            Assert.True(features["GVSPAdjustPacketSize"].IsCommandDone());
            Assert.Throws<VimbaException>(() => features["NoSuchFeature"]);
        }

        [Fact]
        public void AcquireSingleImageFillsTheFrameWithTheCamerasImage()
        {
            Camera camera = OpenFirst();
            Frame frame = null;
            // The frame starts as null and is filled in through the ref parameter.
            camera.AcquireSingleImage(ref frame, 5000);
            CheckImage(frame);
        }

        [Fact]
        public void AcquireMultipleImagesFillsEveryFrameStrictAndLenient()
        {
            Camera camera = OpenFirst();
            Frame[] frames = new Frame[3];
            camera.AcquireMultipleImages(ref frames, 5000);
            // Three distinct numbers show that each frame holds its own image rather than a
            // repeated one.
            Assert.Equal(3, new[] { CheckImage(frames[0]), CheckImage(frames[1]), CheckImage(frames[2]) }.Distinct().Count());

            Frame[] more = new Frame[2];
            int completed = -1;
            // This overload reports how many frames completed. It starts at -1 so the test can
            // tell it was written.
            camera.AcquireMultipleImages(ref more, 5000, ref completed);
            Assert.Equal(2, completed);
            Assert.NotEqual(CheckImage(more[0]), CheckImage(more[1]));

            Frame[] none = new Frame[0];
            // An empty frame array is rejected with return code -100.
            Assert.Equal(-100, Assert.Throws<VimbaException>(() => camera.AcquireMultipleImages(ref none, 5000)).ReturnCode);
        }

        [Fact]
        public void ContinuousAcquisitionDeliversRequeuedFramesAndRefusesASecondStartOrStop()
        {
            Camera camera = OpenFirst();
            BlockingCollection<int> numbers = new BlockingCollection<int>();
            // The handler records each frame's number and queues the frame again, so acquisition
            // goes on beyond the two initial frames.
            camera.OnFrameReceived += frame =>
            {
                numbers.Add(ImageNumber(frame));
                camera.QueueFrame(frame);
            };
            camera.StartContinuousImageAcquisition(2);
            // A second start while acquiring is refused with -102.
            Assert.Equal(-102, Assert.Throws<VimbaException>(() => camera.StartContinuousImageAcquisition(2)).ReturnCode);
            // Two frames are queued: a third and fourth frame come only through QueueFrame in the handler.
            for (int i = 0; i < 4; i++)
            {
                int number;
                Assert.True(numbers.TryTake(out number, 5000), "frame " + i + " did not arrive");
                Assert.True(number >= 0, "frame " + i + " does not hold the camera's image");
            }
            camera.StopContinuousImageAcquisition();
            // A second stop after acquisition has ended is also refused with -102.
            Assert.Equal(-102, Assert.Throws<VimbaException>(() => camera.StopContinuousImageAcquisition()).ReturnCode);

            // a start refused by a camera that already acquires leaves the next start free
            camera.Features["AcquisitionStart"].RunCommand();
            Assert.Equal(-102, Assert.Throws<VimbaException>(() => camera.StartContinuousImageAcquisition(2)).ReturnCode);
            camera.Features["AcquisitionStop"].RunCommand();
            // After AcquisitionStop, a normal start and stop succeed again.
            camera.StartContinuousImageAcquisition(2);
            camera.StopContinuousImageAcquisition();
            camera.Close();
        }

        [Fact]
        public void ShutdownEndsTheSystemAndItsAnnouncements()
        {
            bool heard = false;
            vimba.OnCameraListChanged += reason => heard = true;
            vimba.Shutdown();
            shutDown = true;
            Assert.Throws<VimbaException>(() => vimba.Cameras);
            // The pause leaves time for a late list-change event to arrive before the test checks
            // that none did.
            Thread.Sleep(200);
            Assert.False(heard);
        }
    }
}
