using DriverManager.Properties;
using System;
using System.Windows.Controls;

namespace DriverManager
{
    /// <summary>
    /// Passing only the window leaves the driver version to LumeneraCameraSeries, which picks it by
    /// operating system bitness.
    /// </summary>
    public class L11050Series : LumeneraCameraSeries
    {
        private const PlatformBitness BITNESS = PlatformBitness.x86x64;
        private const string DISPLAYNAME = "L11050 Series";

        private readonly string BASETEXT = Resources.L11050SeriesDetailText;
 
        public L11050Series(MainWindow window) : base(window) { }

        public override string DisplayName => DISPLAYNAME;

        public override string BaseText => BASETEXT;

        public override PlatformBitness SupportedPlatformBitness => BITNESS;

        /// <summary>
        /// Resolved as a pack URI relative to the DriverManager assembly; the file is named
        /// L11059.png.
        /// </summary>
        protected override Uri GetImageUri()
        {
            //Get L11050 driver image
            return new Uri($"/DriverManager;component/Resources/Images/L11059.png", UriKind.Relative);
        }
    }
}
