/*
 * Supplies the fixed facts CameraSeries works from for one driver: the offered version, the
 * installer file and folder, the bitness, the list name, the description and the image.
 * Installing, upgrading, removing and the details all run in the base class and Installation.
 */
using System;
using DriverManager.Properties;

namespace DriverManager
{
    /// <summary>
    /// Xenics cameras. On a 64-bit system the details add the 64-bit notice and the notice
    /// document button is shown.
    /// </summary>
    public class Xenics : CameraSeries
    {
        private static readonly Version VERSION = new Version("1.0.0.0");

        private const string XENICS_SETUP_EXE = "XenicsSetup.exe";
        /// <summary>
        /// Also the registry value name under which Installation records the installed version, so
        /// InstalledDriverState follows that value.
        /// </summary>
        private const string RELATIVE_PATH = "Xenics";
        private const PlatformBitness BITNESS = PlatformBitness.x86x64;
        private const string DISPLAYNAME = "Xenics";
        private readonly string BASETEXT = Resources.XenicsDetailText;

        public Xenics(MainWindow window) : base(window, VERSION) { }

        public override string DisplayName => DISPLAYNAME;

        public override string BaseText => BASETEXT;

        public override PlatformBitness SupportedPlatformBitness => BITNESS;

        public override string RelativePath => RELATIVE_PATH;

        public override string InstallationEntry => XENICS_SETUP_EXE;

        protected override Uri GetImageUri()
        {
            return new Uri($"/DriverManager;component/Resources/Images/Xenics.png", UriKind.Relative);
        }
    }
}
