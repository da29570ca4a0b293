/*
 * Runs the built host the way a user does: each HostRun test writes a services section and WCF
 * settings, starts the host under mono-service, and reads the trace log, status.txt or a WCF
 * reply. One test instead calls HM3Service.DebugStart inside the test process. The string
 * constants build the attributes of plain, non-WCF entries.
 */
namespace WinServiceHost.Tests
{
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.ServiceModel;
    using StandIns;
    using Xunit;

    /// <summary>
    /// The host's jobs, run as a user runs them.
    /// </summary>
    public class HostTests
    {
        /// <summary>
        /// The spaces on both sides let it sit between two attributes.
        /// </summary>
        private const string Plain = " isWcfService=\"false\" ";

        private const string Recording = "type=\"WinServiceHost.Tests.RecordingComponent, WinServiceHost.Tests\"" + Plain;

        [Fact]
        public void StartsBothStandInsUnderMonoServiceAndStopsThemOnSigterm()
        {
            // Port 0 lets the system pick a free port, and the listener is stopped at once so the
            // host can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string address = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/greeting";
            listener.Stop();

            // The endpoint's address is the one GreetingService uses to look up its settings.
            using (var host = new HostRun(
                "<service name=\"Greeting\" type=\"StandIns.GreetingService, StandIns\" />"
                + "<service name=\"StatusFile\" type=\"StandIns.StatusFileComponent, StandIns\" settingsPath=\"StatusFileComponent.config\"" + Plain + "/>",
                "<services><service name=\"StandIns.GreetingService\"><endpoint address=\"" + address
                + "\" binding=\"basicHttpBinding\" contract=\"StandIns.IGreetingService\" /></service></services>"))
            {
                // Only StatusFile is awaited, so the Greeting check that follows relies on
                // Greeting being logged first.
                host.WaitForLog("StatusFile started");
                Assert.Contains("Greeting started", host.Log);
                // StatusFileComponent.config is copied from the test's output folder, and its
                // relative status.txt resolves in the host's folder.
                Assert.Equal("started\n", File.ReadAllText(host.PathOf("status.txt")));

                var factory = new ChannelFactory<IGreetingService>(new BasicHttpBinding(), address);
                // "Hi" is the Greeting appSetting that HostRun writes into the host config, so
                // this reply shows the settings reached the service under its endpoint address.
                Assert.Equal("Hi, Ann", factory.CreateChannel().Greet("Ann"));
                factory.Close();

                string log = host.Stop();
                Assert.Contains("Greeting stopped", log);
                Assert.Contains("StatusFile stopped", log);
                // Stopping appends to the file rather than rewriting it.
                Assert.Equal("started\nstopped\n", File.ReadAllText(host.PathOf("status.txt")));
            }
        }

        [Fact]
        public void DebugStartStartsTheComponentsOfTheTestProcessConfig()
        {
            // Deleted first so that content from an earlier run can't pass the check.
            string status = Path.Combine(Path.GetDirectoryName(typeof(HM3Service).Assembly.Location), "status.txt");
            File.Delete(status);

            new HM3Service().DebugStart();

            Assert.Equal("started\n", File.ReadAllText(status));
        }

        [Fact]
        public void OnStartSkipsBadEntriesFindsSettingsAndStopsPastAFailure()
        {
            // The trailing arguments are path and content pairs: the assembly's own config for
            // Default, a nested relative file, and WCF settings that declare no services.
            using (var host = new HostRun(
                "<service name=\"Missing\" type=\"WinServiceHost.Tests.NoSuchComponent, WinServiceHost.Tests\"" + Plain + "/>"
                + "<service name=\"NotService\" type=\"WinServiceHost.Tests.NotAService, WinServiceHost.Tests\"" + Plain + "/>"
                + "<service name=\"BadWcf\" type=\"StandIns.GreetingService, StandIns\" settingsPath=\"wcf.config\" />"
                + "<service name=\"Throwing\" type=\"WinServiceHost.Tests.FailingStopComponent, WinServiceHost.Tests\"" + Plain + "/>"
                + "<service name=\"Default\" " + Recording + "/>"
                + "<service name=\"Relative\" settingsPath=\"settings/relative.config\" " + Recording + "/>"
                + "<service name=\"NoSettings\" settingsPath=\"absent.config\" " + Recording + "/>",
                string.Empty,
                "WinServiceHost.Tests.dll.config",
                "<configuration><appSettings><add key=\"Label\" value=\"assembly file\" /></appSettings></configuration>",
                "settings/relative.config",
                "<configuration><appSettings><add key=\"Label\" value=\"relative file\" /></appSettings></configuration>",
                "wcf.config",
                "<configuration><system.serviceModel><services /></system.serviceModel></configuration>"))
            {
                // NoSettings is the last entry, so the earlier entries have been handled by then.
                string log = host.WaitForLog("NoSettings started");
                Assert.Contains("Could not load type 'WinServiceHost.Tests.NoSuchComponent'", log);
                Assert.Contains("NotService not IService", log);
                // The type was never constructed, since its constructor writes this line.
                Assert.DoesNotContain("NotAService created", log);
                Assert.Contains("Failed to start service: BadWcf\nServiceElement doesn't exist", log);
                // The component's own line comes before the host's "started" line.
                Assert.Contains("started with assembly file\nDefault started", log);
                Assert.Contains("started with relative file\nRelative started", log);
                // absent.config does not exist, so no settings are registered and the component
                // keeps its default label.
                Assert.Contains("started with no settings\nNoSettings started", log);

                log = host.Stop();
                Assert.Contains("Failed to stop service: Throwing\nstop refused", log);
                // A stop that throws does not keep later entries from stopping.
                Assert.Contains("NoSettings stopped", log);
            }
        }

        [Fact]
        public void AnExceptionOnAComponentsThreadReachesTheTraceLog()
        {
            using (var host = new HostRun("<service name=\"Thrower\" type=\"WinServiceHost.Tests.ThreadThrowingComponent, WinServiceHost.Tests\"" + Plain + "/>"))
            {
                // The header, the outer message and the inner message each appear on a line of
                // their own.
                Assert.Contains("Unhandled exception\nouter failure\ninner failure\n", host.WaitForLog("inner failure"));
            }
        }
    }
}
