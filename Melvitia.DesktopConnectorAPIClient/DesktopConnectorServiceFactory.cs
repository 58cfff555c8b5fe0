using Autodesk.Common.Windows.ServiceModel;

namespace Melvitia.DesktopConnectorAPIClient
{
    /// <summary>
    /// Connects to version 7 of the desktop connector's API on this machine (a named pipe).
    /// </summary>
    public sealed class DesktopConnectorServiceFactory : IDesktopConnectorServiceFactory
    {
        private const string Endpoint = "://localhost/Autodesk/DesktopConnectorService/v7";
        private const string BindingNamespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7";

        private readonly IWcfServiceBindingDetails _bindingDetails;

        public DesktopConnectorServiceFactory()
            : this(new NetNamedPipeServiceBindingDetails(Endpoint, BindingNamespace))
        {
        }

        /// <summary>Connects to the API at another address (another transport or endpoint).</summary>
        public DesktopConnectorServiceFactory(IWcfServiceBindingDetails bindingDetails)
        {
            _bindingDetails = bindingDetails;
        }

        public IDesktopConnectorService Create() => new DesktopConnectorService(_bindingDetails);
    }
}
