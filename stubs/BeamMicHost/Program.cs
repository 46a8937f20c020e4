// Stand-in for the host application: it only serves the console service on the console
// channel (loopback, port from FENRERIA_CONSOLE_PORT) and runs until it is stopped.
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Threading;
using Fenreria.Interfaces.ConsoleService;
using Fenreria.Remoting;

namespace BeamMicHost
{
    public static class Program
    {
        public static void Main()
        {
            ConsoleChannel consoleChannel = ConsoleChannel.Default;
            ChannelServices.RegisterChannel(ChannelBuilder.Default.BuildServer(consoleChannel), false);
            RemotingServices.Marshal(new ConsoleService(), ConsoleChannel.ServiceName);
            Console.WriteLine("BeamMicHost listening on " + consoleChannel.Url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
