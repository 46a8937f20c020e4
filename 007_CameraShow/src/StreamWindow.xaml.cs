/*
 * Drives the streaming window, which shows a list of available cameras, a list of streaming
 * cameras and one tab per streaming camera. On load it creates a CamFactory whose plug
 * notifications are marshalled to the UI thread and copied into two observable collections bound
 * to the lists. Connecting a camera from the list starts its stream and adds a tab whose content
 * is the wCamera itself, drawn by the TabContentPicture template. Disconnecting removes that tab
 * and stops the stream. A test button adds tabs that show a generated gradient instead of a
 * camera.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace CameraShow
{
    /// <summary>
    /// Holds a name and returns it from ToString, so item controls without a template show the
    /// name.
    /// </summary>
    public class CamTest
    {
        private String name;
        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Content object for test tabs, exposing Name and imgCam as a wCamera does.
    /// </summary>
    public class CamTab
    {
        private String name;
        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        private WriteableBitmap camImage;
        public WriteableBitmap imgCam
        {
            get { return camImage; }
            set { camImage = value; }
        }
    }


    public partial class StreamWindow : Window
    {
        public string MyString { get; set; }

        /// <summary>
        /// Tabs shown by ViewTabs through its DataContext; test tabs and camera tabs share this
        /// collection.
        /// </summary>
        private ObservableCollection<TabItem> _tabItems;
        private TabItem _tabAdd;

        private ObservableCollection<wCamera> connCams;
        private ObservableCollection<wCamera> viewCams;

        private CamFactory cfMain;
        /// <summary>
        /// Camera whose context menu was opened last, read by the menu item's click handler.
        /// </summary>
        private wCamera cmContextMenuItem = null;

        public StreamWindow()
        {
            InitializeComponent();
            _tabItems = new ObservableCollection<TabItem>();
            ViewTabs.DataContext = _tabItems;
            ViewTabs.SelectedIndex = 0;
        }

        /// <summary>
        /// Called by CamFactory, possibly on the driver's thread. Invoke blocks until the UI thread
        /// has rebuilt the bound collections.
        /// </summary>
        private void OnCameraListsChanged(object sender, EventArgs args)
        {
            listViewCams.Dispatcher.Invoke(new Action(updateConnectedCams));
        }

        /// <summary>
        /// Replaces the available list's items source with a plain list, which bypasses the
        /// observable collection.
        /// </summary>
        private void updateCams(List<wCamera> cams)
        {
            listConnectedCams.ItemsSource = cams;
        }

        private void updateView(List<wCamera> cams)
        {
            listViewCams.ItemsSource = cams;
        }

        /// <summary>
        /// Builds a 200 by 200 test tab whose picture fades in red from top to bottom and in green
        /// from right to left.
        /// </summary>
        private TabItem AddTabItem()
        {
            // this is the header
            int count = _tabItems.Count;
            TabItem tab = new TabItem();
            tab.Header = string.Format("Tab {0}", count);
            tab.Name = string.Format("tab{0}", count);
            tab.ContentTemplate = this.ViewTabs.FindResource("TabContentPicture") as DataTemplate;

            int width = 200;
            int height = 200;
            WriteableBitmap tempWrBitmap = new WriteableBitmap(
                width, height, 96, 96, PixelFormats.Bgr32, null);

            uint[] pixels = new uint[width * height];

            int red = 0, blue = 0, green = 0, alpha = 255;
            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    int index = width * y + x;

                    // Integer math: at y = 100, red = 255*100/200 = 127. At x = 0, green is 255,
                    // and at x = 199 it is 255*1/200 = 1.
                    red = (255 * y) / height;
                    green = (255 * (width - x)) / width;
                    blue = 0;

                    // Packs the channels as alpha, red, green, blue from the high byte down into
                    // one 32-bit value per pixel; in memory that is Bgr32's blue, green, red order.
                    pixels[index] = (uint)(
                        (alpha << 24) +
                        (red << 16) +
                        (green << 8) +
                        blue);
                }
            }

            
            // Stride is width * 4 = 800 bytes, four bytes for each Bgr32 pixel.
            tempWrBitmap.WritePixels(
                new Int32Rect(0, 0, width, height),
                pixels, width * 4, 0);

            CamTab camTab = new CamTab();
            camTab.Name = "haha";
            camTab.imgCam = tempWrBitmap;


            // content
            tab.Content = camTab;

            this._tabItems.Add(tab);
            return tab;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown(0);
        }

        /// <summary>
        /// The factory is created first, so plug events are subscribed before the initial scan
        /// runs.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            cfMain = new CamFactory(OnCameraListsChanged);
            connCams = new ObservableCollection<wCamera>();
            viewCams = new ObservableCollection<wCamera>();

            listViewCams.ItemsSource = viewCams;
            listConnectedCams.ItemsSource = connCams;
            // Cameras attached before the start are listed now; later ones come with plug events.
            cfMain.updateCameras();
            updateConnectedCams();
        }

        private delegate void UpdateCamList(List<wCamera> cams);
        private delegate void UpdateViewList(List<wCamera> cams);

        /// <summary>
        /// Rebuilds both bound collections from the factory lists, replacing their contents rather
        /// than merging. It must run on the UI thread, which owns the bindings.
        /// </summary>
        private void updateConnectedCams()
        {
            connCams.Clear();
            viewCams.Clear();

            List<wCamera> tVCams = cfMain.getViewedList();
            foreach (wCamera cam in tVCams)
            {
                viewCams.Add(cam);
            }

            tVCams = cfMain.getConnectedList();
            foreach (wCamera cam in tVCams)
            {
                connCams.Add(cam);
            }
        }

        /// <summary>
        /// Opens the button's own context menu to the right of the button.
        /// </summary>
        private void contextMenuBtnClick(object sender, RoutedEventArgs e)
        {
            (sender as Button).ContextMenu.IsEnabled = true;
            (sender as Button).ContextMenu.PlacementTarget = (sender as Button);
            (sender as Button).ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
            (sender as Button).ContextMenu.IsOpen = true;

            // The button's data item is the viewed camera whose name the Info item shows.
            cmContextMenuItem = (sender as Button).DataContext as wCamera;

        }

        private void contextMenuClickItem(object sender, RoutedEventArgs e)
        {
            if (cmContextMenuItem != null)
            {
                MessageBox.Show(cmContextMenuItem.Name + " ");
            }
        }

        /// <summary>
        /// Shuts the driver down when the window closes.
        /// </summary>
        private void Window_closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            cfMain.endDriver();
        }

        /// <summary>
        /// The button's data item is an available camera. After connect, a tab showing the camera
        /// is added and selected, with a header that is the Id text and so carries the "Id: "
        /// prefix.
        /// </summary>
        private void ConCamsAdd(object sender, RoutedEventArgs e)
        {
            wCamera camera = (sender as Button).DataContext as wCamera;
            cfMain.connect(ref camera);

            TabItem itemTab = new TabItem();
            itemTab.Header = camera.Id;
            itemTab.Name = "tab";
            itemTab.ContentTemplate = this.ViewTabs.FindResource("TabContentPicture") as DataTemplate;
            itemTab.Content = camera;

            this._tabItems.Add(itemTab);
            ViewTabs.DataContext = _tabItems;

            // Count - 1 is the index of the tab just added.
            this.ViewTabs.SelectedIndex = _tabItems.Count - 1;
        }

        /// <summary>
        /// First throws InvalidOperationException when no tab holds the camera, and then nothing is
        /// disconnected.
        /// </summary>
        private void viewListDisconnect(object sender, RoutedEventArgs e)
        {
            wCamera camera = (sender as Button).DataContext as wCamera;
            // The camera's tab is the one whose content is the camera, wherever Test tabs stand.
            int idxConnectedCam = _tabItems.IndexOf(_tabItems.First(t => t.Content == camera));
            _tabItems.ElementAt<TabItem>(idxConnectedCam).DataContext = null;
            _tabItems.RemoveAt(idxConnectedCam);
            cfMain.disconnect(ref camera);
        }

        /// <summary>
        /// Adds a gradient test tab and leaves the camera lists untouched.
        /// </summary>
        private void Testing(object sender, RoutedEventArgs e)
        {
            AddTabItem();
        }

    }

}
