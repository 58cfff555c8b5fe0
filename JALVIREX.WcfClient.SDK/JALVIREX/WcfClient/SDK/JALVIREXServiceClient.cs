using System;
using System.ServiceModel;
using JALVIREX.Common.Utils;
using JALVIREX.Service.Contracts;
using ServiceConfiguration = JALVIREX.Service.Contracts.ServiceConfiguration;

namespace JALVIREX.WcfClient.SDK
{
    /// <summary>
    /// A client of the file operations service of this instance (named by the instance id), over
    /// the service's named-pipe endpoint. Each client opens one channel and closes it on Dispose.
    /// </summary>
    public sealed class JALVIREXServiceClient : IDisposable
    {
        private readonly ChannelFactory<IFileOperationsService> _channelFactory;

        public JALVIREXServiceClient()
        {
            var configuration = new ServiceConfiguration(ServiceConfiguration.ServiceScheme.NamedPipes, null, ApplicationState.Instance.JALVIREXInstanceId);
            var bindingDetails = configuration.GetWcfServiceBindingDetails("net.pipe://localhost/JALVIREX/" + configuration.TrailingEndpointSegment);
            _channelFactory = new ChannelFactory<IFileOperationsService>(bindingDetails.CreateBinding(), new EndpointAddress(bindingDetails.EndpointAddress));
            FileOperationService = _channelFactory.CreateChannel();
        }

        public IFileOperationsService FileOperationService { get; }

        /// <summary>Runs a call on the service; a failed channel is aborted and the failure passed on.</summary>
        public void ExecuteMethod(Action<JALVIREXServiceClient> method)
        {
            try
            {
                method(this);
            }
            catch (CommunicationException)
            {
                ((ICommunicationObject)FileOperationService).Abort();
                throw;
            }
            catch (TimeoutException)
            {
                ((ICommunicationObject)FileOperationService).Abort();
                throw;
            }
        }

        public void Dispose()
        {
            var channel = (ICommunicationObject)FileOperationService;
            if (channel.State == CommunicationState.Opened)
            {
                channel.Close();
            }
            else
            {
                channel.Abort();
            }

            if (_channelFactory.State == CommunicationState.Opened)
            {
                _channelFactory.Close();
            }
            else
            {
                _channelFactory.Abort();
            }
        }
    }
}
