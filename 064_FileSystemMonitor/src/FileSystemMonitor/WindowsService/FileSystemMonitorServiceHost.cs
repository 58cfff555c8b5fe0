using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using FileSystemMonitor.Service.Sdk.FileSystemMonitorService;
using ServiceConfiguration = FileSystemMonitor.Service.Sdk.FileSystemMonitorService.ServiceConfiguration;

namespace FileSystemMonitor.WindowsService
{
    /// <summary>
    /// Serves <see cref="FileSystemMonitorService"/> at the address its clients compute from the same
    /// configuration, with the binding they use.
    /// </summary>
    internal static class FileSystemMonitorServiceHost
    {
        public static ServiceHost Open(ServiceConfiguration configuration)
        {
            Binding binding;
            if (configuration.Scheme == ServiceConfiguration.ServiceScheme.Tcp)
            {
                var tcp = new NetTcpBinding(SecurityMode.None, false) { MaxReceivedMessageSize = 2000000, MaxBufferSize = 2000000, MaxBufferPoolSize = 2000000 };
                tcp.ReaderQuotas.MaxStringContentLength = 2000000;
                binding = tcp;
            }
            else
            {
                var pipe = new NetNamedPipeBinding { MaxReceivedMessageSize = 2000000, MaxBufferSize = 2000000, MaxBufferPoolSize = 2000000 };
                pipe.ReaderQuotas.MaxStringContentLength = 2000000;
                binding = pipe;
            }

            binding.Namespace = FileSystemMonitorService.Namespace;
            binding.ReceiveTimeout = TimeSpan.MaxValue;
            var host = new ServiceHost(typeof(FileSystemMonitorService));
            host.AddServiceEndpoint(typeof(IFileSystemMonitorService), binding, FileSystemMonitorServiceClient.GetEndpointAddress(configuration));
            host.Open();
            return host;
        }
    }
}
