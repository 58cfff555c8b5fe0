/*
 * Exposes the desktop connector service operations (listing data sources, enumerating folder
 * children, reading property definitions and values, creating drives) over two back ends: drives
 * returned by the drive selector as mounted drives, and older providers reached through the data
 * source manager. Most public calls first look for a mounted drive for the given id and fall back
 * to a "Legacy" method that resolves a core item and asks its provider. Provider, expected and
 * unexpected exceptions are turned into WCF FaultExceptions, and cancellations become empty
 * results. Drive manager updates are re-raised as ItemsUpdated events. Instances come from
 * CreateAsync, which builds the data source manager and refreshes fixed drives, or from Create,
 * which takes an existing manager.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Caching;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Extensions.Collections;
using Melvitia.Branding;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Shell;
using Melvitia.Core;
using Melvitia.Core.Drive;
using Melvitia.Core.ProjectManager;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.Server.Core.Drive;
using Melvitia.Server.Core.Drive.Interfaces;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Service.ShellIntegration;
using Melvitia.Server.Core.Validators;
using Melvitia.Server.WorkspaceMonitor;
using Melvitia.VirtualFileSystem.Contracts;
using JetBrains.Annotations;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    sealed internal partial class DesktopConnectorService : IDesktopConnectorServiceInternal
    {
        #region Fields

        /// <summary>
        /// Not readonly, unlike the other dependencies; set once in the constructor and used by
        /// every legacy path to resolve providers by data source id.
        /// </summary>
        private IDataSourceManager m_dataSourceManager;

        /// <summary>
        /// Built in the constructor over the same data source manager; its ItemAddedOrUpdated event
        /// is forwarded as ItemsUpdated.
        /// </summary>
        private readonly IDriveManager _driveManager;

        private bool _isInitialized;

        internal const string Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v1";

        private CancellationTokenSource m_propertyMonitorCancellationTokenSource;
        private readonly IFacilities _facilities;

        private const string UnexpectedExceptionPrefix = "Unexpected Exception within DesktopConnectorService: ";
        private const string ExpectedExceptionPrefix = "Expected Exception within DesktopConnectorService: ";
        private const string ExportCommandId = "Platform.Export";
        private const string RemoveDriveCommandId = "Platform.RemoveDrive";

        private readonly ILogger _logger;
        private readonly IPropertyHelper _propertyHelper;
        private readonly IProcessValidator _processValidator;
        private readonly IDriveSelector _driveSelector;
        private readonly ISubscriptionToProjectMapper _subscriptionToProjectMapper;
        private readonly IProjectManager _projectManager;
        private readonly IReadOnlySubscriptionManager _subscriptionManager;
        private readonly ISubscriber _subscriber;
        private readonly ISubscriptionSyncTracker _subscriptionSyncTracker;
        /// <summary>
        /// Copied from the EnableProjectSelectionWithSearch feature flag when the service is
        /// constructed, so later flag changes are not seen by this instance.
        /// </summary>
        private readonly bool _useCWStorage;
        #endregion

        /// <summary>
        /// These facility accessors are expression-bodied, so each access reads the current value
        /// from _facilities rather than a copy taken at construction.
        /// </summary>
        private Melvitia.Server.Core.WorkspaceMonitor.IMelvitiaWorkspaceMonitor MelvitiaWorkspaceMonitor => _facilities.MelvitiaWorkspaceMonitor;
        private Melvitia.Server.WorkspaceMonitor.IWorkspaceMonitor WorkspaceMonitor => MelvitiaWorkspaceMonitor.WorkspaceMonitor;
        private IInteractive InteractiveHandler => _facilities.InteractiveHandler;
        private IDriveMounter DriveMounter => _facilities.DriveMounter.GetNonNullOrThrow(nameof(DriveMounter), nameof(DriveMounter));
        #region Static Methods

        /// <summary>
        /// Every dependency is checked for null before any field is assigned, so a failed check
        /// leaves no half-built instance and no event subscription. The logger is the only member
        /// allowed to be null, because facilities.Logger is null-conditionally accessed.
        /// </summary>
        public DesktopConnectorService(IDataSourceManager dataSourceManager, IFacilities facilities, IPropertyHelper propertyHelper, IProcessValidator processValidator, IDriveSelector driveSelector, ISubscriptionToProjectMapper subscriptionToProjectMapper, IProjectManager projectManager, IReadOnlySubscriptionManager subscriptionManager, ISubscriber subscriber, ISubscriptionSyncTracker subscriptionSyncTracker, IValidatedFeatureFlags validatedFeatureFlags)
        {
            Check.IsNotNull(dataSourceManager, nameof(dataSourceManager));
            Check.IsNotNull(facilities, nameof(facilities));
            Check.IsNotNull(propertyHelper, nameof(propertyHelper));
            Check.IsNotNull(processValidator, nameof(processValidator));
            Check.IsNotNull(driveSelector, nameof(driveSelector));
            Check.IsNotNull(subscriptionToProjectMapper, nameof(subscriptionToProjectMapper));
            Check.IsNotNull(projectManager, nameof(projectManager));
            Check.IsNotNull(subscriptionManager, nameof(subscriptionManager));
            Check.IsNotNull(subscriber, nameof(subscriber));
            Check.IsNotNull(subscriptionSyncTracker, nameof(subscriptionSyncTracker));
            Check.IsNotNull(validatedFeatureFlags, nameof(validatedFeatureFlags));

            m_dataSourceManager = dataSourceManager;
            _driveManager = new DriveManager(dataSourceManager);
            _facilities = facilities;
            _logger = facilities.Logger?.CreateContextLogger(Tags.DesktopConnectorServices);
            _propertyHelper = propertyHelper;
            _processValidator = processValidator;

            // Subscribing here ties the drive manager's lifetime to this instance; the handler
            // raises ItemsUpdated on this service.
            _driveManager.ItemAddedOrUpdated += DriveManager_ItemAddedOrUpdated;
            _driveSelector = driveSelector;
            _subscriptionToProjectMapper = subscriptionToProjectMapper;
            _projectManager = projectManager;
            _subscriptionManager = subscriptionManager;
            _subscriber = subscriber;
            _subscriptionSyncTracker = subscriptionSyncTracker;
            _useCWStorage = validatedFeatureFlags.EnableProjectSelectionWithSearch;
        }

        /// <summary>
        /// Wraps the single changed path in a one-element array together with the drive id, so
        /// subscribers always receive a collection even for one item.
        /// </summary>
        private void DriveManager_ItemAddedOrUpdated(object sender, AddOrUpdateEventArgs e)
        {
            ItemsUpdated?.Invoke(this, new ItemRelativePathsEventArgs(new[] { e.Path.Value }, e.DriveId));
        }

        /// <summary>
        /// The fault reason is the provider fault's reason, optionally wrapped by a format string
        /// whose {0} receives that reason; for example a format "Cannot list: {0}" and reason
        /// "Access denied" give "Cannot list: Access denied", while a null or empty format leaves
        /// "Access denied". The exception's help link is carried over to the fault.
        /// </summary>
        private static FaultException<ProviderFault> FaultFromProviderException(ProviderException ex, string errorFormatString)
        {
            ProviderFault faultProviderFault = ProviderFaultFromException(ex);
            string faultReason = faultProviderFault.Reason;
            if (!string.IsNullOrEmpty(errorFormatString))
            {
                faultReason = string.Format(CultureInfo.CurrentCulture, errorFormatString, faultProviderFault.Reason);
            }

            FaultException<ProviderFault> fault = new FaultException<ProviderFault>(faultProviderFault, faultReason);
            fault.HelpLink = ex.HelpLink;
            return fault;
        }

        /// <summary>
        /// Same shaping as FaultFromProviderException, applied to an ExpectedException: formatted
        /// reason, provider fault detail and copied help link.
        /// </summary>
        private static FaultException<ProviderFault> FaultFromExpectedException(ExpectedException ex, string errorFormatString)
        {
            ProviderFault faultProviderFault = ProviderFaultFromException(ex);
            string faultReason = faultProviderFault.Reason;
            if (!string.IsNullOrEmpty(errorFormatString))
            {
                faultReason = string.Format(CultureInfo.CurrentCulture, errorFormatString, faultProviderFault.Reason);
            }

            FaultException<ProviderFault> fault = new FaultException<ProviderFault>(faultProviderFault, faultReason);
            fault.HelpLink = ex.HelpLink;
            return fault;
        }

        /// <summary>
        /// Builds the data source manager asynchronously first, then the instance, then unregisters
        /// stale shell namespaces and finally blocks until fixed drives are refreshed, so the
        /// returned service already knows the fixed drives. Any failure is passed to
        /// ProcessException and rethrown with its original stack.
        /// </summary>
        public async static Task<DesktopConnectorService> CreateAsync(ExecutionContext executionContext,
            IFacilities facilities,
            IDataSourceConnectorLoader connectorLoader,
            IPropertyHelper propertyHelper,
            IProcessValidator processValidator,
            IDriveSelector driveSelector,
            ISubscriptionToProjectMapper subscriptionToProjectMapper,
            IProjectManager projectManager,
            IReadOnlySubscriptionManager subscriptionManager,
            ISubscriber subscriber,
            ISubscriptionSyncTracker subscriptionSyncTracker,
            IValidatedFeatureFlags validatedFeatureFlags)
        {
            try
            {
                CoreExecutionContext coreExecutionContext = executionContext.ToCoreExecutionContext(facilities.ProcessManager);
                DesktopConnectorService instance = new DesktopConnectorService(
                    await DataSourceManager.CreateAsync(coreExecutionContext,
                        facilities,
                        connectorLoader).ConfigureAwait(false),
                    facilities,
                    propertyHelper,
                    processValidator,
                    driveSelector,
                    subscriptionToProjectMapper,
                    projectManager,
                    subscriptionManager,
                    subscriber,
                    subscriptionSyncTracker,
                    validatedFeatureFlags);

                Melvitia.Common.Utilities.Shell.Extension.UnregisterStaleNamespaces();

                // WaitSynchronously blocks the calling thread inside an async method; the refresh
                // must finish before the instance is handed out.
                instance.m_dataSourceManager.RefreshFixedDrivesAsync().WaitSynchronously();
                return instance;
            }
            catch (Exception ex)
            {
                ProcessException(ex, nameof(CreateAsync));
                throw;
            }
        }

        /// <summary>
        /// Wraps an already built data source manager; unlike CreateAsync it does not unregister
        /// stale namespaces or refresh fixed drives, so the caller owns those steps.
        /// </summary>
        internal static DesktopConnectorService Create(
            IDataSourceManager dataSourceManager,
            IFacilities facilities,
            IPropertyHelper propertyHelper,
            IProcessValidator processValidator,
            IDriveSelector driveSelector,
            ISubscriptionToProjectMapper subscriptionToProjectMapper,
            IProjectManager projectManager,
            IReadOnlySubscriptionManager subscriptionManager,
            ISubscriber subscriber,
            ISubscriptionSyncTracker subscriptionSyncTracker,
            IValidatedFeatureFlags validatedFeatureFlags)
        {
            return new DesktopConnectorService(
                dataSourceManager,
                facilities,
                propertyHelper,
                processValidator,
                driveSelector,
                subscriptionToProjectMapper,
                projectManager,
                subscriptionManager,
                subscriber,
                subscriptionSyncTracker,
                validatedFeatureFlags);
        }
        #endregion

        public void Discover()
        {
        }

        public bool IsInitialized() => _isInitialized;

        public void Exit()
        {
            InteractiveHandler.InvokeExit(null, "ApiMethod", false);
        }

        /// <summary>
        /// A null context throws at once, and a null ProviderInstances collection throws
        /// InvalidOperationException while the query is built. Only visible provider instances are
        /// included.
        /// </summary>
        public IEnumerable<DataSourceInstance> GetDataSources([NotNull] ExecutionContext executionContext)
        {
            if (executionContext == null)
            {
                throw new ArgumentNullException(nameof(executionContext));
            }

            var coreInstances = (from instance in (m_dataSourceManager.ProviderInstances ?? throw new InvalidOperationException())
                                 where instance.Visible
                                 select new
                                 {
                                     // Each instance is wrapped by CatchAndPostError with its name
                                     // as log argument; any entry for which it yields null is
                                     // filtered out, so one failing instance does not stop the
                                     // others from being listed.
                                     instance,
                                     dsi = CatchAndPostError(
                                             () => new DataSourceInstance(instance),
                                                "Error creating DataSourceInstance: {DataSourceInstanceName}",
                                                instance.Name)
                                 }).Where(a => a.dsi != null).Select(a => a.dsi);

            // Mounted drives are converted the same way, keyed in the log message by the drive's
            // settings name.
            var vfsInstances = (from drive in _driveSelector.GetMountedDrives()
                                select new
                                {
                                    drive,
                                    driveInstance = CatchAndPostError(
                                        () => DataSourceInstance.Create(drive),
                                        "Error creating DataSourceInstance for CFApiDrive: {drive.Settings.Name}",
                                        drive.Settings.Name)
                                }).Where(a => a.driveInstance != null).Select(a => a.driveInstance);

            List<DataSourceInstance> retVal = new();
            // Both lazy queries run here, once; Union drops entries that compare equal under
            // DataSourceInstance's equality, and the result is returned as a read-only list.
            retVal.AddRange(coreInstances.Union(vfsInstances));
            return retVal.AsReadOnly();
        }

        /// <summary>
        /// Null properties are passed on as null rather than as an empty sequence; otherwise each
        /// KeyValueProperty becomes a key/value pair through a lazy projection that the data source
        /// manager enumerates.
        /// </summary>
        public void CreateDriveSilently(ExecutionContext executionContext, Guid dataSourceDefinitionId, string driveName, string workspaceLocation, IEnumerable<KeyValueProperty> properties)
        {
            IEnumerable<KeyValuePair<string, string>> settingsProperties = null;
            if (properties != null)
            {
                settingsProperties = properties.Select(p => new KeyValuePair<string, string>(p.Key, p.Value));
            }
            m_dataSourceManager.CreateDriveSilently(dataSourceDefinitionId, driveName, workspaceLocation, settingsProperties);
        }

        /// <summary>
        /// Resolves the parent core item (throwing if it cannot), asks its provider for children
        /// and converts each to a shell item through that same provider.
        /// </summary>
        private IEnumerable<Item> GetChildrenLegacy(
            ExecutionContext executionContext,
            ItemId parentContainerId,
            ChildOptions childOptions)
        {
            CoreItem parent = CoreItemFromIdOrThrow(executionContext, parentContainerId, nameof(GetChildrenLegacy));
            
            bool containersOnly = childOptions == ChildOptions.ContainersOnly;
            
            ICoreProvider provider = m_dataSourceManager.ProviderById(parent.DataSourceId);
            // Read before the provider call: a parent without a workspace item has its cached core
            // item dropped after listing, while its pidls stay cached.
            bool throwWithoutLogging = parent.WorkspaceItem.IsNull;
            IEnumerable<CoreItem> children = provider.GetChildren(executionContext.ToCoreExecutionContext(_facilities.ProcessManager), 
                                                                    parent,
                                                                    containersOnly);

            if (throwWithoutLogging)
            {
                CoreItemCache.RemoveCoreItemButRetainPidls(parentContainerId.ToMelvitiaId());
            }

            // A provider may return null; callers get an empty array instead.
            if (children == null)
            {
                return Array.Empty<Item>();
            }

            // ToList materialises the children now, so the provider is not enumerated again when
            // the result is read twice, once by the caller and once by the background cache
            // cleanup.
            return children.Select(child => ShellItemFromCoreItem(provider, child)).ToList().AsReadOnly();
        }

        /// <summary>
        /// Mounted drive path: the item id is turned into a folder path on that drive, and each
        /// child's extended information is mapped to a service Item for the same drive.
        /// </summary>
        private static IEnumerable<Item> GetChildren(IMountedDrive drive, ItemId parentContainerId, bool containersOnly)
        {
            FolderPath folderPath = parentContainerId.ToFolderPath(drive);
            IEnumerable<IFileSystemObjectExtendedInformation> melvitiaFolderChildren = drive.GetChildren(folderPath, containersOnly);

            var retVal = new List<Item>();
            retVal.AddRange(melvitiaFolderChildren.Select(c => c.ToVtipItem(drive)));
            return retVal.AsReadOnly();
        }

        /// <summary>
        /// Finds cached children that the latest listing no longer contains and sends a shell
        /// Delete notification for them. Listed children are filtered by the requested option and
        /// keyed by data source id and relative path. For example, listing A and B while the cache
        /// holds A and C gives an intersection of A, so only C is reported as deleted.
        /// </summary>
        private void RemoveDeletedItemsFromCache(ItemId parentContainerId, ChildOptions childOptions, IEnumerable<Item> getChildrenResult)
        {
            IEnumerable<MelvitiaId> currentlyAvailableChildren = getChildrenResult.Where(child => (childOptions == ChildOptions.ContainersOnly && child.IsContainer) ||
                                                                                              childOptions == ChildOptions.All)
                                                                                 .Select(child => new MelvitiaId(child.DataSourceId, child.RelativePath));
            IEnumerable<MelvitiaId> cachedChildren = CoreItemCache.GetCachedMelvitiaIdsInFolder(parentContainerId, childOptions);
            IEnumerable<MelvitiaId> availableNotInCache = currentlyAvailableChildren.Intersect(cachedChildren);
            IEnumerable<MelvitiaId> cachedButNotAvailable = cachedChildren.Except(availableNotInCache);
            SendNotifications(ShellChangeNotifyEvent.Delete, cachedButNotAvailable);
        }

        /// <summary>
        /// Mounted drives are listed directly; other ids go through the legacy provider path, after
        /// which stale cache entries are removed on a background task so the caller is not delayed.
        /// </summary>
        public IEnumerable<Item> GetChildren(
            ExecutionContext executionContext,
            ItemId parentContainerId,
            ChildOptions childOptions)
        {
            try
            {
                // When _getChildrenSleep is positive, the call pauses that many milliseconds
                // before doing any work.
                if (_getChildrenSleep > 0) { System.Threading.Thread.Sleep(_getChildrenSleep); }
                IMountedDrive drive = GetDriveFromId(parentContainerId);
                if (drive != null)
                {
                    return GetChildren(drive, parentContainerId, childOptions == ChildOptions.ContainersOnly);
                }
                else
                {
                    IEnumerable<Item> getChildrenResult = GetChildrenLegacy(executionContext, parentContainerId, childOptions);
                    // Fire-and-forget: the task is not awaited, so an exception in the cache
                    // cleanup does not reach this caller.
                    Task.Run(() => RemoveDeletedItemsFromCache(parentContainerId, childOptions, getChildrenResult));
                    return getChildrenResult;
                }
            }
            catch (ProviderException ex)
            {
                // Authentication errors use the localized not-logged-in text as format; other
                // provider errors use "{0}", which keeps the provider's reason unchanged.
                string errorFormatString = ex.IsAuthenticationError ? Resources.NotLoggedInExplorerText : "{0}";

                bool expected = ex is ExpectedProviderException;
                bool hasParentWindowHandle = executionContext.ParentWindowHandle != IntPtr.Zero;
                // Treated as unexpected unless it is an ExpectedProviderException and the caller
                // supplied a parent window; for example an expected error with a zero window
                // handle still takes the unexpected route.
                bool throwUnexpected = !expected || !hasParentWindowHandle;
                throw HandleProviderExceptionsWithErrorFormatString(errorFormatString, throwUnexpected, ex, nameof(GetChildren));
            }
            catch (ExpectedException ex)
            {
                throw HandleExpectedException(ex);
            }
            catch (Exception ex)
            {
                // Cancellation yields an empty listing rather than a fault.
                if (IsOperationCanceledException(ex))
                {
                    return Array.Empty<Item>();
                }
                ProcessException(ex, nameof(GetChildren));
                // Exceptions marked IExpectedException use their own message as the format string;
                // everything else keeps the fault reason through "{0}". The fault's details become
                // the WCF fault reason.
                string errorFormatString = ex is IExpectedException ? ex.Message : "{0}";
                MelvitiaFault fault = MelvitiaFaultFromException(ex, errorFormatString);
                throw new FaultException<MelvitiaFault>(fault,
                    new FaultReason(fault.Details));
            }
        }

        /// <summary>
        /// A drive found by instance id answers from its settings; otherwise the request goes to
        /// the legacy provider lookup.
        /// </summary>
        public IEnumerable<PropertyDefinition> GetAvailablePropertyDefinitions(ExecutionContext context, Guid dataSourceInstanceId)
        {
            IMountedDrive drive = _driveSelector.FindDriveByInstanceId(dataSourceInstanceId);
            if (drive != null)
            {
                return drive.Settings.PropertySettings.AvailablePropertyDefinitions.Select(p => p.ToCorePropertyDefinition());
            }
            return GetAvailablePropertyDefinitionsLegacy(context, dataSourceInstanceId);
        }

        /// <summary>
        /// Runs inside ExecuteAndHandleExceptions, so a missing provider or provider error is
        /// reported through that shared handler.
        /// </summary>
        public IEnumerable<PropertyDefinition> GetAvailablePropertyDefinitionsLegacy(ExecutionContext context, Guid dataSourceInstanceId)
        {
            return ExecuteAndHandleExceptions(() => m_dataSourceManager.ProviderById(dataSourceInstanceId)
                .GetAvailableProperties(context.ToCoreExecutionContext(_facilities.ProcessManager), _propertyHelper));
        }

        /// <summary>
        /// Maps each default id to the available definition with the same id, compared ordinally
        /// and so case-sensitively. An id with no match is logged as a warning and dropped; for
        /// example defaults "a" and "x" with only "a" available return one definition. The query is
        /// lazy, so the warning is logged each time the result is enumerated.
        /// </summary>
        public IEnumerable<PropertyDefinition> GetDefaultActivePropertyDefinitions(ExecutionContext executionContext, Guid dataSourceInstanceId)
        {
            IMountedDrive drive = _driveSelector.FindDriveByInstanceId(dataSourceInstanceId);
            if (drive != null)
            {
                var availableSettingsPropDefs = drive.Settings.PropertySettings.AvailablePropertyDefinitions;
                return drive.Settings.PropertySettings.DefaultApiPropertyDefinitions.Select(id =>
                {
                    var pd = availableSettingsPropDefs.FirstOrDefault(p => p.Id.Equals(id, StringComparison.Ordinal));
                    if (pd == null)
                    {
                        _logger?.Log(LogType.Warning, "Connector attempted to supply default property {property} that is not in the selection of available properties", id);
                    }
                    return pd;
                }).WhereNotNull().Select(p => p.ToCorePropertyDefinition());
            }
            return GetDefaultActivePropertyDefinitionsLegacy(executionContext, dataSourceInstanceId);
        }

        public IEnumerable<PropertyDefinition> GetDefaultActivePropertyDefinitionsLegacy(ExecutionContext executionContext, Guid dataSourceInstanceId)
        {
            return ExecuteAndHandleExceptions(() => m_dataSourceManager.ProviderById(dataSourceInstanceId)
                .GetDefaultActiveProperties(executionContext.ToCoreExecutionContext(_facilities.ProcessManager), _propertyHelper));
        }

        /// <summary>
        /// Tooltip definitions come only from the legacy provider; no mounted drive lookup is made
        /// here.
        /// </summary>
        public IEnumerable<PropertyDefinition> GetTooltipPropertyDefinitions(ExecutionContext executionContext, Guid dataSourceInstanceId)
        {
            return ExecuteAndHandleExceptions(() => m_dataSourceManager.ProviderById(dataSourceInstanceId)
                .GetTooltipProperties(executionContext.ToCoreExecutionContext(_facilities.ProcessManager), _propertyHelper));
        }

        /// <summary>
        /// Details panel definitions likewise come only from the legacy provider.
        /// </summary>
        public IEnumerable<PropertyDefinition> GetDetailsPanelPropertyDefinitions(ExecutionContext executionContext, Guid dataSourceInstanceId)
        {
            return ExecuteAndHandleExceptions(() => m_dataSourceManager.ProviderById(dataSourceInstanceId)
                .GetDetailsPanelProperties(executionContext.ToCoreExecutionContext(_facilities.ProcessManager), _propertyHelper));
        }

        /// <summary>
        /// A null id array fails the check, and an empty one returns empty values without touching
        /// any drive or provider.
        /// </summary>
        public PropertyValues GetProperties(ExecutionContext context, ItemId[] itemIds, string[] propertyDefinitionIds, PropertySettings settings)
        {
            Check.IsNotNull(itemIds, "itemIds");

            if (!itemIds.Any())
            {
                return new PropertyValues();
            }

            return ExecuteAndHandleExceptions(() =>
            {
                try
                {
                    // Only using the first id to determine if this is on a cloud drive or not
                    var drive = GetDriveFromId(itemIds[0]);
                    if (drive != null)
                    {
                        return GetProperties(drive, itemIds, propertyDefinitionIds);
                    }
                    else
                    {
                        return GetPropertiesLegacy(context, itemIds, propertyDefinitionIds, settings);
                    }
                }
                catch (Exception e) when (IsOperationCanceledException(e))
                {
                    return new PropertyValues();
                }
            });
        }

        /// <summary>
        /// Groups the resolved core items by data source id and makes one provider call per group,
        /// merging the results into one PropertyValues. For example ids from source X (two items)
        /// and source Y (one item) give two provider calls.
        /// </summary>
        private PropertyValues GetPropertiesLegacy(ExecutionContext context, ItemId[] itemIds, string[] propertyDefinitionIds, PropertySettings settings)
        {
            var retVal = new PropertyValues();
            IEnumerable<CoreItem> items = CoreItemsFromIds(context, itemIds);
            Dictionary<Guid, List<CoreItem>> itemsByDsId = new Dictionary<Guid, List<CoreItem>>();
            foreach (var item in items)
            {
                itemsByDsId.AddToValueCollection(item.DataSourceId, item);
            }

            // No resolvable items means no groups; empty values are returned before any execution
            // context is converted.
            if (itemsByDsId.Keys.Count == 0)
            {
                return retVal;
            }

            var coreContext = context.ToCoreExecutionContext(_facilities.ProcessManager);

            foreach (var kvp in itemsByDsId)
            {
                PropertyValues values = GetProviderProperties(coreContext, kvp.Key, kvp.Value.ToArray(), propertyDefinitionIds, settings);
                retVal.Merge(values);
            }
            return retVal;
        }

        /// <summary>
        /// Converts the ids to file system paths on the drive, reads the requested properties for
        /// those paths in one call and maps each value to the service representation.
        /// </summary>
        private static PropertyValues GetProperties(IMountedDrive drive, ItemId[] itemIds, string[] propertyDefinitionIds)
        {
            Dictionary<FileSystemPath, ItemId> pathToId = ConvertIdsToPaths(drive, itemIds);
            var values = drive.GetProperties(pathToId.Keys, propertyDefinitionIds).Select(x => x.ToVtipValue());
            return new PropertyValues(values);
        }


        public event EventHandler<ItemRelativePathsEventArgs> ItemsCreated;

        /// <summary>
        /// Raised by DriveManager_ItemAddedOrUpdated with a single relative path and the drive id.
        /// </summary>
        public event EventHandler<ItemRelativePathsEventArgs> ItemsUpdated;

        public event EventHandler<ItemRelativePathsEventArgs> ItemsDeleted;

        public event EventHandler<DirectoryUpdatedEventArgs> DirectoryUpdated;
    }
}
