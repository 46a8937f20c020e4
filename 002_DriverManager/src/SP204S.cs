/*
 * Describes the SP204S as a Lumenera series with the inherited OS-dependent version and setup
 * entry. It also marks itself system-exclusive.
 */
using DriverManager.Properties;
using System;
using System.Windows.Controls;

namespace DriverManager
{
    public class SP204S : LumeneraCameraSeries
    {
        private const PlatformBitness BITNESS = PlatformBitness.x86x64;
        private const string DISPLAYNAME = "SP204S";

        private readonly string BASETEXT = Resources.SP204SDetailText;
 
        public SP204S(MainWindow window) : base(window) { }

        public override string DisplayName => DISPLAYNAME;

        public override string BaseText => BASETEXT;

        public override PlatformBitness SupportedPlatformBitness => BITNESS;

        /// <summary>
        /// Among the series in this set, only SP204S overrides IsSystemExclusive to true. The
        /// effect of that flag is decided in CameraSeries.
        /// </summary>
        public override bool IsSystemExclusive => true;

        protected override Uri GetImageUri()
        {
            //Get BeamSquared (SP920S, SP220) driver image
            return new Uri($"/DriverManager;component/Resources/Images/BeamSquared.png", UriKind.Relative);
        }
    }
}
