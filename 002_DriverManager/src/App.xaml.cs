using System.Collections.Generic;
using System.Windows;

namespace DriverManager
{
    /// <summary>
    /// The start: creates the installation and every camera series, then opens the main window.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Every camera series, the composites included.
        /// </summary>
        public List<CameraSeries> _series;

        /// <summary>
        /// Runs the installers of every series.
        /// </summary>
        public Installation Installation { get; private set; }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Installation = new Installation();
            MainWindow window = new MainWindow();
            _series = new List<CameraSeries>
            {
                new Gevicam(window), new L11050Series(window), new LT665(window), new M2(window),
                new ModeCheck(window), new PointGrey(window), new PowerMeter(window), new PyrocamIII(window),
                new PyrocamIIIHR(window), new PyrocamIV(window), new SP120X(window), new SP204S(window),
                new SP300(window), new SP504S(window), new SP92X(window), new SP932U(window),
                new Vimba(window), new Xenics(window)
            };
            // The composite is listed where its first series stands; the window leaves its series out.
            LumeneraComposite lumenera = new LumeneraComposite(window);
            lumenera.Initialize(_series);
            _series.Insert(_series.IndexOf(lumenera.TargetCameraSeries[0]), lumenera);
            window.Show();
        }
    }
}
