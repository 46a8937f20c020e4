/*
 * Tests for the GxIAPINET-style factory API, run against the devices listed in the GXIAPI_DEVICES
 * environment variable. Each entry holds serial number, MAC, IP, user ID, model and WidthxHeight,
 * and an empty MAC and IP mark the USB device. The constructor sets the variable and calls Init,
 * and Dispose calls Uninit, so each test starts from a fresh enumeration. Tests open devices
 * through Open, which refreshes the device list before opening by serial number. They cover
 * enumeration, opening by each kind of identity, typed features and feature callbacks, streaming
 * by callback and by polling, offline notification, config file export and import, image-process
 * settings and GigE IP commands. Two tests change the environment variable while they run to alter
 * what the next enumeration sees.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using GxIAPINET;
using Xunit;

namespace Net48Tests
{
    public class GxIAPINETTests : IDisposable
    {
        // One device per test, so the state one test leaves does not reach another.
        private const string Listed = "T4A001,00:0C:29:04:00:01,10.4.1.11,alpha,SimGEV,40x30;T4C003,,,gamma,SimU3V,32x16;"
            + "T4S005,00:0C:29:04:00:05,10.4.1.15,sigma,SimGEV,16x8;T4D004,00:0C:29:04:00:04,10.4.1.14,delta,SimGEV,8x8;"
            + "T4K006,00:0C:29:04:00:06,10.4.1.16,kappa,SimGEV,8x8";
        /// <summary>
        /// The factory instance comes from GetInstance and is set up and torn down around each test
        /// by Init and Uninit.
        /// </summary>
        private readonly IGXFactory m_objFactory = IGXFactory.GetInstance();

        public GxIAPINETTests()
        {
            Environment.SetEnvironmentVariable("GXIAPI_DEVICES", Listed);
            m_objFactory.Init();
        }

        public void Dispose()
        {
            m_objFactory.Uninit();
        }

        /// <summary>
        /// Returns null when no entry has that serial number, because List.Find gives the default
        /// value on no match.
        /// </summary>
        private static IGXDeviceInfo Find(List<IGXDeviceInfo> listInfo, string strSN)
        {
            return listInfo.Find(objInfo => objInfo.GetSN() == strSN);
        }

        private IGXDevice Open(string strSN)
        {
            // Refreshes the enumeration before every open. The filled info list is thrown away;
            // only the open by serial number matters here.
            m_objFactory.UpdateDeviceList(200, new List<IGXDeviceInfo>());
            return m_objFactory.OpenDeviceBySN(strSN, GX_ACCESS_MODE.GX_ACCESS_EXCLUSIVE);
        }

        [Fact]
        public void UpdateDeviceListsGiveTheListedDevicesWithTheirInfo()
        {
            // Both enumeration calls must report the same five devices with the same details.
            foreach (bool bAll in new[] { false, true })
            {
                List<IGXDeviceInfo> listInfo = new List<IGXDeviceInfo>();
                if (bAll)
                    m_objFactory.UpdateAllDeviceList(200, listInfo);
                else
                    m_objFactory.UpdateDeviceList(200, listInfo);
                Assert.Equal(5, listInfo.Count);
                IGXDeviceInfo objGigE = Find(listInfo, "T4A001");
                Assert.Equal(new[] { "00:0C:29:04:00:01", "10.4.1.11", "alpha", "SimGEV" }, new[] { objGigE.GetMAC(), objGigE.GetIP(), objGigE.GetUserID(), objGigE.GetModelName() });
                Assert.Equal(GX_DEVICE_CLASS_LIST.GX_DEVICE_CLASS_GEV, objGigE.GetDeviceClass());
                Assert.Equal(GX_ACCESS_STATUS.GX_ACCESS_STATUS_READWRITE, objGigE.GetAccessStatus());
                // T4C003 has empty MAC and IP fields and is reported as a U3V device while keeping
                // its user ID.
                IGXDeviceInfo objUsb = Find(listInfo, "T4C003");
                Assert.Equal(GX_DEVICE_CLASS_LIST.GX_DEVICE_CLASS_U3V, objUsb.GetDeviceClass());
                Assert.Equal("gamma", objUsb.GetUserID());
            }
        }

        [Fact]
        public void OpenByIpMacSnAndUserIdOpensThatDeviceAndAnUnknownOneThrows()
        {
            // The list is refreshed once, and then each opener is tried in turn. Each one closes
            // the device before the next opener runs.
            m_objFactory.UpdateDeviceList(200, new List<IGXDeviceInfo>());
            foreach (Func<IGXDevice> funOpen in new Func<IGXDevice>[] {
                () => m_objFactory.OpenDeviceByIP("10.4.1.11", GX_ACCESS_MODE.GX_ACCESS_EXCLUSIVE),
                () => m_objFactory.OpenDeviceByMAC("00:0C:29:04:00:01", GX_ACCESS_MODE.GX_ACCESS_EXCLUSIVE),
                () => m_objFactory.OpenDeviceBySN("T4A001", GX_ACCESS_MODE.GX_ACCESS_EXCLUSIVE),
                () => m_objFactory.OpenDeviceByUserID("alpha", GX_ACCESS_MODE.GX_ACCESS_EXCLUSIVE) })
            {
                IGXDevice objDevice = funOpen();
                // Every form of identity must resolve to T4A001, and this is confirmed through its
                // serial-number feature.
                Assert.Equal("T4A001", objDevice.GetRemoteFeatureControl().GetStringFeature("DeviceSerialNumber").GetValue());
                objDevice.Close();
            }
            Assert.Throws<CGalaxyException>(() => m_objFactory.OpenDeviceBySN("NOPE", GX_ACCESS_MODE.GX_ACCESS_EXCLUSIVE));
        }

        [Fact]
        public void FeaturesOfEachKindAreReadAndWritten()
        {
            // T4C003 is 32x16, so Width's maximum is 32.
            IGXFeatureControl objControl = Open("T4C003").GetRemoteFeatureControl();
            IIntFeature objWidth = objControl.GetIntFeature("Width");
            Assert.Equal(new long[] { 1, 32 }, new[] { objWidth.GetMin(), objWidth.GetMax() });
            objWidth.SetValue(20);
            // PayloadSize follows Width times Height: with Width 20 and Height 16 it reads 320.
            Assert.Equal(20 * objControl.GetIntFeature("Height").GetValue(), objControl.GetIntFeature("PayloadSize").GetValue());
            objControl.GetFloatFeature("AcquisitionFrameRate").SetValue(50.5);
            Assert.Equal(50.5, objControl.GetFloatFeature("AcquisitionFrameRate").GetValue());
            IEnumFeature objTriggerMode = objControl.GetEnumFeature("TriggerMode");
            Assert.Equal(new List<string> { "Off", "On" }, objTriggerMode.GetEnumEntryList());
            objTriggerMode.SetValue("On");
            Assert.Equal("On", objTriggerMode.GetValue());
            objControl.GetBoolFeature("ReverseX").SetValue(true);
            Assert.True(objControl.GetBoolFeature("ReverseX").GetValue());
            objControl.GetStringFeature("DeviceUserID").SetValue("gamma2");
            Assert.Equal("gamma2", objControl.GetStringFeature("DeviceUserID").GetValue());
            Assert.Equal(GX_FEATURE_TYPE.GX_FEATURE_COMMAND, objControl.GetFeatureType("TriggerSoftware"));
            objControl.GetCommandFeature("TriggerSoftware").Execute();
            IRegisterFeature objLUT = objControl.GetRegisterFeature("LUTValueAll");
            // The buffer length comes from the feature itself. Bytes are filled with 255 - index,
            // which wraps past 255, and are then read back into a second array for comparison.
            byte[] arrLUT = new byte[objLUT.GetLength()];
            for (int nIndex = 0; nIndex < arrLUT.Length; nIndex++)
                arrLUT[nIndex] = (byte)(255 - nIndex);
            objLUT.SetBuffer(arrLUT);
            byte[] arrRead = new byte[arrLUT.Length];
            objLUT.GetBuffer(arrRead);
            Assert.Equal(arrLUT, arrRead);
        }

        [Fact]
        public void WrongFeatureWritesThrowAndACallbackFiresOnEachChangeUntilUnregistered()
        {
            IGXFeatureControl objControl = Open("T4C003").GetRemoteFeatureControl();
            // 33 is above Width's maximum of 32, so the write is refused.
            Assert.Throws<CGalaxyException>(() => objControl.GetIntFeature("Width").SetValue(33));
            Assert.Throws<CGalaxyException>(() => objControl.GetEnumFeature("TriggerMode").SetValue("Sometimes"));
            // PayloadSize is derived from Width and Height, and writing it throws.
            Assert.Throws<CGalaxyException>(() => objControl.GetIntFeature("PayloadSize").SetValue(1));
            // ReverseX is a bool feature, so asking for it as an int throws.
            Assert.Throws<CGalaxyException>(() => objControl.GetIntFeature("ReverseX"));
            Assert.False(objControl.IsImplemented("Gain"));
            // Gain is not implemented on this device, so fetching it throws.
            Assert.Throws<CGalaxyException>(() => objControl.GetFloatFeature("Gain"));

            List<string> listChanged = new List<string>();
            // The callback receives the user object, here the list, and the feature name. Only the
            // write of 10 is recorded, because the callback is unregistered before the write of
            // 12.
            GX_FEATURE_CALLBACK_HANDLE hCallback = objControl.RegisterFeatureCallback("Height", listChanged, (objUser, strName) => ((List<string>)objUser).Add(strName));
            objControl.GetIntFeature("Height").SetValue(10);
            objControl.UnregisterFeatureCallback(hCallback);
            objControl.GetIntFeature("Height").SetValue(12);
            Assert.Equal(new List<string> { "Height" }, listChanged);
        }

        /// <summary>
        /// Checks success status and size, then copies Width*Height bytes from the unmanaged
        /// buffer, one byte per pixel. Each pixel must equal x + y + frame ID truncated to a byte:
        /// with frame ID 3, pixel x=2, y=1 must be 6.
        /// </summary>
        private static void AssertComputedImage(IImageData objImage, int nWidth, int nHeight)
        {
            Assert.Equal(GX_FRAME_STATUS_LIST.GX_FRAME_STATUS_SUCCESS, objImage.GetStatus());
            Assert.Equal(new[] { nWidth, nHeight }, new[] { objImage.GetWidth(), objImage.GetHeight() });
            byte[] arrPixel = new byte[nWidth * nHeight];
            Marshal.Copy(objImage.GetBuffer(), arrPixel, 0, arrPixel.Length);
            for (int y = 0; y < nHeight; y++)
                for (int x = 0; x < nWidth; x++)
                    Assert.Equal((byte)((ulong)(x + y) + objImage.GetFrameID()), arrPixel[y * nWidth + x]);
        }

        [Fact]
        public void StreamDeliversImagesByCaptureCallbackAndByGetImage()
        {
            IGXDevice objDevice = Open("T4S005");
            // The device's AcquisitionStart command is run before the stream is opened and
            // grabbing starts.
            objDevice.GetRemoteFeatureControl().GetCommandFeature("AcquisitionStart").Execute();
            IGXStream objStream = objDevice.OpenStream(0);
            Exception objFailure = null;
            ManualResetEvent objCaptured = new ManualResetEvent(false);
            // A failed assertion inside the callback is stored rather than thrown, and the event
            // is set in every case. The test thread then reports the failure at Assert.Null
            // instead of just timing out.
            objStream.RegisterCaptureCallback(null, (objUser, objImage) =>
            {
                try { AssertComputedImage(objImage, 16, 8); }
                catch (Exception objException) { objFailure = objException; }
                objCaptured.Set();
            });
            objStream.StartGrab();
            Assert.True(objCaptured.WaitOne(2000));
            // Grabbing stops and the callback is removed before the polling half of the test.
            objStream.StopGrab();
            objStream.UnregisterCaptureCallback();
            Assert.Null(objFailure);

            objStream.StartGrab();
            // This time the image is polled rather than pushed, and Destroy releases it after the
            // check.
            IImageData objImageData = objStream.GetImage(2000);
            AssertComputedImage(objImageData, 16, 8);
            objImageData.Destroy();
            objStream.StopGrab();
            // With grabbing stopped, GetImage fails, and the test expects error code -14.
            CGalaxyException objTimeout = Assert.Throws<CGalaxyException>(() => objStream.GetImage(50));
            Assert.Equal(-14, objTimeout.GetErrorCode());
            objDevice.Close();
        }

        [Fact]
        public void OfflineCallbackFiresWhenTheDeviceIsUnplugged()
        {
            IGXDevice objDevice = Open("T4D004");
            ManualResetEvent objOffline = new ManualResetEvent(false);
            objDevice.RegisterDeviceOfflineCallback(objOffline, objUser => ((ManualResetEvent)objUser).Set());
            // While the device is still listed, the offline callback must not fire.
            Assert.False(objOffline.WaitOne(50));
            // Renaming the serial number removes T4D004 from the variable, and the open device
            // must be reported offline within two seconds.
            Environment.SetEnvironmentVariable("GXIAPI_DEVICES", Listed.Replace("T4D004,", "XXXXXX,"));
            Assert.True(objOffline.WaitOne(2000));
        }

        [Fact]
        public void ExportedConfigImportedIntoAChangedDeviceRestoresItsValues()
        {
            IGXDevice objDevice = Open("T4K006");
            IGXFeatureControl objControl = objDevice.GetRemoteFeatureControl();
            // A unique temp file name keeps runs from sharing a config file.
            string strPath = Path.Combine(Path.GetTempPath(), "gxiapi-" + Guid.NewGuid() + ".txt");
            objControl.GetIntFeature("Width").SetValue(6);
            objControl.GetEnumFeature("TriggerMode").SetValue("On");
            objDevice.ExportConfigFile(strPath);
            objControl.GetIntFeature("Width").SetValue(3);
            objControl.GetEnumFeature("TriggerMode").SetValue("Off");
            // Importing the exported file must undo the later writes of Width 3 and TriggerMode
            // Off.
            objDevice.ImportConfigFileW(strPath);
            File.Delete(strPath);
            Assert.Equal(6, objControl.GetIntFeature("Width").GetValue());
            Assert.Equal("On", objControl.GetEnumFeature("TriggerMode").GetValue());
            // The file has been deleted, so importing it again throws.
            Assert.Throws<CGalaxyException>(() => objDevice.ImportConfigFile(strPath));
        }

        [Fact]
        public void ImageProcessConfigKeepsItsValuesUntilReset()
        {
            IImageProcessConfig objConfig = Open("T4A001").CreateImageProcessConfig();
            objConfig.SetValidBit(GX_VALID_BIT_LIST.GX_BIT_2_9);
            objConfig.EnableSharpen(true);
            objConfig.SetGammaParam(2.2);
            objConfig.SetSaturationParam(100);
            objConfig.SetConvertType(GX_BAYER_CONVERT_TYPE_LIST.GX_RAW2RGB_ADAPTIVE);
            Assert.Equal(GX_VALID_BIT_LIST.GX_BIT_2_9, objConfig.GetValidBit());
            Assert.True(objConfig.IsSharpen());
            Assert.Equal(2.2, objConfig.GetGammaParam());
            Assert.Equal(100, objConfig.GetSaturationParam());
            Assert.Equal(GX_BAYER_CONVERT_TYPE_LIST.GX_RAW2RGB_ADAPTIVE, objConfig.GetConvertType());
            // Reset returns the settings to their defaults: valid bits 0-7, sharpening off and
            // gamma 1.0.
            objConfig.Reset();
            Assert.Equal(GX_VALID_BIT_LIST.GX_BIT_0_7, objConfig.GetValidBit());
            Assert.False(objConfig.IsSharpen());
            Assert.Equal(1.0, objConfig.GetGammaParam());
        }

        [Fact]
        public void GigEForceIpAndIpConfigurationChangeTheNextEnumerationAndResetRestores()
        {
            const string MAC = "00:0C:29:04:00:02";
            // A sixth device is appended; Listed has no trailing semicolon, so the new entry
            // begins with one.
            Environment.SetEnvironmentVariable("GXIAPI_DEVICES", Listed + ";T4B002," + MAC + ",10.4.1.12,beta,SimGEV,8x8");
            List<IGXDeviceInfo> listBase = new List<IGXDeviceInfo>(), listAll = new List<IGXDeviceInfo>();
            // After the forced IP, UpdateDeviceList leaves T4B002 out, but UpdateAllDeviceList
            // lists it with the new address, and it can be opened there.
            m_objFactory.GigEForceIp(MAC, "10.4.9.50", "255.255.255.0", "0.0.0.0");
            m_objFactory.UpdateDeviceList(200, listBase);
            m_objFactory.UpdateAllDeviceList(200, listAll);
            Assert.Null(Find(listBase, "T4B002"));
            Assert.Equal("10.4.9.50", Find(listAll, "T4B002").GetIP());
            m_objFactory.OpenDeviceByIP("10.4.9.50", GX_ACCESS_MODE.GX_ACCESS_EXCLUSIVE).Close();

            // The reset brings back the device's configured IP in the next enumeration.
            m_objFactory.GigEResetDevice(MAC, GX_RESET_DEVICE_MODE.GX_MANUFACTURER_SPECIFIC_RESET);
            listBase.Clear();
            m_objFactory.UpdateDeviceList(200, listBase);
            Assert.Equal("10.4.1.12", Find(listBase, "T4B002").GetIP());

            // A static IP configuration changes the IP, gateway and user ID, and the next
            // enumeration shows all three.
            m_objFactory.GigEIpConfiguration(MAC, GX_IP_CONFIGURE_MODE.GX_IP_CONFIGURE_STATIC_IP, "10.4.1.77", "255.255.255.0", "10.4.1.1", "renamed");
            listBase.Clear();
            m_objFactory.UpdateDeviceList(200, listBase);
            IGXDeviceInfo objInfo = Find(listBase, "T4B002");
            Assert.Equal(new[] { "10.4.1.77", "10.4.1.1", "renamed" }, new[] { objInfo.GetIP(), objInfo.GetGateway(), objInfo.GetUserID() });
            // A MAC that no listed device has is rejected with an exception.
            Assert.Throws<CGalaxyException>(() => m_objFactory.GigEForceIp("00:00:00:00:00:00", "10.4.1.5", "255.255.255.0", "0.0.0.0"));
        }
    }
}
