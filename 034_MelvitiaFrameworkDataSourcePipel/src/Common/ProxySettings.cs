using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common
{
    /// <summary>
    /// The type of the proxy settigns.
    /// </summary>
    public enum ProxyType
    {
        /// <summary>
        /// Indicates no proxy should be used.
        /// </summary>
        None = 0,

        /// <summary>
        /// Indicates that the proxy setting matches
        /// the user's running proxy-settings
        /// </summary>
        Windows = 1,

        /// <summary>
        /// Indicates that the proxy settings are specified
        /// directly by value rather than a token.
        /// </summary>
        Manual = 2
    }

    /// <summary>
    /// Defines the contract for proxy settings.
    /// </summary>
    [Serializable]
    public struct ProxySettings
    {
        /// <summary>
        /// Gets the value of the proxy setting mode.
        /// </summary>
        public ProxyType ProxyType { get; set; }

        /// <summary>
        /// Gets the host name for the actual proxy host address.
        /// It is recommended this value be resolved to a exact IP
        /// address before attempting to access it.
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// Gets the TCP/IP port of the proxy host.
        /// </summary>
        public Int32 Port { get; set; }

        /// <summary>
        /// Constructs a new instance of this structure.
        /// </summary>
        /// <param name="proxyType">The type of the proxy settings embodied by this instance.</param>
        /// <param name="host">The host name of the proxy.</param>
        /// <param name="port">The port number of the proxy.</param>
        public ProxySettings(ProxyType proxyType, string host, Int32 port)
        {
            // Stored as given. Host and Port are not checked against ProxyType, so a None proxy
            // may still carry a host.
            this.ProxyType = proxyType;
            this.Host = host;
            this.Port = port;
        }
    }
}
