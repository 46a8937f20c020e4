/*
 * Three thin results wrappers, each handing the core trunk to its results base class and exposing
 * it through the matching automation interface; AutomationBMCLT creates them on request.
 */
using Fenreria.TreePattern.Interfaces;

namespace Fenreria.Automation
{
    public class AutomationResultsFrameInfo : AutomationResultsFrameInfoBase, IAResultsFrameInfo
    {
        public AutomationResultsFrameInfo(ICoreLogicTrunk trunk) : base(trunk) { }
    }

    public class AutomationResultsPowerEnergy : AutomationResultsPowerEnergyBase, IAResultsPowerEnergy
    {
        public AutomationResultsPowerEnergy(ICoreLogicTrunk trunk) : base(trunk) { }
    }

    public class AutomationResultsSpatial : AutomationResultsSpatialBase, IAResultsSpatial
    {
        public AutomationResultsSpatial(ICoreLogicTrunk trunk) : base(trunk) { }
    }
}
