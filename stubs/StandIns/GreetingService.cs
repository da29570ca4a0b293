// Stand-in for a hosted WCF component, which can't be had here. Its endpoint is in the host's
// config; it finds its settings by that endpoint's address.
namespace StandIns
{
    using System.ServiceModel;
    using Minotia.Configuration;

    /// <summary>
    /// The greeting contract.
    /// </summary>
    [ServiceContract]
    public interface IGreetingService
    {
        /// <summary>
        /// Greets a caller.
        /// </summary>
        /// <param name="name">
        /// The caller's name.
        /// </param>
        /// <returns>
        /// The greeting from the settings, followed by the name.
        /// </returns>
        [OperationContract]
        string Greet(string name);
    }

    /// <summary>
    /// Greets callers with the "Greeting" value of the settings registered for its endpoint.
    /// </summary>
    public class GreetingService : IGreetingService
    {
        /// <inheritdoc />
        public string Greet(string name)
        {
            string address = OperationContext.Current.EndpointDispatcher.EndpointAddress.Uri.ToString();
            var configuration = ConfigurationManager.Configurations[address].Configuration;
            return configuration.AppSettings.Settings["Greeting"].Value + ", " + name;
        }
    }
}
