/*
 * Holds the settings for hosting the service: a scheme, an optional port and a trailing endpoint
 * segment, with XmlNamespace always taken from Constants. GetWcfServiceBindingDetails builds
 * named-pipe binding details from an endpoint the caller supplies, that namespace and WCF's
 * Transport security mode.
 */
using System.ServiceModel;

using Autodesk.Common.Windows.ServiceModel;

namespace JALVIREX.Service.Contracts
{
    public class ServiceConfiguration
    {
        /// <summary>
        /// NamedPipes is the only scheme declared.
        /// </summary>
        public enum ServiceScheme
        {
            NamedPipes
        }

        public ServiceConfiguration(
            ServiceScheme serviceScheme,
            int? port,
            string trailingEndpointSegment)
        {
            Scheme = serviceScheme;
            Port = port;
            TrailingEndpointSegment = trailingEndpointSegment;
            XmlNamespace = Constants.FileOperationsServiceNamespace;
        }

        public ServiceScheme Scheme { get; private set; }

        public string XmlNamespace { get; private set; }

        public int? Port { get; private set; }

        public string TrailingEndpointSegment { get; private set; }

        public IWcfServiceBindingDetails GetWcfServiceBindingDetails(string endpoint)
        {
            return new NetNamedPipeServiceBindingDetails(endpoint, XmlNamespace, NetNamedPipeSecurityMode.Transport);
        }
    }
}
