/*
 * Describes the Pyrocam IV as a Pleora series that shares the Pleora installer and version. Only
 * the display fields and bitness are set here.
 */
using System;
using System.Windows.Controls;
using DriverManager.Properties;

namespace DriverManager
{
    public class PyrocamIV : Pleora
    {
        private const PlatformBitness BITNESS = PlatformBitness.x86x64;
        private const string DISPLAYNAME = "Pyrocam IV";
        /// <summary>
        /// The same text resource as PyrocamIIIHR, so both series show identical detail text.
        /// </summary>
        private readonly string BASETEXT = Resources.PyrocamIIIHRIVDetailText;

        public PyrocamIV(MainWindow window) : base(window)
        {
        }
        public override string DisplayName => DISPLAYNAME;

        public override string BaseText => BASETEXT;

        public override PlatformBitness SupportedPlatformBitness => BITNESS;

        protected override Uri GetImageUri()
        {
            return new Uri($"/DriverManager;component/Resources/Images/PyrocamIV.png", UriKind.Relative);
        }
    }
}
