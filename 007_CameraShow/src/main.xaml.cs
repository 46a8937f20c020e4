/*
 * Collects a camera's identity strings once, and defines a start window whose button starts the
 * driver. CamStaticInfo reads the id, name, model, serial number and interface id, each in its own
 * try block. If one read fails, that VimbaException's message is stored in its place and the
 * remaining reads still run. The start button builds a CamFactory without a handler, which starts
 * the driver with no plug subscription and keeps no reference to the factory.
 */
using System.Windows;
using System.Windows.Controls;
using GARVIDEX.VmbAPINET;

namespace CameraShow
{
    internal class CamStaticInfo
    {
        //our info
        private string strID;
        private string strName;
        private string strModelname;
        private string strSerialNumber;
        private string strInterfaceID;

        public string ID
        {
            get { return strID; }
        }

        public string Name
        {
            get { return strName; }
        }
        public string ModelName
        {
            get { return strModelname; }
        }
        public string SerialNumber
        {
            get { return strSerialNumber; }
        }
        public string InterfaceID
        {
            get { return strInterfaceID; }
        }

        /// <summary>
        /// Values are read only here, so later changes on the camera are not reflected.
        /// </summary>
        public CamStaticInfo(Camera camera)
        {
            try
            {
                strID = camera.Id;
            }
            catch (VimbaException ve)
            {
                strID = ve.Message;
            }

            try
            {
                strName = camera.Name;
            }
            catch (VimbaException ve)
            {
                strName = ve.Message;
            }

            try
            {
                strModelname = camera.Model;
            }
            catch (VimbaException ve)
            {
                strModelname = ve.Message;
            }

            try
            {
                strSerialNumber = camera.SerialNumber;
            }
            catch (VimbaException ve)
            {
                strSerialNumber = ve.Message;
            }

            try
            {
                strInterfaceID = camera.InterfaceID;
            }
            catch (VimbaException ve)
            {
                strInterfaceID = ve.Message;
            }

        }

    }
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Constructs a driver object without calling Startup.
        /// </summary>
        private static void testVimba()
        {

            Vimba vimba = new Vimba();
            return;
        }

        public MainWindow()
        {
            InitializeComponent();
        }


        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            camEvent();
        }

        private void camEvent()
        {
            new CamFactory(null);
        }
    }

}
