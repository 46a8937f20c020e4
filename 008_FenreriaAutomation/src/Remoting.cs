using System;
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using Fenreria.Interfaces.ConsoleService;
using Fenreria.TreePattern.Interfaces;

namespace Fenreria.Remoting
{
    /// <summary>
    /// Builds the TCP remoting channels: the host's channel on the console port, and a client
    /// channel of its own for each client, so releasing one client leaves the others working.
    /// </summary>
    public class ChannelBuilder
    {
        public static ChannelBuilder Default => new ChannelBuilder();

        public IChannel BuildServer(ConsoleChannel consoleChannel)
        {
            IDictionary properties = new Hashtable();
            properties["name"] = "FenreriaConsole";
            properties["port"] = consoleChannel.Port;
            properties["bindTo"] = consoleChannel.HostName;
            properties["machineName"] = consoleChannel.HostName;
            return new TcpChannel(properties, null, null);
        }

        public IChannel BuildClient()
        {
            IDictionary properties = new Hashtable();
            properties["name"] = "FenreriaClient" + Guid.NewGuid().ToString("N");
            return new TcpClientChannel(properties, null);
        }
    }

    /// <summary>
    /// Client of the host application's console service: registers its own client channel and
    /// asks the service for the automation trunk of a named instance.
    /// </summary>
    public class BeamGageAutomation : IDisposable
    {
        private readonly IChannel _channel;
        private readonly IConsoleService _consoleService;

        public BeamGageAutomation(ConsoleChannel consoleChannel, ChannelBuilder channelBuilder)
        {
            _channel = channelBuilder.BuildClient();
            ChannelServices.RegisterChannel(_channel, false);
            _consoleService = (IConsoleService)Activator.GetObject(typeof(IConsoleService), consoleChannel.Url);
        }

        public ISupportGetInterfaceX GetV5Instance(string instanceName, ServerTypes serverType, bool showGUI)
        {
            return _consoleService.GetV5Instance(instanceName, serverType, showGUI);
        }

        public void Dispose()
        {
            ChannelServices.UnregisterChannel(_channel);
        }
    }
}
