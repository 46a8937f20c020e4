/*
 * Describes the M2-200s series. It inherits the Point Grey installer, folder, version 2.12.2 and
 * console-service restart, and overrides only its display name, text, bitness and image.
 */
using DriverManager.Properties;
using System;
using System.Windows.Controls;

namespace DriverManager
{
    public class M2 : PointGrey
    {
        private const PlatformBitness BITNESS = PlatformBitness.x86x64;
        private const string DISPLAYNAME = "M2-200s";

        private readonly string BASETEXT = Resources.M2DetailText;
        /// <summary>
        /// Needs only the window; PointGrey passes its own version to CameraSeries.
        /// </summary>
        public M2(MainWindow window) : base(window) { }
        public override string DisplayName => DISPLAYNAME;

        public override string BaseText => BASETEXT;

        public override PlatformBitness SupportedPlatformBitness => BITNESS;

        protected override Uri GetImageUri()
        {
            //Get M2 driver image
            return new Uri($"/DriverManager;component/Resources/Images/M2.png", UriKind.Relative);
        }
    }
}
