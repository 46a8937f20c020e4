/*
 * Describes the ModeCheck product as a PointGrey subclass. It shares the PGRSetup.exe installer
 * and version, and changes only the display name, detail text, bitness and image.
 */
using DriverManager.Properties;
using System;
using System.Windows.Controls;

namespace DriverManager
{
    public class ModeCheck : PointGrey
    {
        private const PlatformBitness BITNESS = PlatformBitness.x86x64;

        private const string DISPLAYNAME = "ModeCheck";

        private readonly string BASETEXT = Resources.ModeCheckDetailText;
        public ModeCheck(MainWindow window) : base(window) { }

        public override string DisplayName => DISPLAYNAME;

        public override PlatformBitness SupportedPlatformBitness => BITNESS;

        public override string BaseText => BASETEXT;

        protected override Uri GetImageUri()
        {
            // Pack URI relative to the DriverManager assembly's embedded image resources.
            return new Uri($"/DriverManager;component/Resources/Images/ModeCheck.png", UriKind.Relative);
        }
    }
}
