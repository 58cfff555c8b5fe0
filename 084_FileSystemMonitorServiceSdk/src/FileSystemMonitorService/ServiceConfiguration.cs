/*
 * Holds the transport scheme, optional port and extra path segment that
 * FileSystemMonitorServiceClient turns into a binding and endpoint address. A null port means 888
 * for TCP, and named pipes ignore the port; all values are fixed once a constructor runs.
 */
using System;

namespace FileSystemMonitor.Service.Sdk.FileSystemMonitorService
{
    public class ServiceConfiguration
    {
        public enum ServiceScheme
        {
            NamedPipes,
            Tcp
        }

        public ServiceConfiguration(ServiceScheme serviceBinding, Nullable<int> port, string trailingEndpointSegment)
        {
            this.Scheme = serviceBinding;
            this.Port = port;
            this.TrailingEndpointSegment = trailingEndpointSegment;
            this.XmlNamespace = @"http://schemas.autodesk.com/ws/2014/11/11/FileSystemMonitorService";
        }

        /// <summary>
        /// Enum.Parse here is case-sensitive, so "Tcp" works but "tcp" throws ArgumentException; a
        /// numeric string such as "1" also parses.
        /// </summary>
        public ServiceConfiguration(string serviceBinding, Nullable<int> port, string trailingEndpointSegment) : this((ServiceScheme)Enum.Parse(typeof(ServiceScheme), serviceBinding), port, trailingEndpointSegment)
        {
        }

        public ServiceScheme Scheme { get; private set; }

        public string XmlNamespace { get; private set; }

        public Nullable<int> Port { get; private set; }

        public string TrailingEndpointSegment { get; private set; }
    }
}
