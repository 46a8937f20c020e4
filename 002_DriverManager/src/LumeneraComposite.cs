using System;
using System.Collections.Generic;
using DriverManager.Properties;

namespace DriverManager
{
    /// <summary>
    /// The Lumenera family, listed as one entry in place of its series; they share one installer,
    /// so installing, upgrading or removing it once serves them all.
    /// </summary>
    public class LumeneraComposite : CompositeCameraSeries
    {
        private static readonly List<Type> TARGET_TYPES = new List<Type> { typeof(L11050Series), typeof(LT665), typeof(SP204S), typeof(SP932U) };

        private const string DISPLAYNAME = "Lumenera";
        private readonly string BASETEXT = Resources.LumeneraGenericDetailText;

        public LumeneraComposite(MainWindow window) : base(window) { }

        public override List<Type> TargetTypes => TARGET_TYPES;

        public override string DisplayName => DISPLAYNAME;

        public override string BaseText => BASETEXT;

        protected override Uri GetImageUri()
        {
            return new Uri($"/DriverManager;component/Resources/Images/Lumenera.png", UriKind.Relative);
        }
    }
}
