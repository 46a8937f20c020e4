/*
 * Fills the series list from the shared App series list, leaving out each series that a composite
 * stands in for, and passes every selection and button click to the selected series. A selection
 * change clears Selected on every series, hidden ones included, then calls Select on the new one,
 * which rebuilds its details and buttons. The action handlers start background work and return at
 * once; the series refreshes the view itself when the work ends.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DriverManager
{
    /// <summary>
    /// Lists the camera series; the selected one shows its details and action buttons, and the
    /// buttons install, upgrade or remove its driver.
    /// </summary>
    public partial class MainWindow : Window
    {
        private const string NOTICE_DOCUMENT = @"Resources\Notice.pdf";

        public MainWindow()
        {
            InitializeComponent();
        }

        private App App => (App)Application.Current;

        private CameraSeries SelectedSeries => (CameraSeries)seriesListBox.SelectedItem;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A composite stands in the list in place of its series.
            var composites = App._series.OfType<CompositeCameraSeries>().ToList();
            // App fills each composite's targets in Initialize before it shows this window, so
            // they are known by the time this runs.
            seriesListBox.ItemsSource = App._series.Where(s => !composites.Any(c => c.TargetCameraSeries.Contains(s))).ToList();
        }

        private void SeriesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (CameraSeries series in App._series)
            {
                series.Selected = false;
            }
            // The selected item can be null, for example when the selection is cleared; then no
            // series is selected.
            SelectedSeries?.Select();
        }

        private void InstallBtn_Click(object sender, RoutedEventArgs e)
        {
            SelectedSeries.InstallAsync();
        }

        private void UpgradeBtn_Click(object sender, RoutedEventArgs e)
        {
            SelectedSeries.UpgradeAsync();
        }

        private void UninstallBtn_Click(object sender, RoutedEventArgs e)
        {
            SelectedSeries.RemoveAsync();
        }

        private void PDFBtn_Click(object sender, RoutedEventArgs e)
        {
            // Combined with the program folder, so the notice is found whatever the working
            // directory is.
            Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, NOTICE_DOCUMENT));
        }
    }
}
