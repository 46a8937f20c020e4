/*
 * Tests the BeamMic automation client against a real host process reached through .NET Remoting.
 * BeamMicHostFixture starts the host once for the class. Before that it picks a free loopback port
 * and publishes it through the variable named by ConsoleChannel.PortVariable, both in this process
 * and in the host's environment. The tests build AutomatedBeamMic objects that reach the host
 * through that variable and check the results they hand out and the logger's properties. They also
 * check GetInterfaceX of AutomationBMCLT on an empty trunk, and that a failed connection leaves no
 * remoting channel registered behind.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Threading.Tasks;
using Fenreria.Automation;
using Fenreria.Interfaces.ConsoleService;
using Fenreria.TreePattern;
using Xunit;

namespace Net48Tests
{
    /// <summary>
    /// Starts the BeamMicHost stand-in under mono on a free loopback port and points
    /// FENRERIA_CONSOLE_PORT at it; stops it at the end.
    /// </summary>
    public sealed class BeamMicHostFixture : IDisposable
    {
        private readonly Process _host;

        public BeamMicHostFixture()
        {
            // The port is also set in this process's environment, since the clients the tests
            // build read it here.
            string port = FreePort().ToString();
            Environment.SetEnvironmentVariable(ConsoleChannel.PortVariable, port);
            // CodeBase gives the test assembly's location as a URI, and BeamMicHost.exe is
            // expected in the same directory.
            string directory = Path.GetDirectoryName(new Uri(typeof(BeamMicHostFixture).Assembly.CodeBase).LocalPath);
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(directory, "BeamMicHost.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            start.EnvironmentVariables[ConsoleChannel.PortVariable] = port;
            _host = Process.Start(start);
            // The host's first line of standard output is taken as the sign that it listens. A
            // null line means its output ended first, so the host is stopped and the fixture
            // fails.
            Task<string> listening = _host.StandardOutput.ReadLineAsync();
            if (!listening.Wait(TimeSpan.FromSeconds(30)) || listening.Result == null)
            {
                Dispose();
                throw new InvalidOperationException("BeamMicHost did not start listening.");
            }
        }

        public static int FreePort()
        {
            // Port 0 lets the system pick a free port, and the listener is stopped again so the
            // host can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // The host may already have ended, as when it never started listening.
            if (!_host.HasExited)
                _host.Kill();
            _host.Dispose();
        }
    }

    public class AutomationTests : IClassFixture<BeamMicHostFixture>
    {
        [Fact]
        public void AutomatedBeamMicGetsTheNamedInstanceAndItsResultsFromTheHost()
        {
            // Instance and SpatialResults are expected to be remoting proxies into the host, while
            // the power and frame results only need to exist.
            using (AutomatedBeamMic beamMic = new AutomatedBeamMic(new AutomationLabViewInjector { Name = "Connect", LaunchUI = false }))
            {
                Assert.True(RemotingServices.IsTransparentProxy(beamMic.Instance));
                Assert.NotNull(beamMic.PowerEnergyResults);
                Assert.NotNull(beamMic.FrameInfoResults);
                Assert.True(RemotingServices.IsTransparentProxy(beamMic.SpatialResults));
            }
        }

        [Fact]
        public void LoggerKeepsWhatIsSetThroughIALogger()
        {
            using (AutomatedBeamMic beamMic = new AutomatedBeamMic("Logger", false))
            {
                IALogger logger = beamMic.Logger;
                logger.LogName = "results.csv";
                Assert.Equal("results.csv", logger.LogName);
                logger.EnableLogging(true);
                Assert.True(logger.LoggingEnabled);
                logger.EnableLogging(false);
                Assert.False(logger.LoggingEnabled);
                foreach (ALoggerSubscriptionTypes mode in new[] { ALoggerSubscriptionTypes.TIME, ALoggerSubscriptionTypes.CONTINUOUS, ALoggerSubscriptionTypes.FRAMES })
                {
                    logger.LoggerSubscription = mode;
                    Assert.Equal(mode, logger.LoggerSubscription);
                }
                // 42 is no member of the enum, and the test expects the last valid value, FRAMES,
                // to remain.
                logger.LoggerSubscription = (ALoggerSubscriptionTypes)42;
                Assert.Equal(ALoggerSubscriptionTypes.FRAMES, logger.LoggerSubscription);
                logger.Frames = 25;
                logger.Time = 3000;
                Assert.Equal(25u, logger.Frames);
                Assert.Equal(3000u, logger.Time);
            }
        }

        [Fact]
        public void GetInterfaceXHandsOutTheSameObjectForAKeyAskedTwice()
        {
            // The bare trunk has nothing registered, yet these two keys are expected to give an
            // object, and the same object on a second request.
            AutomationBMCLT clt = new AutomationBMCLT(new CoreLogicTrunk());
            foreach (string key in new[] { "AUTOMATION_RESULTS_SPATIAL", "AUTOMATION_INSTANCE" })
            {
                object first = clt.GetInterfaceX(key);
                Assert.NotNull(first);
                Assert.Same(first, clt.GetInterfaceX(key));
            }
        }

        [Fact]
        public void CoreTrunkWithoutLoggerTrunkRaisesCoreCorruption()
        {
            AutomationBMCLT clt = new AutomationBMCLT(new CoreLogicTrunk());
            // The logger key needs a logger trunk, which the bare trunk lacks.
            Assert.Throws<AutomationCoreCorruptionException>(() => clt.GetInterfaceX("AUTOMATION_LOGGER"));
        }

        [Fact]
        public void WithNoHostListeningConstructionThrowsAndReleasesItsClient()
        {
            string hostPort = Environment.GetEnvironmentVariable(ConsoleChannel.PortVariable);
            int channels = ChannelServices.RegisteredChannels.Length;
            // A port just found free has nothing listening on it, so the connection must fail.
            Environment.SetEnvironmentVariable(ConsoleChannel.PortVariable, BeamMicHostFixture.FreePort().ToString());
            try
            {
                Assert.ThrowsAny<Exception>(() => new AutomatedBeamMic("NoHost", false));
                // An equal channel count shows the failed constructor leaves no extra remoting
                // channel registered.
                Assert.Equal(channels, ChannelServices.RegisteredChannels.Length);
            }
            finally
            {
                // Restoring the fixture's port keeps the host reachable for the other tests, and
                // xUnit runs the tests of one class one at a time.
                Environment.SetEnvironmentVariable(ConsoleChannel.PortVariable, hostPort);
            }
        }
    }
}
