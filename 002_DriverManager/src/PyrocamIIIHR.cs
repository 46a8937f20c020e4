/*
 * Describes the Pyrocam III HR as a Pleora series. It uses the Pleora installer and version and
 * overrides only the name, detail text, bitness and image.
 */
using System;
using System.Windows.Controls;
using DriverManager.Properties;

namespace DriverManager
{
    /// <summary>
    /// Represents the installer content for the Pyrocam III HR camera series.
    /// </summary>
    public class PyrocamIIIHR : Pleora
    {
        private const PlatformBitness BITNESS = PlatformBitness.x86x64;
        private const string DISPLAYNAME = "Pyrocam IIIHR";
        /// <summary>
        /// PyrocamIV uses this same resource, so editing it changes the text for both series.
        /// </summary>
        private readonly string BASETEXT = Resources.PyrocamIIIHRIVDetailText;

        public PyrocamIIIHR(MainWindow window) : base(window)
        {
        }

        public override string DisplayName => DISPLAYNAME;

        public override string BaseText => BASETEXT;

        public override PlatformBitness SupportedPlatformBitness => BITNESS;

        protected override Uri GetImageUri()
        {
            return new Uri($"/DriverManager;component/Resources/Images/PyrocamIIIHR.png", UriKind.Relative);
        }
    }
}
