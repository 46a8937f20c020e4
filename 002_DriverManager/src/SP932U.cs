/*
 * Describes the SP932U and SP402S as one Lumenera series. It is the only one here restricted to
 * 64-bit and otherwise inherits the Lumenera installer and OS-dependent version.
 */
using System;
using System.Windows.Controls;
using DriverManager.Properties;

namespace DriverManager
{
    /// <summary>
    /// Represents the installer content for the SP932U camera series.
    /// </summary>
    public class SP932U : LumeneraCameraSeries
    {
        /// <summary>
        /// Because this is x64 only, CompositeCameraSeries.ValidBitness excludes it on a 32-bit OS,
        /// and BuildDetailsText adds the unsupported-on-32-bit notice there.
        /// </summary>
        private const PlatformBitness BITNESS = PlatformBitness.x64;
        private const string DISPLAYNAME = "SP932U, SP402S";
        private readonly string BASETEXT = Resources.SP932UDetailText;

        public SP932U(MainWindow window) : base(window) { }

        public override string DisplayName => DISPLAYNAME;

        public override string BaseText => BASETEXT;

        public override PlatformBitness SupportedPlatformBitness => BITNESS;

        protected override Uri GetImageUri()
        {
            return new Uri($"/DriverManager;component/Resources/Images/SP932U.png", UriKind.Relative);
        }
    }
}
