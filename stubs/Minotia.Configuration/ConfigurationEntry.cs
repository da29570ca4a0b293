// Stand-in for the Minotia.Configuration library, which can't be had here: the members the host
// and its components call, written from those callers.
namespace Minotia.Configuration
{
    /// <summary>
    /// One registered settings file.
    /// </summary>
    public class ConfigurationEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationEntry"/> class.
        /// </summary>
        /// <param name="configuration">
        /// The opened settings.
        /// </param>
        public ConfigurationEntry(System.Configuration.Configuration configuration)
        {
            this.Configuration = configuration;
        }

        /// <summary>
        /// Gets the opened settings.
        /// </summary>
        public System.Configuration.Configuration Configuration { get; private set; }
    }
}
