/*
 * Describes the power meter driver as a CameraSeries, so it is listed, installed and removed
 * through the same paths as the cameras. It supplies version 3.50, PowerMeterSetup.exe in the
 * PowerMeter folder and both bitnesses. RestartConsoleService and RemoveBeforeUpgrade are not
 * overridden, so they keep the CameraSeries defaults.
 */
using DriverManager.Properties;
using System;
using System.Windows.Controls;

namespace DriverManager
{
    public class PowerMeter : CameraSeries
    {
        /// <summary>
        /// Parsed as major 3, minor 50, with build and revision at -1. Minor 50 compares above
        /// minor 6, so 3.50 counts as newer than 3.6, not equal to 3.5.
        /// </summary>
        private static readonly Version VERSION = new Version("3.50");

        private const string POWER_METER_SETUP_EXE = "PowerMeterSetup.exe";
        private const string RELATIVE_PATH = "PowerMeter";
        private const PlatformBitness BITNESS = PlatformBitness.x86x64;
        private const string DISPLAYNAME = "Mivelin Power Meter";
        private readonly string BASETEXT = Resources.PowerMeterDetailText;

        /// <summary>
        /// Constructor.
        /// </summary>
        public PowerMeter(MainWindow window) : base(window, VERSION)
        {
        }

        /// <inheritdoc/>
        public override string DisplayName => DISPLAYNAME;

        /// <inheritdoc/>
        public override string BaseText => BASETEXT;

        /// <inheritdoc/>
        public override PlatformBitness SupportedPlatformBitness => BITNESS;

        /// <inheritdoc/>
        public override string RelativePath => RELATIVE_PATH;

        /// <inheritdoc/>
        public override string InstallationEntry => POWER_METER_SETUP_EXE;

        /// <summary>
        /// Loads Starbright.png from the assembly's resources as the image for this entry.
        /// </summary>
        protected override Uri GetImageUri()
        {
            //Starbright power meter driver image
            return new Uri($"/DriverManager;component/Resources/Images/Starbright.png", UriKind.Relative);
        }
    }
}
