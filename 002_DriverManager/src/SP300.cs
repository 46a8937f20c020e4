/*
 * Describes the SP300 and SP920g as one PointGrey series. It reuses the Point Grey installer and
 * version, with its own name, text and image.
 */
using DriverManager.Properties;
using System;
using System.Windows.Controls;

namespace DriverManager
{
    public class SP300 : PointGrey
    {
        private const PlatformBitness BITNESS = PlatformBitness.x86x64;
        /// <summary>
        /// One entry covers both models, so both names appear in the single display string.
        /// </summary>
        private const string DISPLAYNAME = "SP300, SP920g";

        private readonly string BASETEXT = Resources.SP300DetailText;

        public SP300(MainWindow window) : base(window) { }

        public override string DisplayName => DISPLAYNAME;

        public override string BaseText => BASETEXT;

        public override PlatformBitness SupportedPlatformBitness => BITNESS;

        protected override Uri GetImageUri()
        {
            return new Uri($"/DriverManager;component/Resources/Images/SP300.png", UriKind.Relative);
        }
    }
}
