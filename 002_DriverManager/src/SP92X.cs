/*
 * Describes the SP920 and SP920s as one PointGrey series. They share the PGRSetup.exe installer
 * and version 2.12.2 and get their own name, text and image.
 */
using DriverManager.Properties;
using System;
using System.Windows.Controls;

namespace DriverManager
{
    public class SP92X : PointGrey
    {
        private const PlatformBitness BITNESS = PlatformBitness.x86x64;
        /// <summary>
        /// The single display string names both models covered by this entry.
        /// </summary>
        private const string DISPLAYNAME = "SP920, SP920s";

        private readonly string BASETEXT = Resources.SP92XDetailText;

        public SP92X(MainWindow window) : base(window) { }

        public override string DisplayName => DISPLAYNAME;

        public override string BaseText => BASETEXT;

        public override PlatformBitness SupportedPlatformBitness => BITNESS;

        protected override Uri GetImageUri()
        {
            //Get SP920/s driver image
            return new Uri($"/DriverManager;component/Resources/Images/SP920s.png", UriKind.Relative);
        }
    }
}
