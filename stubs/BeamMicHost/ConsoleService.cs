// Stand-in for the host application's console service: for each instance name it creates, once,
// the automation trunk over a core trunk whose logger trunk holds a plain logger and subscription.
using System.Collections.Generic;
using Fenreria.Automation;
using Fenreria.Interfaces.ConsoleService;
using Fenreria.Interfaces.Logger;
using Fenreria.TreePattern;
using Fenreria.TreePattern.Interfaces;

namespace BeamMicHost
{
    public class ConsoleService : SingletonRefObject, IConsoleService
    {
        private readonly Dictionary<string, AutomationBMCLT> _instances = new Dictionary<string, AutomationBMCLT>();

        public ISupportGetInterfaceX GetV5Instance(string instanceName, ServerTypes serverType, bool showGUI)
        {
            // The stand-in has no user interface to show, and BeamMic is its only server type.
            lock (_instances)
            {
                AutomationBMCLT instance;
                if (!_instances.TryGetValue(instanceName, out instance))
                {
                    CoreLogicTrunk loggerTrunk = new CoreLogicTrunk();
                    loggerTrunk.Register(LoggerInterfaces.LOGGER.ToString(), new PlainLogger());
                    loggerTrunk.Register(LoggerInterfaces.LOGGER_SUBSCRIPTION.ToString(), new PlainLoggerSubscription());
                    CoreLogicTrunk coreTrunk = new CoreLogicTrunk();
                    coreTrunk.Register(LoggerInterfaces.LOGGER_TRUNK.ToString(), loggerTrunk);
                    instance = new AutomationBMCLT(coreTrunk);
                    _instances[instanceName] = instance;
                }
                return instance;
            }
        }
    }

    public class PlainLogger : ILogger
    {
        public string ResultsFileName { get; set; }
        public bool ResultsLoggingOn { get; set; }
    }

    public class PlainLoggerSubscription : ILoggerSubscription
    {
        public LogSubscriptionModes LogMode { get; set; }
        public uint NumFrames { get; set; }
        public uint Time { get; set; }
    }
}
