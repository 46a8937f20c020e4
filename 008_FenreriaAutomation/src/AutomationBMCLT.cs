/*
 * Resolves automation interfaces by string key, creating the results and logger wrappers over the
 * core trunk on first request and caching them.
 */
using Fenreria.TreePattern;
using Fenreria.TreePattern.Interfaces;

namespace Fenreria.Automation
{
    public class AutomationBMCLT :
        AutomationBaseCLT
    {
        public AutomationBMCLT(ICoreLogicTrunk v5Trunk)
            : base(v5Trunk)
        {
        }

        public override object GetInterfaceX(string interfaceX)
        {
            // A cached key returns at once; otherwise a known key is stored first and the base
            // lookup gives the result, while unknown keys go to the base untouched.
            if (_interfaceDict.ContainsKey(interfaceX))
                return _interfaceDict[interfaceX];

            if (interfaceX == "AUTOMATION_RESULTS_POWER_ENERGY")
                _interfaceDict[interfaceX] = new AutomationResultsPowerEnergy(_v5Core);
            if (interfaceX == "AUTOMATION_RESULTS_FRAME_INFO")
                _interfaceDict[interfaceX] = new AutomationResultsFrameInfo(_v5Core);
            if (interfaceX == "AUTOMATION_RESULTS_SPATIAL")
                _interfaceDict[interfaceX] = new AutomationResultsSpatial(_v5Core);

            if (interfaceX == "AUTOMATION_LOGGER")
                _interfaceDict[interfaceX] = new AutomationLogger(_v5Core);
            return base.GetInterfaceX(interfaceX);
        }
    }
}
