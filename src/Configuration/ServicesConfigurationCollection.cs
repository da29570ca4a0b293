/*
 * Collection of ServicesConfigurationElement entries read from configuration, keyed by each
 * entry's Name.
 */
using System;
using System.Configuration;

namespace WinServiceHost.Configuration
{
    internal class ServicesConfigurationCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new ServicesConfigurationElement();
        }

        protected override Object GetElementKey(ConfigurationElement element)
        {
            // The cast assumes every element came from CreateNewElement.
            return ((ServicesConfigurationElement)element).Name;
        }
    }
}
