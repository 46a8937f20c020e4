using System;
using System.Globalization;
using System.Net;
using Fenreria.TreePattern.Interfaces;

namespace Fenreria.Interfaces.ConsoleService
{
    public enum ServerTypes
    {
        BeamMic
    }

    /// <summary>
    /// The host application's console service: hands out the automation trunk of a named instance.
    /// </summary>
    public interface IConsoleService
    {
        ISupportGetInterfaceX GetV5Instance(string instanceName, ServerTypes serverType, bool showGUI);
    }

    /// <summary>
    /// Where the console service listens: the loopback address, on the TCP port named by the
    /// environment variable FENRERIA_CONSOLE_PORT (8765 when it is not set).
    /// </summary>
    public class ConsoleChannel
    {
        public const string PortVariable = "FENRERIA_CONSOLE_PORT";
        public const int DefaultPort = 8765;
        public const string ServiceName = "ConsoleService";

        public ConsoleChannel(int port)
        {
            Port = port;
        }

        public static ConsoleChannel Default
        {
            get
            {
                string port = Environment.GetEnvironmentVariable(PortVariable);
                return new ConsoleChannel(string.IsNullOrEmpty(port) ? DefaultPort : int.Parse(port, CultureInfo.InvariantCulture));
            }
        }

        public int Port { get; }

        public string HostName => IPAddress.Loopback.ToString();

        public string Url => "tcp://" + HostName + ":" + Port + "/" + ServiceName;
    }
}
