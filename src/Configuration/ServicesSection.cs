/*
 * Configuration section whose own body is the services collection.
 */
using System.Configuration;

namespace WinServiceHost.Configuration
{
    internal class ServicesSection : ConfigurationSection
    {
        /// <summary>
        /// The empty property name with IsDefaultCollection lets service items sit directly inside
        /// the section element.
        /// </summary>
        [ConfigurationProperty("", IsDefaultCollection = true)]
        [ConfigurationCollection(typeof(ServicesConfigurationCollection),
            AddItemName = "service")]
        public ServicesConfigurationCollection Services
        {
            get { return (ServicesConfigurationCollection)base[""]; }
        }
    }
}
