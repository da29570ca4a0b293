// Stand-in for the Minotia.Configuration library, which can't be had here: the members the host
// and its components call, written from those callers.
namespace Minotia.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.IO;

    /// <summary>
    /// Keeps the settings of hosted components, by settings file path or by endpoint address.
    /// </summary>
    public static class ConfigurationManager
    {
        /// <summary>
        /// Gets the registered settings, keyed by full file path or by endpoint address.
        /// </summary>
        public static Dictionary<string, ConfigurationEntry> Configurations { get; } = new Dictionary<string, ConfigurationEntry>();

        /// <summary>
        /// Opens a settings file and keeps it under its path. A path with no file registers nothing.
        /// </summary>
        /// <param name="configurationPath">
        /// The settings file's full path.
        /// </param>
        public static void AddConfiguration(string configurationPath)
        {
            if (!File.Exists(configurationPath))
            {
                return;
            }

            var fileMap = new ExeConfigurationFileMap { ExeConfigFilename = configurationPath };
            Configurations[configurationPath] = new ConfigurationEntry(
                System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None));
        }

        /// <summary>
        /// Keeps settings under an endpoint's address, where the service at that address finds them.
        /// </summary>
        /// <param name="address">
        /// The endpoint's address.
        /// </param>
        /// <param name="configuration">
        /// The service's settings.
        /// </param>
        public static void AddConfiguration(Uri address, System.Configuration.Configuration configuration)
        {
            Configurations[address.ToString()] = new ConfigurationEntry(configuration);
        }
    }
}
