using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading.Tasks;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;

namespace FileSystemMonitor.Service.Sdk.FileSystemMonitorService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class FileSystemMonitorServiceClient : System.ServiceModel.DuplexClientBase<IFileSystemMonitorService>, System.IDisposable, IFileSystemMonitorService {

        public void Dispose()
        {
            //Control of the lifetime of the Service is provided by the callg
            Dispose(true);
        }

        ~FileSystemMonitorServiceClient()
        {
            Dispose(false);
        }

        private enum ServiceBinding
        {
            NamedPipes,
            TCP
        }

        static System.ServiceModel.InstanceContext _ic;

        internal const string Namespace = "http://schemas.autodesk.com/ws/2014/11/11/FileSystemMonitorService";

        static System.ServiceModel.Channels.Binding GetBinding(ServiceBinding bindingType)
        {
            System.ServiceModel.Channels.Binding binding;

            if (bindingType == ServiceBinding.NamedPipes)
            {
                var namedPipesBinding = new NetNamedPipeBinding();

                namedPipesBinding.ReaderQuotas.MaxStringContentLength = 2000000;
                namedPipesBinding.MaxReceivedMessageSize = 2000000;
                namedPipesBinding.MaxBufferSize = 2000000;
                namedPipesBinding.MaxBufferPoolSize = 2000000;
                binding = namedPipesBinding;
            }
            else if (bindingType == ServiceBinding.TCP)
            {
                var tcpBinding = new NetTcpBinding(SecurityMode.None, false);
                tcpBinding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;

                tcpBinding.ReaderQuotas.MaxStringContentLength = 2000000;
                tcpBinding.MaxReceivedMessageSize = 2000000;
                tcpBinding.MaxBufferSize = 2000000;
                tcpBinding.MaxBufferPoolSize = 2000000;
                binding = tcpBinding;
            }
            else
            {
                throw new InvalidOperationException("Unknown bindingType: " + bindingType.ToString());
            }


            binding.Namespace = Namespace;
            binding.SendTimeout = TimeSpan.MaxValue;
            binding.ReceiveTimeout = TimeSpan.MaxValue;
            binding.OpenTimeout = TimeSpan.MaxValue;
            binding.CloseTimeout = TimeSpan.MaxValue;

            return binding;
        }

        public static FileSystemMonitorServiceClient CreateInstance(ServiceConfiguration serviceCfg, IFileSystemMonitorServiceCallback callback)
        {
            if (serviceCfg == null)
            {
                throw new ArgumentNullException("serviceCfg");
            }

            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            var binding = FileSystemMonitorServiceClient.GetBinding((ServiceBinding)serviceCfg.Scheme);

            _ic = new InstanceContext(callback);
            var client = new FileSystemMonitorServiceClient(_ic, binding, new EndpointAddress(GetEndpointAddress(serviceCfg)));

            IContextChannel iContextChannel = client.Channel as IContextChannel;
            if (iContextChannel != null)
            {
                iContextChannel.OperationTimeout = TimeSpan.MaxValue;
            }

            return client;
        }

        public static string GetEndpointAddress(ServiceConfiguration serviceCfg)
        {
            var schemeType = string.Empty;
            var host = "localhost";
            var port = serviceCfg.Port.HasValue ? serviceCfg.Port.Value : 888;
            var endpoint = "Autodesk/FileSystemMonitorService/";

            switch (serviceCfg.Scheme)
            {
                case ServiceConfiguration.ServiceScheme.NamedPipes:
                    schemeType = "net.pipe";
                    // named pipes use no port
                    port = -1;
                    break;

                case ServiceConfiguration.ServiceScheme.Tcp:
                    schemeType = "net.tcp";
                    break;

                default:
                    throw new ArgumentException("Unknown scheme: " + serviceCfg.Scheme.ToString(), "serviceCfg");
            }

            if (!string.IsNullOrWhiteSpace(serviceCfg.TrailingEndpointSegment))
            {
                endpoint += serviceCfg.TrailingEndpointSegment;
            }

            endpoint = endpoint.Replace("//", "/");

            var builder = new UriBuilder(schemeType, host, port, endpoint);

            var result = builder.Uri.AbsoluteUri;

            return result;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            var isClosingComplete = this.State == CommunicationState.Closed;

            try
            {
                if (!isClosingComplete && this.State != CommunicationState.Faulted)
                {
                    this.Close();
                    isClosingComplete = true;
                }
            }
            finally
            {
                if (!isClosingComplete)
                {
                    this.Abort();
                }
            }
        }

        public FileSystemMonitorServiceClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance)
        {
        }

        public FileSystemMonitorServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName)
        {
        }

        public FileSystemMonitorServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress)
        {
        }

        public FileSystemMonitorServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress)
        {
        }

        public FileSystemMonitorServiceClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress)
        {
        }

        public bool Ping()
        {
            return base.Channel.Ping();
        }

        public System.Threading.Tasks.Task<bool> PingAsync()
        {
            return base.Channel.PingAsync();
        }

        public FileSystemMonitorService.GlobalProcessFilters GetGlobalProcessFilters()
        {
            return base.Channel.GetGlobalProcessFilters();
        }

        public System.Threading.Tasks.Task<FileSystemMonitorService.GlobalProcessFilters> GetGlobalProcessFiltersAsync()
        {
            return base.Channel.GetGlobalProcessFiltersAsync();
        }

        public void SetMonitorFolders(FileSystemMonitorService.MonitorFolder[] monitorFolders)
        {
            base.Channel.SetMonitorFolders(monitorFolders);
        }

        public System.Threading.Tasks.Task SetMonitorFoldersAsync(FileSystemMonitorService.MonitorFolder[] monitorFolders)
        {
            return base.Channel.SetMonitorFoldersAsync(monitorFolders);
        }

        public void PrepareFilesForOpen(string[] prepareFiles)
        {
            base.Channel.PrepareFilesForOpen(prepareFiles);
        }

        public System.Threading.Tasks.Task PrepareFilesForOpenAsync(string[] prepareFiles)
        {
            return base.Channel.PrepareFilesForOpenAsync(prepareFiles);
        }

        public void SetConfigurationLocation(string path)
        {
            base.Channel.SetConfigurationLocation(path);
        }

        public System.Threading.Tasks.Task SetConfigurationLocationAsync(string path)
        {
            return base.Channel.SetConfigurationLocationAsync(path);
        }

        public void ConfigureLogging(bool enableFsmLogging, string fsmLogLevel)
        {
            base.Channel.ConfigureLogging(enableFsmLogging, fsmLogLevel);
        }

        public System.Threading.Tasks.Task ConfigureLoggingAsync(bool enableFsmLogging, string fsmLogLevel)
        {
            return base.Channel.ConfigureLoggingAsync(enableFsmLogging, fsmLogLevel);
        }

    }
}
