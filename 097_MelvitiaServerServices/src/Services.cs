/*
 * Starts and stops the whole set of local API services: the discovery service plus one desktop
 * connector implementation for each of versions 3 to 7, each on its own ServiceHost. StartAsync
 * builds all implementations around one shared API filter, launches every host at once and awaits
 * them together. Every host is recorded in a list that StopAsync drains. The static update-mode
 * methods change what the discovery service reports without restarting anything.
 */
#pragma warning disable 108,114

using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.Common.Utilities;
using Melvitia.Server.Core.Utils;
using static Melvitia.Server.Core.Utils.Logging;
using Melvitia.Server.Services.DesktopConnectorService;
using Melvitia.Server.Services.DesktopConnectorService.BackwardCompatibility;
using Melvitia.Server.Services.InformationService.v1;
using Melvitia.Common.Contracts.Interfaces;
using LogType = Autodesk.Common.Logging.LogType;
using vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using v3 = Melvitia.Server.Services.DesktopConnectorService.v3;
using v4 = Melvitia.Server.Services.DesktopConnectorService.v4;
using v5 = Melvitia.Server.Services.DesktopConnectorService.v5;
using v6 = Melvitia.Server.Services.DesktopConnectorService.v6;
using v7 = Melvitia.Server.Services.DesktopConnectorService.v7;
using v3Impl = Melvitia.Server.Services.DesktopConnectorService.v3.DesktopConnectorService;
using v4Impl = Melvitia.Server.Services.DesktopConnectorService.v4.DesktopConnectorService;
using v5Impl = Melvitia.Server.Services.DesktopConnectorService.v5.DesktopConnectorService;
using v6Impl = Melvitia.Server.Services.DesktopConnectorService.v6.DesktopConnectorService;
using v7Impl = Melvitia.Server.Services.DesktopConnectorService.v7.DesktopConnectorService;
using Autodesk.Common.Logging;
// ReSharper disable once RedundantUsingDirective

namespace Melvitia.Server.Services
{
    // ReSharper disable once ClassNeverInstantiated.Global
    // ReSharper disable once UnusedMember.Global
    public sealed class Services
    {
        private readonly IFeatureFlags featureFlags;
        /// <summary>
        /// A non-empty list means a start has run and no stop has followed, so StartAsync refuses
        /// to run again until StopAsync empties it.
        /// </summary>
        private readonly List<ServiceHost> _serviceHosts;


        public Services(IFeatureFlags featureFlags)
        {
            this.featureFlags = featureFlags;
            _serviceHosts = new List<ServiceHost>();
        }

        public async Task StartAsync(
            vtip.IDesktopConnectorService desktopConnectorServiceTip
        ) {
            // Callers must set up a synchronization context before starting, and this check throws
            // before any host is created.
            if (SynchronizationContext.Current == null)
            {
                throw new InvalidOperationException("The Synchronization Context is null. This should not be the case and should be setup by the caller to this method.");
            }

            if (_serviceHosts.Count != 0)
            {
                throw new InvalidOperationException("Service already running");
            }

            // One filter wraps desktopConnectorServiceTip for every version, so lock-info
            // properties are hidden in v3 through v7 alike. The compatibility properties object is
            // shared by v3 to v6 only; v7 gets none.
            var apiFilter = new DesktopConnectorServiceApiFilter(desktopConnectorServiceTip);
            var backwardCompatProperties = new PropertiesBackwardCompatibilityPreV7();
            try
            {
                // Discovery service
                var autodeskDriveInformationService = new AutodeskDriveInformationService(featureFlags);
                // Each StartService call records its host and begins starting it without waiting,
                // so the six hosts start concurrently. The interpolated namespace gives the same
                // text as the service's Namespace constant.
                var autodeskDriveInformationServiceTask = StartService<IAutodeskDriveInformationService, AutodeskDriveInformationService>(
                    AutodeskDriveInformationService.Endpoint,
                    $"http://schemas.autodesk.com/ws/{AutodeskDriveInformationService.Name}/{AutodeskDriveInformationService.VersionAbbreviation}",
                    autodeskDriveInformationService
                );

                var desktopConnectorService_v3 = new v3Impl(apiFilter, backwardCompatProperties);
                var desktopConnectorService_v3Task = StartService<v3.IDesktopConnectorService, v3Impl>(
                    "://localhost/Autodesk/DesktopConnectorService/v3",
                    "http://schemas.autodesk.com/ws/DesktopConnectorService/v3",
                    desktopConnectorService_v3
                );

                var desktopConnectorService_v4 = new v4Impl(apiFilter, backwardCompatProperties);
                var desktopConnectorService_v4Task = StartService<v4.IDesktopConnectorService, v4Impl>(
                    "://localhost/Autodesk/DesktopConnectorService/v4",
                    "http://schemas.autodesk.com/ws/DesktopConnectorService/v4",
                    desktopConnectorService_v4
                );

                var desktopConnectorService_v5 = new v5Impl(apiFilter, backwardCompatProperties);
                var desktopConnectorService_v5Task = StartService<v5.IDesktopConnectorService, v5Impl>(
                    "://localhost/Autodesk/DesktopConnectorService/v5",
                    "http://schemas.autodesk.com/ws/DesktopConnectorService/v5",
                    desktopConnectorService_v5
                );

                var desktopConnectorService_v6 = new v6Impl(apiFilter, backwardCompatProperties);
                // v6 and v7 supply their own service behaviors, while the older versions start
                // with none.
                var serviceBehaviors_v6 = v6Impl.GetServiceBehaviors();
                var desktopConnectorService_v6Task = StartService<v6.IDesktopConnectorService, v6Impl>(
                    "://localhost/Autodesk/DesktopConnectorService/v6",
                    "http://schemas.autodesk.com/ws/DesktopConnectorService/v6",
                    desktopConnectorService_v6,
                    serviceBehaviors_v6
                );

                var desktopConnectorService_v7 = new v7Impl(apiFilter);
                var serviceBehaviors_v7 = v7Impl.GetServiceBehaviors();
                var desktopConnectorService_v7Task = StartService<v7.IDesktopConnectorService, v7Impl>(
                    "://localhost/Autodesk/DesktopConnectorService/v7",
                    "http://schemas.autodesk.com/ws/DesktopConnectorService/v7",
                    desktopConnectorService_v7,
                    serviceBehaviors_v7
                );

                // If any host fails, awaiting WhenAll throws that failure. Hosts already listed
                // stay in _serviceHosts, so StopAsync still reaches them, and a new StartAsync is
                // refused until then.
                await Task.WhenAll(
                    autodeskDriveInformationServiceTask,
                    desktopConnectorService_v3Task,
                    desktopConnectorService_v4Task,
                    desktopConnectorService_v5Task,
                    desktopConnectorService_v6Task,
                    desktopConnectorService_v7Task
                ).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                // Logs under the desktop connector tag, then rethrows the same exception with its
                // stack trace kept, so the caller still sees the failure.
                Logger?.Log(
                    LogType.Error,
                    Tags.DesktopConnectorServices,
                    // ReSharper disable once NullableWarningSuppressionIsUsed
                    ex: exception!,
                    messageTemplate: "Unexpected error initializing Desktop Connector API services"
                );
                throw;
            }
        }

        /// <summary>
        /// Changes a static field, so every discovery instance reports ForcedUpdate from its next
        /// Discover call on; nothing is restarted.
        /// </summary>
        public static void EnterForcedUpdateMode() =>
            AutodeskDriveInformationService.RunningState = RunningState.ForcedUpdate;

        /// <summary>
        /// Sets OptionalUpdate in the same static field; whichever of the two mode calls runs last
        /// wins.
        /// </summary>
        public static void EnterOptionalUpdateMode() =>
            AutodeskDriveInformationService.RunningState = RunningState.OptionalUpdate;

        public async Task StopAsync()
        {
            var serviceHosts = _serviceHosts.ToList();
            // copy and clear the list so that a new host can be started while we stop the old service
            _serviceHosts.Clear();
            // Stops every host in parallel and completes when all have stopped. One failing stop
            // makes the await throw, after the list has already been cleared.
            await Task.WhenAll(serviceHosts.Select(sh => sh.StopAsync()).ToList()).ConfigureAwait(false);
        }

        /// <summary>
        /// Wraps the host start in a delegate, so both overloads share the creation and bookkeeping
        /// below.
        /// </summary>
        private Task StartService<TInterface, TImplementation>(
            string endpoint,
            string bindingNamespace,
            TImplementation service
        ) where TImplementation : TInterface =>
            StartService<TInterface, TImplementation>(
                endpoint,
                bindingNamespace,
                sh => sh.StartAsync<TInterface, TImplementation>(service)
            );

        /// <summary>
        /// Works like the overload above but forwards extra service behaviors; it is used for v6
        /// and v7.
        /// </summary>
        private Task StartService<TInterface, TImplementation>(
            string endpoint,
            string bindingNamespace,
            TImplementation service,
            IEnumerable<IServiceBehavior> serviceBehaviors
        ) where TImplementation : TInterface =>
            StartService<TInterface, TImplementation>(
                endpoint,
                bindingNamespace,
                sh => sh.StartAsync<TInterface, TImplementation>(service, serviceBehaviors)
            );

        private Task StartService<TInterface, TImplementation>(
            string endpoint,
            string bindingNamespace,
            Func<ServiceHost, Task> startAsync
        ) where TImplementation : TInterface
        {
            // TCP is chosen only when DebugUtil.IsDebug and the feature flag are both true; in
            // every other case the host uses a named pipe.
            var useTcpBindingDetails = DebugUtil.IsDebug && featureFlags.DebugOnlyUseTcpBindingForDcApiForUpdatingProxies;
            var serviceHost = new ServiceHost(endpoint, bindingNamespace, useTcpBindingDetails);
            // The host is listed before it starts, so one that fails to start can still be stopped
            // by StopAsync.
            _serviceHosts.Add(serviceHost);
            // Returns the start task unawaited, and StartAsync awaits all of them together.
            return startAsync(serviceHost);
        }
    }
}
