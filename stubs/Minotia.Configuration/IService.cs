// Stand-in for the Minotia.Configuration library, which can't be had here: the members the host
// and its components call, written from those callers.
namespace Minotia.Configuration
{
    /// <summary>
    /// A component that the host creates, gives its settings to, starts and stops.
    /// </summary>
    public interface IService
    {
        /// <summary>
        /// Hands the component the settings registered for it.
        /// </summary>
        /// <param name="configuration">
        /// The component's settings.
        /// </param>
        void SetConfiguration(System.Configuration.Configuration configuration);

        /// <summary>
        /// Starts the component.
        /// </summary>
        void StartService();

        /// <summary>
        /// Stops the component.
        /// </summary>
        void StopService();
    }
}
