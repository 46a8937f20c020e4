/*
 * Describes the SP504S as a subclass of Vimba, which supplies the installer details. Only the
 * name, detail text, bitness and image are set here.
 */
using DriverManager.Properties;
using System;
using System.Windows.Controls;

namespace DriverManager
{
    public class SP504S : Vimba
    {
        /// <summary>
        /// These are readonly instance fields rather than consts, so each instance holds its own
        /// copy, though the values never differ.
        /// </summary>
        private readonly PlatformBitness BITNESS = PlatformBitness.x86x64;
        private readonly string BASETEXT = Resources.SP504SDetailText;
        private readonly string DISPLAYNAME = "SP504S";
        public SP504S(MainWindow window) : base(window) { }

        public override string DisplayName => DISPLAYNAME;

        public override string BaseText => BASETEXT;

        public override PlatformBitness SupportedPlatformBitness => BITNESS;

        protected override Uri GetImageUri()
        {
            //GenTL driver image
            return new Uri($"/DriverManager;component/Resources/Images/SP504S.png", UriKind.Relative);
        }
    }
}
