/*
 * Describes the Point Grey series. It is concrete, so it can be listed directly, and it is also
 * the base for M2, ModeCheck, SP300 and SP92X. It supplies version 2.12.2, PGRSetup.exe under the
 * PointGrey folder and a console-service restart.
 */
using System;
using System.Windows.Controls;
using DriverManager.Properties;

namespace DriverManager
{
    public class PointGrey : CameraSeries
    {
        /// <summary>
        /// A three-part string, so System.Version parses it as major 2, minor 12, build 2, with
        /// revision left at -1.
        /// </summary>
        private static readonly Version VERSION = new Version("2.12.2");

        private const string PGR_SETUP_EXE = "PGRSetup.exe";
        private const string RELATIVE_PATH = "PointGrey";
        private const PlatformBitness BITNESS = PlatformBitness.x86x64;
        private const string DISPLAYNAME = "Point Grey";
        private readonly string BASETEXT = Resources.PointGreyDetailText;

        public PointGrey(MainWindow window) : base(window, VERSION){}

        public override string DisplayName => DISPLAYNAME;

        public override string BaseText => BASETEXT;

        public override PlatformBitness SupportedPlatformBitness => BITNESS;

        public override string InstallationEntry => PGR_SETUP_EXE;

        protected override Uri GetImageUri()
        {
            //GRAS20 driver image
            return new Uri($"/DriverManager;component/Resources/Images/GRAS20.png", UriKind.Relative);
        }

        public override string RelativePath => RELATIVE_PATH;

        /// <summary>
        /// Subclasses that don't override this also report true.
        /// </summary>
        public override bool RestartConsoleService => true;
    }
}
