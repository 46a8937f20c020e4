/*
 * Describes the Gevicam camera series as a Pleora subclass. The Pleora version, setup entry,
 * install folder and upgrade flags are inherited, and only the display name, detail text, bitness
 * and image are replaced.
 */
using System;
using System.Windows.Controls;
using DriverManager.Properties;

namespace DriverManager
{
    /// <summary>
    /// Specialization of <see cref="Pleora"/> that is specific to Gevicam cameras.
    /// </summary>
    public class Gevicam : Pleora
    {
        private const PlatformBitness BITNESS = PlatformBitness.x86x64;
        private const string DISPLAYNAME = "Gevicam";

        /// <summary>
        /// Read from the resources once, when the instance is built, so BaseText returns that same
        /// string for the life of the object.
        /// </summary>
        private readonly string BASETEXT = Resources.GevicamDetailText;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Gevicam(MainWindow window) : base(window)
        {
        }

        /// <inheritdoc/>
        public override string DisplayName => DISPLAYNAME;

        /// <inheritdoc/>
        public override string BaseText => BASETEXT;

        /// <inheritdoc/>
        public override PlatformBitness SupportedPlatformBitness => BITNESS;

        /// <inheritdoc/>
        protected override Uri GetImageUri()
        {
            return new Uri("/DriverManager;component/Resources/Images/Gevicam.png", UriKind.Relative);
        }
    }
}
