/*
 * Hosts one WCF service contract at one endpoint, over either a named pipe or TCP. A StartAsync
 * overload builds the binding details and passes the implementation, a context logger and any
 * extra behaviors to CommonServices, which creates a WcfServiceHost; that host is then started.
 * StopAsync stops that host and drops the reference. Each instance keeps a single host reference.
 */
#pragma warning disable 108,114

using System;
using System.Collections.Generic;
using System.ServiceModel.Description;
using System.Threading.Tasks;
using Autodesk.Common.Windows.ServiceModel;
using static Melvitia.Server.Core.Utils.Logging;

// ReSharper disable once RedundantUsingDirective

namespace Melvitia.Server.Services
{
    public sealed class ServiceHost
    {
        private readonly string endpoint;

        private readonly string bindingNamespace;
        private readonly bool useTcpBindingDetails;
        private const int _tcpPort = 8088;

        private WcfServiceHost? _serviceHost;

        public ServiceHost(
            string endpoint,
            string bindingNamespace,
            bool useTcpBindingDetails
        ) {
            this.endpoint = endpoint;
            this.bindingNamespace = bindingNamespace;
            this.useTcpBindingDetails = useTcpBindingDetails;
        }

        public async Task StartAsync<TInterface, TImplementation>()
            where TImplementation : TInterface
        {
            // Needs a public parameterless constructor on TImplementation; without one,
            // Activator.CreateInstance throws at run time.
            var service = (TImplementation)Activator.CreateInstance(typeof(TImplementation));
            await StartAsync<TInterface, TImplementation>(service).ConfigureAwait(false);
        }

        public async Task StartAsync<TInterface, TImplementation>(TImplementation service)
            where TImplementation : TInterface =>
            await StartAsync<TInterface, TImplementation>(service, Array.Empty<IServiceBehavior>()).ConfigureAwait(false);

        public async Task StartAsync<TInterface, TImplementation>(
            TImplementation service,
            IEnumerable<IServiceBehavior> serviceBehaviors
        ) where TImplementation : TInterface
        {
            var bindingDetails = CreateBindingDetails();
            var commonServices = new CommonServices(bindingDetails);
            // Logger is a static from Logging and may be null, in which case a null logger is
            // passed on.
            var logger = Logger?.CreateContextLogger(new [] { nameof(ServiceHost) });
            _serviceHost = commonServices.CreateHost<TInterface>(
                service,
                logger,
                true,
                true,
                serviceBehaviors
            );
            await _serviceHost.StartAsync().ConfigureAwait(false);
        }

        public async Task StopAsync()
        {
            if (_serviceHost != null)
            {
                await _serviceHost.StopAsync().ConfigureAwait(false);
                // Cleared only after the stop completes, so a second StopAsync does nothing, while
                // a failing stop leaves the reference in place.
                _serviceHost = null;
            }
        }

        /// <summary>
        /// Uses TCP only when the caller asked for it; otherwise it picks a named pipe, which stays
        /// on the local machine.
        /// </summary>
        private IWcfServiceBindingDetails CreateBindingDetails() =>
            useTcpBindingDetails
                ? CreateTcpBindingDetails()
                : CreateNamedPipeBindingDetails();

        private IWcfServiceBindingDetails CreateTcpBindingDetails() {
            // Every TCP host made by this class uses port 8088, so the services differ only by
            // endpoint path.
            var endpointPorts = new TcpEndpointPorts(_tcpPort);
            return new NetTcpServiceBindingDetails(
                endpoint: endpoint,
                endpointPorts: endpointPorts,
                bindingNamespace: bindingNamespace
            );
        }

        private IWcfServiceBindingDetails CreateNamedPipeBindingDetails() =>
            new NetNamedPipeServiceBindingDetails(
                endpoint: endpoint,
                bindingNamespace: bindingNamespace
            );
    }
}
