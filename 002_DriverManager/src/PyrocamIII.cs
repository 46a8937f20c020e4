/*
 * Describes the Pyrocam III driver, which has its own installer, PyrocamIIISetup.exe in the
 * PyrocamIII folder, and version 1.0.5.0. CompositeCameraSeries.BuildDetailsText finds this type
 * in the app's series list and uses its Selected flag to decide whether to show the compatibility
 * notice and the PDF button.
 */
using DriverManager.Properties;
using System;
using System.Windows.Controls;

namespace DriverManager
{
    public class PyrocamIII : CameraSeries
    {
        private static readonly Version VERSION = new Version("1.0.5.0");

        private const string PYROCAM_III_SETUP_EXE = "PyrocamIIISetup.exe";

        private const string RELATIVE_PATH = "PyrocamIII";
        private const PlatformBitness BITNESS = PlatformBitness.x86x64;
        private const string DISPLAYNAME = "Pyrocam III";
        private readonly string BASETEXT = Resources.PyrocamIIIDetailText;

        /// <summary>
        /// The composite lookup compares GetType() with typeof(PyrocamIII) exactly, so a subclass
        /// of this class would not be found by it.
        /// </summary>
        public PyrocamIII(MainWindow window) : base(window, VERSION) { }

        public override string DisplayName => DISPLAYNAME;

        public override string BaseText => BASETEXT;

        public override PlatformBitness SupportedPlatformBitness => BITNESS;

        public override string RelativePath => RELATIVE_PATH;

        public override string InstallationEntry => PYROCAM_III_SETUP_EXE;

        protected override Uri GetImageUri()
        {
            //Pyrocam III driver image
            return new Uri($"/DriverManager;component/Resources/Images/PyrocamIII.png", UriKind.Relative);
        }
    }
}
