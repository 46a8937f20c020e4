/*
 * Base for the Lumenera-driven series. It gives them the LumeneraSetup.exe entry and the Lumenera
 * relative path used to find the installer, and sets the offered driver version from the OS
 * bitness at construction. Subclasses change only display details and bitness.
 */
using System;
using System.Windows.Controls;
using DriverManager.Properties;

namespace DriverManager
{
    /// <summary>
    /// Specialization of <see cref="CameraSeries"/> that is specific to Lumenera cameras.
    /// </summary>
    public abstract class LumeneraCameraSeries : CameraSeries
    {
        /// <summary>
        /// Handed to the base constructor, but the constructor body assigns Version again right
        /// after, so the value a subclass ends up with is the OS-dependent one.
        /// </summary>
        private static readonly Version VERSION = new Version("1.0.0.0");

        private const string LUMENERA_SETUP_EXE = "LumeneraSetup.exe";
        private const string RELATIVE_PATH = "Lumenera";
        private const PlatformBitness BITNESS = PlatformBitness.x86x64;
        private const string DISPLAYNAME = "Lumenera";
        private readonly string BASETEXT = Resources.LumeneraGenericDetailText;

        /// <summary>
        /// Constructor.
        /// </summary>
        protected LumeneraCameraSeries(MainWindow window) : base(window, VERSION)
        {
            Version = Environment.Is64BitOperatingSystem ? new Version("6.9.0.0") : new Version("6.6.0.0");
        }

        /// <inheritdoc/>
        public override string DisplayName => DISPLAYNAME;

        /// <inheritdoc/>
        public override string BaseText => BASETEXT;

        /// <inheritdoc/>
        public override PlatformBitness SupportedPlatformBitness => BITNESS;

        /// <inheritdoc/>
        public override string InstallationEntry => LUMENERA_SETUP_EXE;

        /// <inheritdoc/>
        public override string RelativePath => RELATIVE_PATH;
    }
}
