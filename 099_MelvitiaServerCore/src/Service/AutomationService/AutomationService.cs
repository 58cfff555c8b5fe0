/*
 * Exposes desktop-connector operations as a WCF service over a local named pipe. Most operations
 * hand their arguments straight to the injected IDesktopConnectorServiceInternal, and
 * HandleProtocol picks an action by matching a protocol host name case-insensitively.
 * AutomationServiceHostInstance builds the pipe binding and one AutomationService, then creates
 * and starts a WcfServiceHost around that service. AutomationServiceHost is a lazily created
 * singleton that builds a new host instance on every start, and AutomationServiceHostWrapper
 * forwards to its static methods. Logging callbacks have to be linked before ConfigureLogging can
 * do anything, and InitializationCompleted sets the flag that IsInitialized reports.
 */
using System;
using System.AddIn.Contract.Automation;
using System.AddIn.Hosting;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using Autodesk.Common.Windows.ServiceModel;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Server.Core.Utils;


namespace Melvitia.Server.Core.Service.AutomationService
{
    /// <summary>
    /// InstanceContextMode.Single together with ConcurrencyMode.Multiple means one
    /// AutomationService object serves every call, and calls can run at the same time without a
    /// synchronization context. Its fields are therefore shared by all concurrent callers.
    /// IncludeExceptionDetailInFaults sends exception details back to clients inside faults.
    /// </summary>
    [ServiceBehavior(
        AddressFilterMode = AddressFilterMode.Exact,
        AutomaticSessionShutdown = true,
        ConcurrencyMode = ConcurrencyMode.Multiple,
        ConfigurationName = AutomationService.Name,
        EnsureOrderedDispatch = false,
        IgnoreExtensionDataObject = false,
        IncludeExceptionDetailInFaults = true,
        InstanceContextMode = InstanceContextMode.Single,
        MaxItemsInObjectGraph = Int32.MaxValue,
        Name = AutomationService.Name,
        Namespace = AutomationService.Namespace,
        UseSynchronizationContext = false,
        ValidateMustUnderstand = true)]
    internal class AutomationService : WcfServiceBase, IAutomationService
    {
        /// <summary>
        /// Name is used both as the configuration name and as the service name in ServiceBehavior.
        /// All four constants are reported through GetServiceInformation.
        /// </summary>
        internal const string Name = "DesktopConnectorAutomationService";
        internal const string Abbreviation = "AS";
        internal const string VersionAbbreviation = "v1";
        internal const string Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorAutomationService";

        /// <summary>
        /// These host names are compared with OrdinalIgnoreCase in HandleProtocol.
        /// </summary>
        internal const string _protocolHostOpen = "open";
        internal const string _protocolHostRefreshDrives = "refreshdrives";
        private static string _protocolHostOpenFusionDesign = "openfusiondesign";
        /// <summary>
        /// Starts false and only InitializationCompleted sets it. Nothing resets it afterwards.
        /// </summary>
        private bool _initializationCompleted;
        private readonly IDesktopConnectorServiceInternal _desktopConnectorService;
        
        /// <summary>
        /// Set by LinkToTrayLogger and LinkToFsmLogger, and null until they are called.
        /// </summary>
        private Action<bool, string> _trayLoggerConfigurationAction;
        private Action<bool, string> _fsmLoggerConfigurationAction;

        public AutomationService(IDesktopConnectorServiceInternal desktopConnectorService)
        {
            if (desktopConnectorService == null)
            {
                throw new ArgumentNullException(nameof(desktopConnectorService));
            }

            _desktopConnectorService = desktopConnectorService;
        }

        public override ServiceInformation GetServiceInformation()
        {
            return new ServiceInformation(Name, Abbreviation, VersionAbbreviation, Namespace, "ProcId", false);
        }

        public bool IsInitialized()
        {
            return _initializationCompleted;
        }

        public void GoOffline()
        {
            // Wait blocks the WCF call until going offline finishes, so the reply marks
            // completion. A failure reaches the caller wrapped in an AggregateException. A fresh
            // ExecutionContext is used because this contract method receives none.
            _desktopConnectorService.GoOffline(new ExecutionContext(), false, "API").Wait();
        }

        public void GoOnline()
        {
            // Blocks in the same way as GoOffline, so the caller sees the result only once the
            // connector is online.
            _desktopConnectorService.GoOnlineAsync(new ExecutionContext()).Wait();
        }

        public void CreateDriveSilently(ExecutionContext executionContext, Guid dataSourceDefinitionId,
            string driveName, string workspaceLocation,
            IEnumerable<KeyValueProperty> properties)
        {
            _desktopConnectorService.CreateDriveSilently(executionContext, dataSourceDefinitionId, driveName,
                workspaceLocation, properties);
        }

        public void Shutdown()
        {
            // empty implementation because WCF services can not kill the host but this is necessary for stopping the AutomationServiceHost
        }

        public void ClearPUL(ExecutionContext executionContext)
        {
            _desktopConnectorService.ClearPUL(executionContext);
        }


        public void HandleProtocol(ExecutionContext executionContext, string host, ExternalDataObject dataObject)
        {
            if (host == null) throw new ArgumentNullException(nameof(host));
            // Only ParentWindowHandle is taken from the incoming context, and the rest comes from
            // GetExecutionContext. A null executionContext throws NullReferenceException here,
            // after host has already been checked.
            var actualExecutionContext = GetExecutionContext(executionContext.ParentWindowHandle);
            // "OPEN" and "Open" both take this branch because of the case-insensitive comparison.
            if (host.Equals(_protocolHostOpen, StringComparison.OrdinalIgnoreCase))
            {
                _desktopConnectorService.OpenItemFromData(actualExecutionContext, dataObject);
            }
            else if (host.Equals(_protocolHostRefreshDrives, StringComparison.OrdinalIgnoreCase))
            {
                // Records a Command event with the caller's external application id before the
                // drives are refreshed; this is skipped if AdpLogger is null.
                Logging.AdpLogger?.Command("Platform.RefreshDrives", "Platform", actualExecutionContext.ExternalApplicationId);
                _desktopConnectorService.RefreshFixedDrives();
            }
            else if (host.Equals(_protocolHostOpenFusionDesign, StringComparison.OrdinalIgnoreCase))
            {
                _desktopConnectorService.OpenFusionDesignCommand(actualExecutionContext, dataObject);
            }
            else
            {
                // An unknown host is only logged, so the caller gets no exception or result.
                Logging.AdpLogger?.Command("Platform.AppHandler.Unknown", "Platform", actualExecutionContext.ExternalApplicationId);
            }
        }

        public void ConfigureLogging(bool enableTrayLogging, string trayLogLevel, bool enableFsmLogging, string fsmLogLevel)
        {
            // Each half runs only if its callback was linked, so an unlinked logger silently
            // ignores its settings.
            _trayLoggerConfigurationAction?.Invoke(enableTrayLogging, trayLogLevel);
            _fsmLoggerConfigurationAction?.Invoke(enableFsmLogging, fsmLogLevel);
        }

        public void LinkToTrayLogger(Action<bool, string> trayLoggerConfigurationAction)
        {
            // Replaces any earlier action, and passing null unlinks it.
            _trayLoggerConfigurationAction = trayLoggerConfigurationAction;
        }

        public void LinkToFsmLogger(Action<bool, string> fsmLoggerConfigurationAction)
        {
            _fsmLoggerConfigurationAction = fsmLoggerConfigurationAction;
        }

        /// <summary>
        /// This method is called to inform the service when its done initializing. This is part of a workaround to handle the fact, that
        /// the named pipe might not be available when we schedule a job to rename an item
        /// </summary>
        public void InitializationCompleted()
        {
            _initializationCompleted = true;
        }

        /// <summary>
        /// Renames an item without confirmations. Conflicts are not handled.
        /// </summary>
        /// <param name="executionContext">Used to communicate with the client side about things like Ui context, experience logger for Telemetry etc.</param>
        /// <param name="itemToRename">The item to rename</param>
        /// <param name="newName">The new name of the item</param>
        public void Rename(ExecutionContext executionContext, ItemId itemToRename, string newName)
        {
            _desktopConnectorService.Rename(executionContext, itemToRename, newName, true);
        }

        /// <summary>Uploads items into the desired container (either a folder or a library).</summary>
        /// <param name="context">Used to communicate with the client side about things like Ui context, experience logger for Telemetry etc.</param>
        /// <param name="container">Id of the target container (e.g. Folder id).</param>
        /// <param name="path">The path in Vault or Team.</param>
        /// <param name="children">Ids of the updated files that should be uploaded.</param>
        public CommandResult Upload(ExecutionContext context, ItemId container, string path, ItemId[] children,
            ItemId[] circularReferencesToUploadedItem)
        {
            // The data source is taken from the container's id, so the target container decides
            // which data source receives the upload.
            var dataSourceId = container.ToMelvitiaId()
                .DataSourceId;
            return _desktopConnectorService.Upload(context, dataSourceId, container, path, children,
                circularReferencesToUploadedItem);
        }

        public Item GetOrCreateFolder(ExecutionContext context, ItemId parentFolder, string path)
        {
            return _desktopConnectorService.GetOrCreateFolder(context, parentFolder, path);
        }

        public IEnumerable<CloudReferenceResult> GetCloudReferences(ExecutionContext context, ItemId file)
        {
            return _desktopConnectorService.GetCloudReferences(context, file);
        }

        public IEnumerable<LocalReferenceResult> GetLocalReferences(ExecutionContext context, ItemId file)
        {
            return _desktopConnectorService.GetLocalFileReferences(context, file);
        }
    }

    /// <summary>
    /// Owns one AutomationService for its whole life and at most one running WcfServiceHost.
    /// Starting again after a stop reuses the same service object and its state.
    /// </summary>
    internal sealed class AutomationServiceHostInstance
    {
        private const string EndPointName = "DesktopConnectorAutomationService";
        private const string Endpoint = "://localhost/Autodesk/DesktopConnectorAutomationService";

        private readonly CommonServices m_services;
        private readonly AutomationService m_service;

        private WcfServiceHost m_host;

        public AutomationServiceHostInstance(string xmlNamespace, IDesktopConnectorServiceInternal desktopConnectorService)
        {
            // Named pipe binding at the local endpoint path with transport security, using the
            // namespace supplied by the caller.
            var applicationDetails =
                new NetNamedPipeServiceBindingDetails(
                    Endpoint,
                    xmlNamespace,
                    NetNamedPipeSecurityMode.Transport);

            m_services = new CommonServices(applicationDetails);

            m_service = new AutomationService(desktopConnectorService);
        }

        public async Task<IAutomationService> StartServiceAsync()
        {
            // A second start without a stop in between throws. StopServiceAsync clears m_host, so
            // a start after a stop is allowed.
            if (m_host != null)
            {
                throw new InvalidOperationException("Service already running");
            }

            // The logger may be null when Logging.Logger is null, and it is passed to CreateHost
            // either way.
            var logger = Logging.Logger?.CreateContextLogger(new List<string>() { nameof(AutomationService) });
            m_host = m_services.CreateHost<IAutomationService>(m_service, logger);
            await m_host.StartAsync().ConfigureAwait(false);

            // Returns the same in-process object that the host serves remotely.
            return m_service;
        }

        public async Task StopServiceAsync()
        {
            if (m_service != null)
            {
                m_service.Shutdown();
            }
            if (m_host != null)
            {
                await m_host.StopAsync().ConfigureAwait(false);
                // Cleared so that a later StartServiceAsync passes the guard.
                m_host = null;
            }
        }
    }

    /// <summary>
    /// A singleton class of automation service host instance.
    /// </summary>
    internal sealed class AutomationServiceHost
    {
        /// <summary>
        /// A new instance is assigned here on every StartHost.
        /// </summary>
        private AutomationServiceHostInstance Host;

        /// <summary>
        /// Lazy&lt;T&gt; in its default mode creates the value once, in a thread-safe way, on the
        /// first access to Instance.
        /// </summary>
        private static readonly Lazy<AutomationServiceHost> lazy =
            new Lazy<AutomationServiceHost>(() =>
            {
                return new AutomationServiceHost();
            });

        public static AutomationServiceHost Instance { get { return lazy.Value; } }

        private AutomationServiceHost()
        {
        }

        private Task<IAutomationService> StartHost(IDesktopConnectorServiceInternal desktopConnectorService)
        {
            Host = new AutomationServiceHostInstance("http://schemas.autodesk.com/ws/DesktopConnectorAutomationService", desktopConnectorService);

            // Instance is this same singleton, so Instance.Host is the Host assigned just above.
            return Instance.Host.StartServiceAsync();
        }

        public static Task<IAutomationService> StartServiceAsync(IDesktopConnectorServiceInternal desktopConnectorService)
        {
            return Instance.StartHost(desktopConnectorService);
        }

        public static Task StopServiceAsync()
        {
            // If the singleton was never created, nothing was started, so a completed task is
            // returned rather than creating the singleton just to stop it.
            if (lazy.IsValueCreated)
            {
                return Instance.Host.StopServiceAsync();
            }
            return Task.FromResult(0);
        }
    }

    /// <summary>
    /// Wrapper class for automation service. Used to Start/Stop IAutomation service.
    ///
    /// Automation service is the service using to communicate with Fusion 360 plugin acting as named pipeline server
    /// </summary>
    internal sealed class AutomationServiceHostWrapper : IAutomationServiceHost
    {
        /// <summary>
        /// Every wrapper forwards to the static singleton, so all wrappers share one host.
        /// </summary>
        public Task<IAutomationService> StartServiceAsync(IDesktopConnectorServiceInternal desktopConnectorService)
        {
            return AutomationServiceHost.StartServiceAsync(desktopConnectorService);
        }

        public Task StopServiceAsync()
        {
            return AutomationServiceHost.StopServiceAsync();
        }
    }
}
