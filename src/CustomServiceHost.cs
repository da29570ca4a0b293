/*
 * Service host that can take its WCF service settings from a chosen config file, then passes the
 * opened configuration to Minotia.Configuration.ConfigurationManager once per endpoint address.
 * The base class runs ApplyConfiguration during InitializeDescription, so the path field must be
 * set before that call.
 */
using System;
using System.Configuration;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;

namespace WinServiceHost
{
    internal class CustomServiceHost : ServiceHost
    {
        private string _configurationPath;

        /// <summary>
        /// The base constructor applies configuration right away while the path is still null, so
        /// this form falls back to the assembly's config file.
        /// </summary>
        public CustomServiceHost(Type serviceType) : base(serviceType) {}

        public CustomServiceHost(Type serviceType, string configurationPath, params Uri[] baseAddresses)
        {
            // Set before InitializeDescription, because that call triggers ApplyConfiguration,
            // which reads this field.
            _configurationPath=configurationPath;
            InitializeDescription(serviceType, new UriSchemeKeyedCollection(baseAddresses));
        }

        protected override void ApplyConfiguration()
        {
            System.Configuration.Configuration configuration = null;
            if (!String.IsNullOrEmpty(_configurationPath) && File.Exists(_configurationPath))
            {
                configuration = LoadConfigFromCustomLocation(_configurationPath);
            }
            else //тот каасс указан при конструкторе
            {
                // For a service in Foo.dll this gives Foo.dll.config beside the assembly.
                string fileName = Description.ServiceType.Assembly.Location + ".config";
                if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                {
                    // Without a file next to the assembly, the standard host config is applied and
                    // the running executable's config is opened for the registrations below.
                    base.ApplyConfiguration();
                    configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                }
                else
                {
                    configuration = LoadConfigFromCustomLocation(fileName);
                }
            }

            foreach (ServiceEndpoint endPoint in Description.Endpoints)
            {
                Minotia.Configuration.ConfigurationManager.AddConfiguration(endPoint.Address.Uri,configuration);
            }
        }

        private System.Configuration.Configuration LoadConfigFromCustomLocation(string configFilename)
        {
            var configFile = new ExeConfigurationFileMap();
            configFile.ExeConfigFilename = configFilename;

            System.Configuration.Configuration configuration = ConfigurationManager.OpenMappedExeConfiguration(
                configFile, ConfigurationUserLevel.None);

            ServiceModelSectionGroup serviceModelSectionGroup = ServiceModelSectionGroup.GetSectionGroup(configuration);
            bool serviceConfigurationLoaded = false;
            // Only the first service element whose name matches the description's
            // ConfigurationName is loaded, later matches are skipped, and no match throws.
            foreach (ServiceElement serviceElement in serviceModelSectionGroup.Services.Services)
            {
                if (!serviceConfigurationLoaded && serviceElement.Name == Description.ConfigurationName)
                {
                    LoadConfigurationSection(serviceElement);
                    serviceConfigurationLoaded = true;
                }
            }
            if (!serviceConfigurationLoaded)
                throw new ArgumentException("ServiceElement doesn't exist");

            return configuration;
        }
    }
}
