// Stand-in for a hosted plain component, which can't be had here. It writes to the file that its
// settings name when it starts and when it stops.
namespace StandIns
{
    using System;
    using System.IO;
    using Minotia.Configuration;

    /// <summary>
    /// Appends "started" and "stopped" to the file named by its "StatusFile" setting.
    /// </summary>
    public class StatusFileComponent : IService
    {
        private string statusFile;

        /// <inheritdoc />
        public void SetConfiguration(System.Configuration.Configuration configuration)
        {
            this.statusFile = configuration.AppSettings.Settings["StatusFile"].Value;
        }

        /// <inheritdoc />
        public void StartService()
        {
            File.AppendAllText(this.statusFile, "started" + Environment.NewLine);
        }

        /// <inheritdoc />
        public void StopService()
        {
            File.AppendAllText(this.statusFile, "stopped" + Environment.NewLine);
        }
    }
}
