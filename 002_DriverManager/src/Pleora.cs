/*
 * Base for the series served by the Pleora installer. Gevicam, PyrocamIIIHR, PyrocamIV and SP120X
 * get version 4.1.7.3988, PleoraSetup.exe in the Pleora folder, a console-service restart, and
 * RemoveBeforeUpgrade false. With that flag false, CompositeCameraSeries.UpgradeAsync installs
 * straight over the existing driver for them.
 */
using System;
using System.Windows.Controls;
using DriverManager.Properties;

namespace DriverManager
{
    /// <summary>
    /// Specialization of <see cref="CameraSeries"/> that encapsulates logic and properties related to Pleora camera types.
    /// </summary>
    public abstract class Pleora : CameraSeries
    {
        /// <summary>
        /// Passed to the base constructor unchanged, unlike in LumeneraCameraSeries, so every
        /// Pleora subclass offers this same version on both 32-bit and 64-bit systems.
        /// </summary>
        private static readonly Version VERSION = new Version("4.1.7.3988");

        private const string PLEORA_SETUP_EXE = "PleoraSetup.exe";
        private const string RELATIVE_PATH = "Pleora";
        private const PlatformBitness BITNESS = PlatformBitness.x86x64;
        private const string DISPLAYNAME = "Pleora";
        private readonly string BASETEXT = Resources.PleoraGenericDetailText;

        /// <summary>
        /// Constructor.
        /// </summary>
        protected Pleora(MainWindow window) : base(window, VERSION)
        {
        }

        /// <inheritdoc/>
        public override string DisplayName => DISPLAYNAME;

        /// <inheritdoc/>
        public override string BaseText => BASETEXT;

        /// <inheritdoc/>
        public override PlatformBitness SupportedPlatformBitness => BITNESS;

        /// <inheritdoc/>
        public override bool RestartConsoleService { get; } = true;

        /// <inheritdoc/>
        public override bool RemoveBeforeUpgrade { get; } = false;

        /// <inheritdoc/>
        public override string InstallationEntry => PLEORA_SETUP_EXE;

        /// <inheritdoc/>
        public override string RelativePath => RELATIVE_PATH;
    }
}
