/*
 * Opens a BeamMic server instance through a BeamGageAutomation client, keeps that client for
 * teardown, and exposes the results and logger interfaces looked up by string key on the instance
 * handle. The constructor must succeed before any property is read, since each property goes
 * through that handle.
 */
using System.Net.Sockets;
using System.Runtime.Remoting;
using Fenreria.Interfaces.ConsoleService;
using Fenreria.Remoting;
using Fenreria.TreePattern;

namespace Fenreria.Automation
{
    public class AutomatedBeamMic :
        AutomatedBase
    {
        #region Internals

        private readonly BeamGageAutomation _automationClient;

        #endregion

        public AutomatedBeamMic(AutomationLabViewInjector injector)
            : this(injector.Name, injector.LaunchUI)
        {
        }

        public AutomatedBeamMic(string instanceName, bool showGUI)
        {
            _automationClient = new BeamGageAutomation(ConsoleChannel.Default, ChannelBuilder.Default);
            try
            {
                // If getting the instance throws, the client is disposed and the exception
                // rethrown, so a half-built object never holds an open client.
                _clt = _automationClient.GetV5Instance(instanceName, ServerTypes.BeamMic, showGUI);
            }
            catch
            {
                _automationClient.Dispose();
                throw;
            }
            Instance = (IAutomationInstance)_clt.GetInterfaceX("AUTOMATION_INSTANCE");
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // On the finalizer path (disposing false) the method stops here; the client is
            // released only on explicit disposal, with remoting or socket failures swallowed.
            if (!disposing) return;
            try
            {
                _automationClient?.Dispose();
            }
            catch (RemotingException) { }
            catch (SocketException) { }
        }
        /// <summary>
        /// Each access repeats the lookup; a returned object of the wrong type throws
        /// InvalidCastException.
        /// </summary>
        public IAResultsPowerEnergy PowerEnergyResults => (IAResultsPowerEnergy)_clt.GetInterfaceX("AUTOMATION_RESULTS_POWER_ENERGY");
        public IAResultsFrameInfo FrameInfoResults => (IAResultsFrameInfo)_clt.GetInterfaceX("AUTOMATION_RESULTS_FRAME_INFO");
        public IAResultsSpatial SpatialResults => (IAResultsSpatial)_clt.GetInterfaceX("AUTOMATION_RESULTS_SPATIAL");
        public IALogger Logger => (IALogger)_clt.GetInterfaceX("AUTOMATION_LOGGER");
    }
}
