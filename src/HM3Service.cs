namespace WinServiceHost
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Configuration;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.ServiceProcess;
    using Minotia.Configuration;
    using WinServiceHost.Configuration;

    #endregion

    /// <summary>
    /// The HM 3 service.
    /// </summary>
    public class HM3Service : ServiceBase
    {
        #region Static Fields

        /// <summary>
        /// The _services.
        /// </summary>
        private static List<ServiceDescription> _services = new List<ServiceDescription>();

        #endregion

        #region Fields

        /// <summary>
        /// The components.
        /// </summary>
        private IContainer components;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HM3Service"/> class.
        /// </summary>
        public HM3Service()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Starts the services without the Service Control Manager.
        /// </summary>
        public void DebugStart()
        {
            // Runs the same start path the Service Control Manager would, with an empty argument
            // list.
            this.OnStart(new string[0]);
        }

        #endregion

        #region Methods

        /// <summary>
        /// When implemented in a derived class, executes when a Start command is sent to the service 
        ///   by the Service Control Manager (SCM) or when the operating system starts (for a service that 
        /// starts automatically). 
        /// Specifies actions to take when the service starts.
        /// </summary>
        /// <param name="args">
        /// Data passed by the start command.
        /// </param>
        protected override void OnStart(string[] args)
        {
            try
            {
                // The setting is in seconds and the request takes milliseconds, e.g. 30 becomes
                // 30000. A missing or non-numeric value skips the request.
                string serviceStartupTimeout = System.Configuration.ConfigurationManager.AppSettings["ServiceStartupTimeoutSecondsAdd"];
                int sec = 0;
                if (int.TryParse(serviceStartupTimeout, out sec))
                {
                    this.RequestAdditionalTime(sec * 1000);
                }
            }
            catch
            {
            }

            // Sets the current folder to the executable's folder. Relative settings paths resolved
            // below, and relative paths used by components, then point there. This must run before
            // GetFullPath.
            Environment.CurrentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            ServicesSection servicesSection = System.Configuration.ConfigurationManager.GetSection("services") as ServicesSection;

            foreach (ServicesConfigurationElement service in servicesSection.Services)
            {
                try
                {
                    // With throwOnError set, an unknown type name throws. The catch logs it and
                    // skips that entry while the remaining entries still load.
                    Type serviceType = Type.GetType(service.ServiceType, true);
                    string configurationPath = service.ConfigPath;
                    if (string.IsNullOrEmpty(configurationPath))
                    {
                        configurationPath = serviceType.Assembly.Location + ".config";
                    }
                    else
                    {
                        configurationPath = Path.GetFullPath(configurationPath);
                    }

                    // The entry is recorded before its settings are registered, so it is still
                    // started even if registration throws.
                    _services.Add(new ServiceDescription(service.Name, serviceType, configurationPath, service.IsWcfService));
                    Minotia.Configuration.ConfigurationManager.AddConfiguration(configurationPath);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine($"********* {DateTime.Now:dd-MM-yyyy HH:mm:ss} **********");
                    Trace.WriteLine(ex.Message);
                    // Logs every nested message, outermost first.
                    while (ex.InnerException != null)
                    {
                        ex = ex.InnerException;
                        Trace.WriteLine(ex.Message);
                    }
                    Trace.WriteLine("--------------------------------");
                }
            }

            // Every entry is registered before any component starts. Entries that failed above are
            // not started.
            StartServices();
        }

        /// <summary>
        /// When implemented in a derived class, executes when a Stop command is sent to the service 
        ///   by the Service Control Manager (SCM).
        /// Specifies actions to take when a service stops running.
        /// </summary>
        protected override void OnStop()
        {
            StopServices();
        }

        /// <summary>
        /// Releases the resources used by the service.
        /// </summary>
        /// <param name="disposing">
        /// True to release managed resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The start services.
        /// </summary>
        private static void StartServices()
        {
            foreach (ServiceDescription service in _services)
            {
                try
                {
                    if (service.IsWcfService)
                    {
                        // No base addresses are passed, so the endpoints come from the component's
                        // own settings file.
                        var serviceHost = new CustomServiceHost(service.ServiceType, service.ConfigurationPath, new Uri[0]);
                        serviceHost.Open();
                        // Set only after Open succeeds. A host that fails to open is never stored,
                        // and the stop step skips it.
                        service.Service = serviceHost;
                        Trace.WriteLine(service.Name + " started");
                    }
                    else
                    {
                        // Checked before construction, so a type that does not implement IService
                        // is never instantiated.
                        if (!typeof(IService).IsAssignableFrom(service.ServiceType))
                        {
                            Trace.WriteLine(service.Name + " not IService");
                            continue;
                        }

                        // Needs a public parameterless constructor. Otherwise the exception is
                        // logged as a start failure.
                        var serviceInstance = Activator.CreateInstance(service.ServiceType) as Minotia.Configuration.IService;

                        // Settings are looked up by the same full path that was registered during
                        // start-up. Without a match, the component starts with no settings
                        // applied.
                        if (!string.IsNullOrEmpty(service.ConfigurationPath) && Minotia.Configuration.ConfigurationManager.Configurations.ContainsKey(service.ConfigurationPath))
                        {
                            serviceInstance.SetConfiguration(Minotia.Configuration.ConfigurationManager.Configurations[service.ConfigurationPath].Configuration);
                        }

                        serviceInstance.StartService();
                        service.Service = serviceInstance;
                        Trace.WriteLine(service.Name + " started");
                    }
                }
                catch (Exception e)
                {
                    LogException(service.Name, true, e);
                }
            }
        }

        /// <summary>
        /// The stop services.
        /// </summary>
        private static void StopServices()
        {
            // Stops in registration order. A failure is logged and does not prevent the remaining
            // components from stopping.
            foreach (ServiceDescription service in _services)
            {
                try
                {
                    if (service.IsWcfService)
                    {
                        var serviceHost = service.Service as CustomServiceHost;
                        if (serviceHost != null)
                        {
                            serviceHost.Close();
                            Trace.WriteLine(service.Name + " stopped");
                        }
                    }
                    else
                    {
                        if (!typeof(IService).IsAssignableFrom(service.ServiceType))
                        {
                            continue;
                        }

                        var serviceInstance = service.Service as IService;
                        if (serviceInstance != null)
                        {
                            serviceInstance.StopService();
                            Trace.WriteLine(service.Name + " stopped");
                        }
                    }
                }
                catch (Exception e)
                {
                    LogException(service.Name, false, e);
                }
            }
        }

        /// <summary>
        /// The log exception.
        /// </summary>
        /// <param name="serviceName">
        /// The service name.
        /// </param>
        /// <param name="onStart">
        /// The on start.
        /// </param>
        /// <param name="ex">
        /// The ex.
        /// </param>
        private static void LogException(string serviceName, bool onStart, Exception ex)
        {
            Trace.WriteLine($"********* {DateTime.Now:dd-MM-yyyy HH:mm:ss} **********");
            Trace.WriteLine($"Failed to {(onStart ? "start" : "stop")} service: {serviceName}");
            Trace.WriteLine(ex.Message);
            while (ex.InnerException != null)
            {
                ex = ex.InnerException;
                Trace.WriteLine(ex.Message);
            }
            Trace.WriteLine("--------------------------------");
        }

        /// <summary>
        /// Initializes the service's components.
        /// </summary>
        private void InitializeComponent()
        {
            this.ServiceName = "HM3.Services";
        }

        #endregion
    }
}
