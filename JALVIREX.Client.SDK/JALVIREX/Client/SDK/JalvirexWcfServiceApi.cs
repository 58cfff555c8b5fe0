using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Autodesk.Common.Windows.ServiceModel;
using JALVIREX.Client.SDK.Common;
using JALVIREX.Common.Utils;
using JALVIREX.Service.Contracts;
using JALVIREX.WcfService;
using ServiceConfiguration = JALVIREX.Service.Contracts.ServiceConfiguration;

namespace JALVIREX.Client.SDK
{
    /// <summary>
    /// A client of the file operations service. Initializing connects to the service of this instance
    /// (named by the instance id); starting the service runs the core in this process and hosts the
    /// service for other clients.
    /// </summary>
    public class JalvirexWcfServiceApi : IJalvirexApi, IDisposable
    {
        private CoreInitSettings _settings;
        private IWcfServiceBindingDetails _bindingDetails;
        private ChannelFactory<IFileOperationsService> _channelFactory;
        private WcfServiceClientApi _client;
        private JalvirexCoreApi _core;
        private WcfServiceHost _host;

        public IJalvirexFileReferenceApi FileReferenceApi => Client;

        public IJalvirexFilePropertyApi FilePropertyApi => Client;

        public IJalvirexConfigurationApi ConfigurationApi => Client;

        public IJalvirexFrameworkApi FrameworkApi => Client;

        private WcfServiceClientApi Client => _client ?? throw new InvalidOperationException(nameof(InitializeAsync) + " has not completed.");

        public Task InitializeAsync(CoreInitSettings coreInitSettings)
        {
            _settings = coreInitSettings ?? throw new ArgumentNullException(nameof(coreInitSettings));
            var configuration = new ServiceConfiguration(ServiceConfiguration.ServiceScheme.NamedPipes, null, ApplicationState.Instance.JALVIREXInstanceId);
            _bindingDetails = configuration.GetWcfServiceBindingDetails("net.pipe://localhost/JALVIREX/" + configuration.TrailingEndpointSegment);
            _channelFactory = new ChannelFactory<IFileOperationsService>(_bindingDetails.CreateBinding(), GetEndpointAddress());
            _client = new WcfServiceClientApi(_channelFactory.CreateChannel());
            return Task.CompletedTask;
        }

        public EndpointAddress GetEndpointAddress()
        {
            if (_bindingDetails == null)
            {
                throw new InvalidOperationException(nameof(InitializeAsync) + " has not completed.");
            }

            return new EndpointAddress(_bindingDetails.EndpointAddress);
        }

        /// <summary>Starts the core in this process and opens the service on the endpoint.</summary>
        public async Task StartJalvirexService()
        {
            if (_bindingDetails == null)
            {
                throw new InvalidOperationException(nameof(InitializeAsync) + " has not completed.");
            }

            if (_host != null)
            {
                throw new InvalidOperationException("Service is already running");
            }

            _core = new JalvirexCoreApi();
            await _core.InitializeAsync(_settings).ConfigureAwait(false);
            _host = new CommonServices(_bindingDetails).CreateHost<IFileOperationsService>(new FileOperationsService(), null, includeExceptionDetailInFaults: true, allowConcurrentCalls: true);
            await _host.StartAsync().ConfigureAwait(false);
        }

        /// <summary>Closes the service and stops the core this process started.</summary>
        public async Task StopJalvirexService()
        {
            if (_host != null)
            {
                await _host.StopAsync().ConfigureAwait(false);
                _host = null;
            }

            _core?.Dispose();
            _core = null;
        }

        public OperationCancellationResult CancelOperation(OperationCancellationToken token) => Client.CancelOperation(token);

        public void Dispose()
        {
            _host?.Dispose();
            _host = null;
            _core?.Dispose();
            _core = null;
            if (_channelFactory != null)
            {
                if (_channelFactory.State == CommunicationState.Opened)
                    _channelFactory.Close();
                else
                    _channelFactory.Abort();
                _channelFactory = null;
            }
        }
    }
}
