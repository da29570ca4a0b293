/*
 * Holds what the host knows about one service: its name, implementation type, config file path and
 * whether it is a WCF service.
 */
using System;

namespace WinServiceHost
{
    internal sealed class ServiceDescription
    {
        internal ServiceDescription(string name, Type serviceType, string configurationPath, bool isWcfService)
        {
            Name = name;
            ServiceType = serviceType;
            ConfigurationPath = configurationPath;
            IsWcfService = isWcfService;
        }

        internal string Name { get; set; }
        internal Type ServiceType { get; set; }
        internal string ConfigurationPath { get; set; }
        internal bool IsWcfService { get; set; }
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned.
        /// </summary>
        internal object Service { get; set; }
    }
}
