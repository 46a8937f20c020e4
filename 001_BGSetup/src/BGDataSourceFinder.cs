/*
 * Returns a list of model names chosen by the running application type, extending
 * FilteringDataSourceFinder, which takes the wrapped finder and logger. Each call builds a fresh
 * list, so a caller that changes it cannot affect later calls.
 */
using System.Collections.Generic;
using BeamStack.Application;
using BeamStack.Diagnostics;
using Fenreria.Interfaces.DataSource;
using Fenreria.Shared;

namespace BG.Setup
{
    public class BGDataSourceFinder : FilteringDataSourceFinder
    {
        /// <summary>
        /// Read on every ModelFilter call, so the list follows the current application type.
        /// </summary>
        private readonly IApplicationInfo _applicationInfo;

        public BGDataSourceFinder( IDataSourceFinder dataSourceFinder, IApplicationInfo applicationInfo, IAppLogger logger)
            : base(dataSourceFinder, logger)
        {
            _applicationInfo = applicationInfo;
        }

        public override IList<string> ModelFilter()
        {
            // Fallback list for any application type other than LBP2T, LBP2F or Mic.
            var modelsToIgnore = new List<string>{
                "FileConsole",
                "BeamMaker",
                "SP503U",
                "SP620U",
                "GRAS20",
                "SP300",
                "SP928",
                "SP907",
                "SP920",
                "SP920S",
                "SP920G",
                "SP504S",
                "LT665",
                "LW11050",
                "LW11058",
                "SP932U",
                "SP203P",
                "SP204S",
                "SP402S",
                "OSI_182000",
                "Pyrocam III",
                "Pyrocam_III_HR",
                "Pyrocam_IV",
                "Pyrocam_IVs",
                "XenICs-XEVA",
                "XenICs-XS",
                "SP1201",
                "SP1203"
            };

            if (_applicationInfo.ApplicationType == ApplicationTypes.LBP2T || _applicationInfo.ApplicationType == ApplicationTypes.LBP2F)
            {
                // Replaces the default list rather than adding to it, so only these eight names
                // apply for LBP2T or LBP2F.
                modelsToIgnore = new List<string>{
                "BeamMaker",
                "SP203P",
                "SP932U",
                "SP928",
                "SP920S",
                "SP620U",
                "SP503U",
                "SP907",
            };
            }
            // Mic gets a single-name list; these checks exclude each other because one type is
            // compared.
            if (_applicationInfo.ApplicationType == ApplicationTypes.Mic)
            {
                modelsToIgnore = new List<string>{
                "FIREFLY_MV"
            };
            }

            return modelsToIgnore;
        }
    }
}
