/*
 * Wraps the generated automation client in a named-pipe binding built here in place of the
 * generated one, and opens the connection during construction. Each forwarded call runs inside an
 * operation scope that stamps this process id on the outgoing message. Dispose closes the channel.
 */
using System;
using AutomationService;

namespace Melvitia.Applications.AppHandler.Common
{
    public sealed class AutomationClient : IDisposable
    {
        private readonly AutomationServiceClient _automationClient;

        internal const string Namespace = "http://schemas.autodesk.com/ws/2014/02/11/Testing";

        internal const string Endpoint = "net.pipe://localhost/Autodesk/DesktopConnectorAutomationService";

        /// <summary>
        /// Applied to all four timeouts, so any open, send, receive or close waits at most 60
        /// seconds.
        /// </summary>
        private readonly int _secondsToWait = 60;

        public AutomationClient()
        {
            var binding = new System.ServiceModel.NetNamedPipeBinding();
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.MaxBufferSize = int.MaxValue;
            binding.MaxBufferPoolSize = 2147483647;
            binding.Namespace = Namespace;
            binding.CloseTimeout = TimeSpan.FromSeconds(_secondsToWait);
            binding.OpenTimeout = TimeSpan.FromSeconds(_secondsToWait);
            binding.ReceiveTimeout = TimeSpan.FromSeconds(_secondsToWait);
            binding.SendTimeout = TimeSpan.FromSeconds(_secondsToWait);
            _automationClient = new AutomationServiceClient(binding, new System.ServiceModel.EndpointAddress(Endpoint));
            // The channel is opened here, so an instance can take calls as soon as construction
            // returns.
            _automationClient.Open();
        }

        public void Dispose()
        {
            if (_automationClient != null)
            {
                _automationClient.Close();
            }
        }

        internal bool IsInitialized()
        {
            // The scope must stay open around the call so the process-id header goes out with it.
            // Disposing the scope restores the previous context.
            using (_automationClient.GetOperationContextScopeWithProcessIdHeader(new Uri(Namespace)))
            {
                return _automationClient.IsInitialized();
            }
        }

        internal void HandleProtocol(AutomationService.ExecutionContext executionContext, string host, ExternalDataObject externalDataObject)
        {
            using (_automationClient.GetOperationContextScopeWithProcessIdHeader(new Uri(Namespace)))
            {
                _automationClient.HandleProtocol(executionContext, host, externalDataObject);
            }
        }
    }
}
