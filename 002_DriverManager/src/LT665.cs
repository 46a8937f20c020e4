/*
 * Describes the LT665 as a Lumenera series. It inherits the LumeneraSetup.exe entry, the Lumenera
 * folder and the version chosen by OS bitness, and supplies only its own name, text, bitness and
 * image.
 */
using DriverManager.Properties;
using System;
using System.Windows.Controls;

namespace DriverManager
{
    public class LT665 : LumeneraCameraSeries
    {
        private const PlatformBitness BITNESS = PlatformBitness.x86x64;
        private const string DISPLAYNAME = "LT665";

        private readonly string BASETEXT = Resources.LT665DetailText;
     
        /// <summary>
        /// The version is set in the LumeneraCameraSeries constructor, not here.
        /// </summary>
        public LT665(MainWindow window) : base(window) { }

        public override string DisplayName => DISPLAYNAME;

        public override string BaseText => BASETEXT;

        public override PlatformBitness SupportedPlatformBitness => BITNESS;

        protected override Uri GetImageUri()
        {
            //Get lt665 driver image
            return new Uri($"/DriverManager;component/Resources/Images/LT665.png", UriKind.Relative);
        }
    }
}
