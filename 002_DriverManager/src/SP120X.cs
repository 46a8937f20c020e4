/*
 * Describes the SP1201 and SP1203 as one Pleora series. They share the Pleora installer and
 * version and get their own name, text and image.
 */
using System;
using System.Windows.Controls;
using DriverManager.Properties;

namespace DriverManager
{
    public class SP120X : Pleora
    {
        private const PlatformBitness BITNESS = PlatformBitness.x86x64;
        private const string DISPLAYNAME = "SP1201, SP1203";
        /// <summary>
        /// Taken from the Goldeye detail text resource, not from a resource named after SP120X.
        /// </summary>
        private readonly string BASETEXT = Resources.GoldeyeDetailText;

        public SP120X(MainWindow window) : base(window)
        {
        }

        public override string DisplayName => DISPLAYNAME;

        public override string BaseText => BASETEXT;

        public override PlatformBitness SupportedPlatformBitness => BITNESS;

        protected override Uri GetImageUri()
        {
            return new Uri($"/DriverManager;component/Resources/Images/SP1200.png", UriKind.Relative);
        }
    }
}
