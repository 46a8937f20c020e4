using System;
using DriverManager.Properties;

namespace DriverManager
{
    /// <summary>
    /// Series served by the Vimba driver; also the base of <see cref="SP504S"/>, which takes its
    /// installer, path and version from here.
    /// </summary>
    public class Vimba : CameraSeries
    {
        private static readonly Version VERSION = new Version("1.0.0.0");

        private const string VIMBA_SETUP_EXE = "VimbaSetup.exe";
        private const string RELATIVE_PATH = "Vimba";
        private const PlatformBitness BITNESS = PlatformBitness.x86x64;
        private const string DISPLAYNAME = "Vimba";
        private readonly string BASETEXT = Resources.VimbaDetailText;

        public Vimba(MainWindow window) : base(window, VERSION) { }

        public override string DisplayName => DISPLAYNAME;

        public override string BaseText => BASETEXT;

        public override PlatformBitness SupportedPlatformBitness => BITNESS;

        public override string RelativePath => RELATIVE_PATH;

        public override string InstallationEntry => VIMBA_SETUP_EXE;

        protected override Uri GetImageUri()
        {
            return new Uri($"/DriverManager;component/Resources/Images/Vimba.png", UriKind.Relative);
        }
    }
}
