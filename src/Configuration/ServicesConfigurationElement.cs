namespace WinServiceHost.Configuration
{
    #region Using Directives

    using System.Configuration;

    #endregion

    /// <summary>
    /// The services configuration element.
    /// </summary>
    public class ServicesConfigurationElement : ConfigurationElement
    {
        #region Properties

        /// <summary>
        /// Gets the name.
        /// </summary>
        [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
        internal string Name
        {
            get
            {
                return (string)this["name"];
            }
        }

        /// <summary>
        /// Gets the service type.
        /// </summary>
        [ConfigurationProperty("type", IsRequired = true)]
        internal string ServiceType
        {
            get
            {
                return (string)this["type"];
            }
        }

        /// <summary>
        /// Gets the config path.
        /// </summary>
        [ConfigurationProperty("settingsPath", IsRequired = false, DefaultValue = "")]
        internal string ConfigPath
        {
            get
            {
                // An empty value makes the host use the component assembly's own file, e.g.
                // Foo.dll.config. A relative value is resolved against the service's folder.
                return (string)this["settingsPath"];
            }
        }

        /// <summary>
        /// Gets a indication if this service is a service based on Wcf
        /// </summary>
        [ConfigurationProperty("isWcfService", IsRequired = false, DefaultValue = true)]
        internal bool IsWcfService
        {
            get
            {
                // Defaults to true, so a plain component must set this to false explicitly, or it
                // is hosted as a web service instead.
                return (bool)this["isWcfService"];
            } 
        }
        #endregion    
    }
}
