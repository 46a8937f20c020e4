namespace DriverManager.Properties
{
    /// <summary>
    /// Strongly typed access to the strings in Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("DriverManager.Properties.Resources", typeof(Resources).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string FailedText => ResourceManager.GetString("FailedText", Culture);
        internal static string GevicamDetailText => ResourceManager.GetString("GevicamDetailText", Culture);
        internal static string GoldeyeDetailText => ResourceManager.GetString("GoldeyeDetailText", Culture);
        internal static string L11050SeriesDetailText => ResourceManager.GetString("L11050SeriesDetailText", Culture);
        internal static string LT665DetailText => ResourceManager.GetString("LT665DetailText", Culture);
        internal static string LumeneraGenericDetailText => ResourceManager.GetString("LumeneraGenericDetailText", Culture);
        internal static string M2DetailText => ResourceManager.GetString("M2DetailText", Culture);
        internal static string ModeCheckDetailText => ResourceManager.GetString("ModeCheckDetailText", Culture);
        internal static string PleoraGenericDetailText => ResourceManager.GetString("PleoraGenericDetailText", Culture);
        internal static string PointGreyDetailText => ResourceManager.GetString("PointGreyDetailText", Culture);
        internal static string PowerMeterDetailText => ResourceManager.GetString("PowerMeterDetailText", Culture);
        internal static string PyrocamIIIDetailText => ResourceManager.GetString("PyrocamIIIDetailText", Culture);
        internal static string PyrocamIIIHRIVDetailText => ResourceManager.GetString("PyrocamIIIHRIVDetailText", Culture);
        internal static string PyrocamIIINonCompatibilityText => ResourceManager.GetString("PyrocamIIINonCompatibilityText", Culture);
        internal static string RebootRequiredText => ResourceManager.GetString("RebootRequiredText", Culture);
        internal static string RestartConsoleServiceText => ResourceManager.GetString("RestartConsoleServiceText", Culture);
        internal static string SP204SDetailText => ResourceManager.GetString("SP204SDetailText", Culture);
        internal static string SP300DetailText => ResourceManager.GetString("SP300DetailText", Culture);
        internal static string SP504SDetailText => ResourceManager.GetString("SP504SDetailText", Culture);
        internal static string SP92XDetailText => ResourceManager.GetString("SP92XDetailText", Culture);
        internal static string SP932UDetailText => ResourceManager.GetString("SP932UDetailText", Culture);
        internal static string SucceededText => ResourceManager.GetString("SucceededText", Culture);
        internal static string UnsupportedOn32BitText => ResourceManager.GetString("UnsupportedOn32BitText", Culture);
        internal static string UnsupportedOn64BitText => ResourceManager.GetString("UnsupportedOn64BitText", Culture);
        internal static string UpgradeText2 => ResourceManager.GetString("UpgradeText2", Culture);
        internal static string VimbaDetailText => ResourceManager.GetString("VimbaDetailText", Culture);
        internal static string Xenics64BitText => ResourceManager.GetString("Xenics64BitText", Culture);
        internal static string XenicsDetailText => ResourceManager.GetString("XenicsDetailText", Culture);
    }
}
