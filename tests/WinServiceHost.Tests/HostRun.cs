namespace WinServiceHost.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;
    using Xunit;

    /// <summary>
    /// The built host in a folder of its own, with a config the test writes, run under mono-service.
    /// </summary>
    internal sealed class HostRun : IDisposable
    {
        private readonly Process process;

        /// <summary>
        /// Copies the host beside the test's components, writes its config and the further files
        /// given as pairs of path and content, and starts it.
        /// </summary>
        public HostRun(string services, string serviceModel = "", params string[] files)
        {
            this.Folder = Path.Combine(Path.GetTempPath(), "host-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.Folder);
            foreach (string pattern in new[] { "*.dll", "*.exe", "*.config" })
            {
                foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, pattern))
                {
                    File.Copy(file, Path.Combine(this.Folder, Path.GetFileName(file)));
                }
            }

            this.Write("WinServiceHost.exe.config", "<configuration><configSections>"
                + "<section name=\"services\" type=\"WinServiceHost.Configuration.ServicesSection, WinServiceHost\" />"
                + "</configSections><services>" + services + "</services>"
                + "<appSettings><add key=\"Greeting\" value=\"Hi\" /></appSettings>"
                + "<system.diagnostics><trace autoflush=\"true\"><listeners><add name=\"log\" "
                + "type=\"System.Diagnostics.TextWriterTraceListener\" initializeData=\"host.log\" />"
                + "</listeners></trace></system.diagnostics>"
                + "<system.serviceModel>" + serviceModel + "<behaviors><serviceBehaviors><behavior name=\"\" />"
                + "</serviceBehaviors></behaviors></system.serviceModel></configuration>");
            for (int i = 0; i < files.Length; i += 2)
            {
                this.Write(files[i], files[i + 1]);
            }

            // Started from another folder, so that only the host's own change of folder makes
            // relative paths point at its exe's folder.
            var startInfo = new ProcessStartInfo("mono-service", "--no-daemon -l:" + this.PathOf("host.lock") + " " + this.PathOf("WinServiceHost.exe"))
            {
                UseShellExecute = false,
                WorkingDirectory = Path.GetTempPath(),
            };
            this.process = Process.Start(startInfo);
        }

        /// <summary>
        /// Gets the host's folder.
        /// </summary>
        public string Folder { get; }

        /// <summary>
        /// Gets the trace log so far.
        /// </summary>
        public string Log => File.Exists(this.PathOf("host.log")) ? File.ReadAllText(this.PathOf("host.log")) : string.Empty;

        /// <summary>
        /// Waits until the trace log holds a text.
        /// </summary>
        public string WaitForLog(string text)
        {
            for (int i = 0; i < 300 && !this.Log.Contains(text); i++)
            {
                Thread.Sleep(100);
            }

            Assert.Contains(text, this.Log);
            return this.Log;
        }

        /// <summary>
        /// Sends SIGTERM to the lock file's process, as a user stops the host, and waits for its end.
        /// </summary>
        public string Stop()
        {
            Process.Start("kill", File.ReadAllText(this.PathOf("host.lock")).Trim()).WaitForExit();
            Assert.True(this.process.WaitForExit(30000), "the host did not stop");
            return this.Log;
        }

        /// <summary>
        /// Gets a path in the host's folder.
        /// </summary>
        public string PathOf(string name)
        {
            return Path.Combine(this.Folder, name);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            if (!this.process.HasExited)
            {
                this.process.Kill();
            }

            Directory.Delete(this.Folder, true);
        }

        private void Write(string name, string content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(this.PathOf(name)));
            File.WriteAllText(this.PathOf(name), content);
        }
    }
}
