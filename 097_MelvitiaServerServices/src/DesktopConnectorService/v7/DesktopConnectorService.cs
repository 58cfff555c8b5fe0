/*
 * Exposes a versioned WCF service contract: each contract operation converts its incoming v7 data
 * contracts with ToTip, calls the matching method on hs, and wraps what comes back into v7 data
 * contracts. Every operation runs inside an APIWrapper overload that turns thrown exceptions into
 * typed faults. The generic overload can also raise a WebFaultException with an HTTP status when
 * IsWebContext is true, or return a preset empty result on cancellation when given
 * CancellableExceptionHandler. GetWebServiceInfo lazily creates and renews the shared
 * _webServiceInfo, which GetValidator later reads. A service behavior adds a message inspector to
 * each endpoint that rejects requests whose Minor-Version header exceeds MinorVersion.
 */
namespace Melvitia.Server.Services.DesktopConnectorService.v7
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Runtime.CompilerServices;
    using System.Security;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;
    using System.ServiceModel.Web;
    using Autodesk.Common.Exceptions;
    using Autodesk.Extensions;
    using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
    using Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DataContracts;
    using Melvitia.Server.Core.Exceptions;
    using Melvitia.Server.Core.Messaging;
    using Melvitia.Server.Core.Utils;

    /// <summary>
    /// One instance serves all calls at once (Single + Multiple), so fields such as _webServiceInfo
    /// are shared across concurrent requests; _webServiceInfo is updated under _webServiceInfoLock.
    /// </summary>
    [System.ServiceModel.ServiceBehavior(Namespace=Namespace, Name=Name, EnsureOrderedDispatch=false, UseSynchronizationContext=false, IgnoreExtensionDataObject=false, MaxItemsInObjectGraph=2147483647, IncludeExceptionDetailInFaults=true, ValidateMustUnderstand=true, InstanceContextMode=InstanceContextMode.Single, ConcurrencyMode=ConcurrencyMode.Multiple, AutomaticSessionShutdown=true, ConfigurationName="DesktopConnectorService", AddressFilterMode=AddressFilterMode.Exact)]
    internal sealed class DesktopConnectorService: WcfServiceBase, IDesktopConnectorService
    {

        /// <summary>
        /// Assigned only in the constructor and never reassigned here; each contract operation
        /// forwards its converted arguments to this field from whatever thread the single shared
        /// instance is called on.
        /// </summary>
        private Core.Service.DesktopConnectorService.vtip.IDesktopConnectorService hs;
        internal const string Name = "DesktopConnectorService";
        internal const string Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7";
        internal const string Endpoint = "://localhost/Autodesk/DesktopConnectorService/v7";
        internal const string Abbreviation = "DS";
        internal const string VersionAbbreviation = "v7";
        /// <summary>
        /// Highest Minor-Version header value that VersioningMessageInspector accepts: a request
        /// carrying 10 is rejected, while 9, anything lower, or no header at all passes.
        /// </summary>
        internal const int MinorVersion = 9;

        /// <summary>
        /// Stays null until the first GetWebServiceInfo call starts the web service. After that it
        /// is only replaced, never cleared, once its TokenValidUntil has passed, and GetValidator
        /// returns null while it is still null.
        /// </summary>
        private Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DataContracts.DesktopConnectorWebServiceInfo _webServiceInfo = null;
        private readonly object _webServiceInfoLock = new object();
        /// <summary>
        /// Prepended to the operation name given to MessageProcessor.PostError, e.g. scope
        /// "GetChildren" is posted as "v7.DesktopConnectorService error: GetChildren".
        /// </summary>
        private const string ExceptionPrefix = "v7.DesktopConnectorService error: ";

        public DesktopConnectorService(Core.Service.DesktopConnectorService.vtip.IDesktopConnectorService tipService)
        {
            // Apart from hs and the lazily built _webServiceInfo, every field of this shared
            // instance is constant.
            hs = tipService;
        }

        public override ServiceInformation GetServiceInformation()
        {
            // Built purely from the constants above plus two fixed extra arguments; hs and mutable
            // state are not touched.
            return new ServiceInformation(
                Name,
                Abbreviation,
                VersionAbbreviation,
                Namespace,
                "ProcId",
                true);
        }



        /// <summary>
        /// Gets the service behaviors for this service.
        /// </summary>
        /// <returns>The list of behaviors this service should use.</returns>
        public static IEnumerable<IServiceBehavior> GetServiceBehaviors()
        {
            // A new list is built on every call, holding one VersionHandlingServiceBehavior, which
            // in turn installs the Minor-Version check on each endpoint.
            List<IServiceBehavior> l = new List<IServiceBehavior>();
            l.Add(new VersionHandlingServiceBehavior());
            return l;
        }

        private Core.Service.DesktopConnectorService.vtip.ExecutionContext GetTipExecutionContext(DataContracts.ExecutionContext executionContext)
        {
            // A null executionContext is accepted here: the handle stays IntPtr.Zero and
            // GetExecutionContext is still called, so operations that skip the context check pass
            // hs whatever GetExecutionContext returns for IntPtr.Zero.
            IntPtr parentWindowHandle = IntPtr.Zero;
            if (executionContext != null)
                parentWindowHandle = executionContext.ParentWindowHandle;
            return GetExecutionContext(parentWindowHandle);
        }

        public DropEffect CanDropFilesOnContainer(DataContracts.ExecutionContext context, DropEffect allowedDropEffect, DataContracts.ClipboardDataObject clipboardData, DataContracts.ItemId itemId)
        {
            return APIWrapper(() =>
                {
                    // The argument checks run inside the lambda, so any exception they raise goes
                    // through APIWrapper's handlers and reaches the client as a fault.
                    Check.IsNotNull(clipboardData, "clipboardData");
                    Check.IsNotNull(itemId, "itemId");
                    // allowedDropEffect is an enum and is passed through unchanged; only the
                    // class-typed arguments need ToTip conversion.
                    return hs.CanDropFilesOnContainer(GetTipExecutionContext(context), allowedDropEffect, clipboardData.ToTip(), itemId.ToTip());
                },
                "CanDropFilesOnContainer");
        }

        public void Discover()
        {
            // Discover returns nothing, so the lambda binds to the void APIWrapper overload, which
            // has no web-context branch.
            APIWrapper(() => hs.Discover(), "Discover");
        }

        public DataContracts.CommandResult DropFilesOnContainer(DataContracts.ExecutionContext executionContext, DropEffect allowedDropEffect, DataContracts.ClipboardDataObject clipboardData, DataContracts.ItemId container)
        {
            // Passing null as the provider handler makes the four-argument APIWrapper fall back to
            // StandardProviderExceptionHandler, while the general handler is replaced by one that
            // turns a cancellation into an empty CommandResult instead of a fault.
            return APIWrapper(() =>
                {
                    Check.IsNotNull(clipboardData, "clipboardData");
                    Check.IsNotNull(container, "container");
                    CommandResult cr = hs.DropFilesOnContainer(GetTipExecutionContext(executionContext), allowedDropEffect, clipboardData.ToTip(), container.ToTip());
                    // A null result from hs is returned as null, not as an empty CommandResult;
                    // the empty CommandResult appears only when the call was cancelled.
                    if (cr is null)
                        return null;
                    return new DataContracts.CommandResult(cr);
                },
                null,
                CancellableExceptionHandler(new DataContracts.CommandResult()),
                "DropFilesOnContainer");
        }

        public DataContracts.CommandResult ExecuteCommand(DataContracts.ExecutionContext executionContext, DataContracts.Command command, DataContracts.CommandContext commandContext)
        {
            // Same wrapping as DropFilesOnContainer: cancellation yields new CommandResult(), and
            // a null result from hs stays null.
            return APIWrapper(() =>
                {
                    Check.IsNotNull(command, "command");
                    Check.IsNotNull(commandContext, "commandContext");
                    CommandResult cr = hs.ExecuteCommand(GetTipExecutionContext(executionContext), command.ToTip(), commandContext.ToTip());
                    if (cr is null)
                        return null;
                    return new DataContracts.CommandResult(cr);
                },
                null,
                CancellableExceptionHandler(new DataContracts.CommandResult()),
                "ExecuteCommand");
        }

        public void Exit()
        {
            APIWrapper(() => hs.Exit(), "Exit");
        }

        public void FileClosedWithinRunningProcess(DataContracts.ExecutionContext executionContext, int processId, string closedFilePath)
        {
            APIWrapper(() =>
                {
                    // processId and closedFilePath are forwarded without checks; this uses the
                    // void wrapper, so the only outcome a client sees is success or a fault.
                    hs.FileClosedWithinRunningProcess(GetTipExecutionContext(executionContext), processId, closedFilePath);
                },
                "FileClosedWithinRunningProcess");
        }

        public IEnumerable<DataContracts.PropertyDefinition> GetAvailablePropertyDefinitions(DataContracts.ExecutionContext executionContext, Guid dataSourceInstanceId)
        {
            return APIWrapper(() =>
                {
                    var t = hs.GetAvailablePropertyDefinitions(GetTipExecutionContext(executionContext), dataSourceInstanceId);
                    // t?. turns a null sequence from hs into null, which the ?? on the next line
                    // replaces with an empty sequence, so the client never receives null; ToArray
                    // converts every definition before leaving the wrapper.
                    var l = t?.Select(p => new DataContracts.PropertyDefinition(p)).ToArray();
                    return l ?? Enumerable.Empty<DataContracts.PropertyDefinition>();
                },
                "GetAvailablePropertyDefinitions");
        }

        public IEnumerable<DataContracts.Item> GetChildren(DataContracts.ExecutionContext executionContext, DataContracts.ItemId parentContainerId, ChildOptions childOptions)
        {
            return APIWrapper(() =>
                {
                    Check.IsNotNull(parentContainerId, "parentContainerId");
                    var children = hs.GetChildren(GetTipExecutionContext(executionContext), parentContainerId.ToTip(), childOptions);
                    // The Select is not materialized here, so each Item is built only when the
                    // returned sequence is enumerated; a null from hs becomes an empty array.
                    return children?.Select(i => new DataContracts.Item(i)) ?? Array.Empty<DataContracts.Item>();
                },
                null,
                CancellableExceptionHandler(Enumerable.Empty<DataContracts.Item>()),
                "GetChildren");
        }

        public IEnumerable<DataContracts.Command> GetCommands(DataContracts.ExecutionContext executionContext, DataContracts.CommandContext commandContext)
        {
            return APIWrapper(() =>
                {
                    Check.IsNotNull(commandContext, "commandContext");
                    var t = hs.GetCommands(GetTipExecutionContext(executionContext), commandContext.ToTip());
                    var l = t?.Select(c => new DataContracts.Command(c)).ToArray();
                    return l ?? Enumerable.Empty<DataContracts.Command>();
                },
                "GetCommands");
        }

        public IEnumerable<DataContracts.DataSourceInstance> GetDataSources(DataContracts.ExecutionContext executionContext)
        {
            return APIWrapper(() =>
                {
                    var t = hs.GetDataSources(GetTipExecutionContext(executionContext));
                    // Unlike GetAvailablePropertyDefinitions, no ToArray follows, so the
                    // conversion to DataSourceInstance is deferred until enumeration.
                    var l = t?.Select(d => new DataContracts.DataSourceInstance(d));
                    return l ?? Array.Empty<DataContracts.DataSourceInstance>();
                },
                "GetDataSources");
        }

        public IEnumerable<DataContracts.PropertyDefinition> GetDefaultActivePropertyDefinitions(DataContracts.ExecutionContext executionContext, Guid dataSourceInstanceId)
        {
            return APIWrapper(() =>
                {
                    var t = hs.GetDefaultActivePropertyDefinitions(GetTipExecutionContext(executionContext), dataSourceInstanceId);
                    var l = t?.Select(p => new DataContracts.PropertyDefinition(p)).ToArray();
                    return l ?? Enumerable.Empty<DataContracts.PropertyDefinition>();
                },
                "GetDefaultActivePropertyDefinitions");
        }

        public DataContracts.Item[] GetItemsByPaths(DataContracts.ExecutionContext executionContext, Guid dataSourceInstanceId, IEnumerable<string> paths)
        {
            return APIWrapper(() =>
                {
                    // paths is handed to hs unchecked and unconverted, while the result is
                    // materialized into an Item array to match the array return type.
                    var t = hs.GetItemsByPaths(GetTipExecutionContext(executionContext), dataSourceInstanceId, paths);
                    var l = t?.Select(i => new DataContracts.Item(i)).ToArray();
                    return l ?? Array.Empty<DataContracts.Item>();
                }, 
                "GetItemsByPaths");
        }

        public IEnumerable<DataContracts.ItemWithPermanentId> GetItemsByPermanentIds(DataContracts.ExecutionContext executionContext, IEnumerable<string> permanentIds)
        {
            return APIWrapper(() =>
                {
                    var t = hs.GetItemsByPermanentIds(GetTipExecutionContext(executionContext), permanentIds);
                    var l = t?.Select(i => new DataContracts.ItemWithPermanentId(i));
                    return l ?? Array.Empty<DataContracts.ItemWithPermanentId>();
                },
                "GetItemsByPermanentIds");
        }

        public IEnumerable<DataContracts.ItemWithWorkspace> GetItemsByWorkspacePaths(DataContracts.ExecutionContext executionContext, string[] fullPathToWorkspaceItem)
        {
            return APIWrapper(() =>
                {
                    var t = hs.GetItemsByWorkspacePaths(GetTipExecutionContext(executionContext), fullPathToWorkspaceItem);
                    var l = t?.Select(i => new DataContracts.ItemWithWorkspace(i));
                    return l ?? Array.Empty<DataContracts.ItemWithWorkspace>();
                },
                "GetItemsByWorkspacePaths" );
        }

        public IEnumerable<DataContracts.ItemIdWithPermanentId> GetPermanentIds(DataContracts.ExecutionContext executionContext, IEnumerable<DataContracts.ItemId> itemIds)
        {
            return APIWrapper(() =>
                {
                    Check.IsNotNull(itemIds, "itemIds");
                    // Each ItemId is converted and collected into a List before being wrapped in
                    // HackyArrayConverter, so every conversion has finished before
                    // hs.GetPermanentIds is called.
                    var t = hs.GetPermanentIds(GetTipExecutionContext(executionContext), new HackyArrayConverter<Core.Service.DesktopConnectorService.vtip.ItemId>(itemIds.Select(i => i.ToTip()).ToList()));
                    var l = t?.Select(i => new DataContracts.ItemIdWithPermanentId(i));
                    return l ?? Array.Empty<DataContracts.ItemIdWithPermanentId>();
                },
                "GetPermanentIds");
        }

        public DataContracts.PropertyValues GetProperties(DataContracts.ExecutionContext executionContext, DataContracts.ItemId[] itemIds, string[] propertyDefinitionIds, DataContracts.PropertySettings settings)
        {
            // Cancellation yields an empty PropertyValues; other errors take the standard provider
            // or general route.
            return APIWrapper(() =>
                {
                    Check.IsNotNull(itemIds, nameof(itemIds));
                    // The result of hs is wrapped directly, with no null check. settings may be
                    // null, because settings?.ToTip() then passes null on, and
                    // propertyDefinitionIds is forwarded as given.
                    return new DataContracts.PropertyValues(
                        hs.GetProperties(GetTipExecutionContext(executionContext), 
                            itemIds.Select(i => i.ToTip()).ToArray(), 
                            propertyDefinitionIds, 
                            settings?.ToTip()));
                },
                null,
                CancellableExceptionHandler(new DataContracts.PropertyValues()),
                "GetProperties");
        }

        public IEnumerable<DataContracts.Command> GetRootNodeCommands(DataContracts.ExecutionContext executionContext, DataContracts.CommandContext commandContext)
        {
            return APIWrapper(() =>
                {
                    Check.IsNotNull(commandContext, "commandContext");
                    var t = hs.GetRootNodeCommands(GetTipExecutionContext(executionContext), commandContext.ToTip());
                    var l = t?.Select(c => new DataContracts.Command(c)).ToArray();
                    return l ?? Enumerable.Empty<DataContracts.Command>();
                },
                "GetRootNodeCommands");
        }

        public void OpenItemFromData(DataContracts.ExecutionContext executionContext, DataContracts.ExternalDataObject dataObject)
        {
            APIWrapper(() =>
                {
                    Check.IsNotNull(dataObject, "dataObject");
                    // dataObject is required; failures reach the client only as faults from the
                    // void wrapper.
                    hs.OpenItemFromData(GetTipExecutionContext(executionContext), dataObject.ToTip());
                },
                "OpenItemFromData");
        }

        public DataContracts.CommandResult SyncFiles(DataContracts.ExecutionContext executionContext, IEnumerable<DataContracts.ItemId> itemIds)
        {
            return APIWrapper(() =>
                {
                    Check.IsNotNull(itemIds, "itemIds");
                    // SyncFiles uses the standard handlers, so an OperationCanceledException here
                    // is posted and becomes a MelvitiaFault rather than an empty result.
                    CommandResult cr = hs.SyncFiles(GetTipExecutionContext(executionContext), new HackyArrayConverter<Core.Service.DesktopConnectorService.vtip.ItemId>(itemIds.Select(i => i.ToTip()).ToList()));
                    if (cr is null)
                        return null;
                    return new DataContracts.CommandResult(cr);
                },
                "SyncFiles");
        }

        public void SyncOnNextOpen(DataContracts.ExecutionContext executionContext, DataContracts.ItemId[] itemsIdsToSync)
        {
            APIWrapper(() =>
                {
                    Check.IsNotNull(itemsIdsToSync, "itemsIdsToSync");
                    // The array is converted eagerly with ToArray before hs.SyncOnNextOpen runs.
                    hs.SyncOnNextOpen(GetTipExecutionContext(executionContext), itemsIdsToSync.Select(i => i.ToTip()).ToArray());
                },
                "SyncOnNextOpen");
        }

        public IEnumerable<DataContracts.TranslationResult> TranslateItem(DataContracts.ExecutionContext ctx, IEnumerable<DataContracts.TranslationItem> items)
        {
            return APIWrapper(() =>
                {
                    Check.IsNotNull(items, nameof(items));
                    // The items reach hs as a lazy Select, so each toTip call happens only as hs
                    // enumerates the sequence, still inside the wrapper's try block.
                    var t = hs.TranslateItem(GetTipExecutionContext(ctx), items.Select(i => i.toTip()));
                    var l = t?.Select(i => new DataContracts.TranslationResult(i)).ToArray();
                    return l ?? Enumerable.Empty<DataContracts.TranslationResult>();
                },
                "TranslateItem");
        }

        public DataContracts.LockResponse LockFile(DataContracts.ExecutionContext executionContext, DataContracts.ItemId itemId)
        {
            // The four lock operations share one shape: convert itemId, call hs, and wrap the
            // response in LockResponse, using the standard handlers.
            return APIWrapper(() => new DataContracts.LockResponse(hs.LockFile(GetTipExecutionContext(executionContext), itemId.ToTip())),
                "LockFile");
        }

        public DataContracts.LockResponse LockIfNoActionsPending(DataContracts.ExecutionContext executionContext, DataContracts.ItemId itemId)
        {
            return APIWrapper(() => new DataContracts.LockResponse(hs.LockIfNoActionsPending(GetTipExecutionContext(executionContext), itemId.ToTip())),
                "LockIfNoActionsPending");
        }

        public DataContracts.LockResponse UnlockFile(DataContracts.ExecutionContext executionContext, DataContracts.ItemId itemId)
        {
            return APIWrapper(() => new DataContracts.LockResponse(hs.UnlockFile(GetTipExecutionContext(executionContext), itemId.ToTip())),
                "UnlockFile");
        }

        public DataContracts.LockResponse UnlockIfNoActionsPending(DataContracts.ExecutionContext executionContext, DataContracts.ItemId itemId)
        {
            return APIWrapper(() => new DataContracts.LockResponse(hs.UnlockIfNoActionsPending(GetTipExecutionContext(executionContext), itemId.ToTip())),
                "UnlockIfNoActionsPending");
        }

        public DataContracts.LockStatusResponse GetLockStatus(DataContracts.ExecutionContext executionContext, IEnumerable<DataContracts.ItemId> itemIds)
        {
            return APIWrapper(() =>
                {
                    // listItemIds stays lazy, so ToTip runs while hs.GetLockStatus enumerates it;
                    // a null itemIds makes Select throw ArgumentNullException, which the standard
                    // handler posts and turns into a MelvitiaFault.
                    var listItemIds = itemIds.Select(x => x.ToTip());
                    return new DataContracts.LockStatusResponse(hs.GetLockStatus(GetTipExecutionContext(executionContext),
                        listItemIds));
                },
                "GetLockStatus");
        }

        public void QueueSyncAndSetLockStatus(DataContracts.ExecutionContext executionContext, DataContracts.ItemId targetItem, bool shouldBeLocked)
        {
            APIWrapper(() =>
                       {
                           var tipItemId = targetItem.ToTip();

                           // The void wrapper means the lock outcome is not reported back; only
                           // failures surface, as faults.
                           hs.QueueSyncAndSetLockStatus(GetTipExecutionContext(executionContext), tipItemId, shouldBeLocked);
                       },
                       "QueueSyncAndSetLockStatus");
        }

        public DataContracts.Item GetOrCreateFolder(DataContracts.ExecutionContext executionContext, DataContracts.ItemId parentFolder, string path)
        {
            return APIWrapper(() =>
                              {
                                  var tipExecutionContext = GetTipExecutionContext(executionContext);
                                  var tipItemId = parentFolder.ToTip();
                                  // The result of hs is wrapped in Item directly, and path is
                                  // forwarded as given.
                                  return new DataContracts.Item(hs.GetOrCreateFolder(tipExecutionContext, tipItemId, path));
                              },
                              "GetOrCreateFolder");
        }

        public DataContracts.CommandResult DeleteItems(DataContracts.ExecutionContext executionContext, IEnumerable<DataContracts.ItemId> itemIds)
        {
            return APIWrapper(() =>
                              {
                                  // Conversion is lazy again, and the result of hs goes to the
                                  // CommandResult constructor without the null check used by
                                  // DropFilesOnContainer.
                                  var itemIdList = itemIds.Select(x => x.ToTip());
                                  return new DataContracts.CommandResult(
                                      hs.DeleteItems(GetTipExecutionContext(executionContext), itemIdList));
                              },
                              "DeleteItems");
        }

        public DataContracts.CommandResult Download(DataContracts.ExecutionContext executionContext, IEnumerable<DataContracts.ItemId> itemIds)
        {
            return APIWrapper(() =>
                {
                    Check.IsNotNull(itemIds, "itemIds");

                    // ToList forces the per-element GetNonNullOrThrow check and the ToTip
                    // conversion to finish for every entry before hs.Download is called.
                    var tipItemIds = itemIds
                                     .Select(itemId => ExceptionUtils.GetNonNullOrThrow(itemId, "itemId", "Download"))
                                     .Select(i => i.ToTip())
                                     .ToList();

                    var tipContext = GetTipExecutionContext(executionContext);
                    var commandResult = hs.Download(tipContext, tipItemIds);

                    // A null result from hs stays null rather than becoming an empty
                    // CommandResult.
                    if (commandResult is null) return null;

                    return new DataContracts.CommandResult(commandResult);
                },
                "Download");
        }

        public DataContracts.DesktopConnectorWebServiceInfo GetWebServiceInfo(DataContracts.ExecutionContext executionContext)
        {
            return APIWrapper(() =>
                {
                    var tipContext = GetTipExecutionContext(executionContext);

                    // The caller's ExternalApplicationId is checked before the lock is taken, so a
                    // rejected caller gets a SecurityException and never starts or renews the web
                    // service; the standard handler posts that exception and turns it into a
                    // MelvitiaFault.
                    if (!hs.ValidateExternalProcess(tipContext.ExternalApplicationId))
                        throw new SecurityException($"Process ID {tipContext.ExternalApplicationId} is not trusted.");

                    // The lock makes the null check, the start and the renewal a single step, so
                    // two concurrent first calls cannot both call StartWebService on this shared
                    // instance.
                    lock (_webServiceInfoLock)
                    {
                        if (_webServiceInfo is null)
                        {
                            // The service passes its own contract type and itself to
                            // StartWebService; the returned info is kept and served to every later
                            // call.
                            _webServiceInfo = hs.StartWebService(tipContext, typeof(IDesktopConnectorService), this);
                        }
                        else
                        {
                            // Because the comparison is >=, a call arriving exactly at
                            // TokenValidUntil already counts as expired, and the time is local
                            // time from DateTime.Now. The replacement keeps the Endpoint and takes
                            // a fresh GUID string in D format: 32 hex digits in five
                            // hyphen-separated groups.
                            if (DateTime.Now >= _webServiceInfo.TokenValidUntil)
                                _webServiceInfo =
                                    new
                                        Core.Service.DesktopConnectorService.vtip.DataContracts.
                                        DesktopConnectorWebServiceInfo(
                                        Guid.NewGuid().ToString("D", CultureInfo.InvariantCulture),
                                        _webServiceInfo.Endpoint);
                        }

                        // The v7 contract is built inside the lock, so it reflects the info just
                        // checked or replaced, even if another call renews it right afterwards.
                        return new DataContracts.DesktopConnectorWebServiceInfo(_webServiceInfo);
                    }
                },
                "GetWebServiceInfo");
        }

        public string GetInventorProjectFileForFilesInThisFolder(DataContracts.ExecutionContext executionContext, DataContracts.ItemId itemId)
        {
            return APIWrapper(() =>
            {
                var tipContext = GetTipExecutionContext(executionContext);

                // itemId is converted, and the string from hs is returned unchanged, including
                // null.
                return hs.GetInventorProjectFileForFilesInThisFolder(tipContext, itemId.ToTip());
            },
              "GetInventorProjectFileForFilesInThisFolder");
        }

        public byte[] GetThumbnail(DataContracts.ExecutionContext executionContext, DataContracts.ItemId itemId, int size)
        {
            return APIWrapper(() =>
                {
                    var tipContext = GetTipExecutionContext(executionContext);
                    // The byte array from GetThumbnailBytes is returned unchanged, and size is
                    // forwarded without a range check.
                    return (this.hs as Core.Service.DesktopConnectorService.vtip.IDesktopConnectorService).GetThumbnailBytes(tipContext, itemId.ToTip(), size);
                },
                "GetThumbnail");
        }

        public IEnumerable<DataContracts.ItemLocalState> GetLocalState(DataContracts.ExecutionContext executionContext, IEnumerable<DataContracts.ItemId> itemIds)
        {
            return APIWrapper(() =>
                {
                    var tipContext = GetTipExecutionContext(executionContext);
                    var itemIdList = itemIds.Select(item => item.ToTip());

                    // There is no null coalescing here: the Select runs directly on
                    // hs.GetLocalState's result, and mapping into ItemLocalState waits until
                    // enumeration.
                    return hs.GetLocalState(tipContext, itemIdList).Select(state => new DataContracts.ItemLocalState(state));
                },
                "GetLocalState");
        }

        public string GetVersion()
        {
            // No execution context is involved; the version string comes straight from hs.
            return APIWrapper(() => hs.GetVersion(),
                "GetVersion");
        }

        public IEnumerable<DataContracts.ServerIdToItemResult> GetItemsByServerId(DataContracts.ExecutionContext executionContext, System.Guid driveId, IEnumerable<DataContracts.ServerId> ids)
        {
            return APIWrapper(() =>
                {
                    var tipContext = GetTipExecutionContext(executionContext);
                    // ids is converted to an array before the call, and the results are
                    // materialized with ToArray inside the wrapper.
                    var serverIdList = ids.Select(item => item.ToTip()).ToArray();

                    var t = hs.GetItemsByServerId(tipContext, driveId, serverIdList);
                    return t.Select(i => new DataContracts.ServerIdToItemResult(i)).ToArray();
                },
                "GetItemsByServerId");
        }

        public IEnumerable<DataContracts.ForgeIdToItemResult> GetItemsByForgeId(DataContracts.ExecutionContext executionContext, System.Guid driveId, IEnumerable<DataContracts.ForgeId> forgeIds)
        {
            return APIWrapper(() =>
                {
                    var tipContext = GetTipExecutionContext(executionContext);
                    // Same shape as GetItemsByServerId, with ForgeId values in place of ServerId
                    // values.
                    var forgeIdList = forgeIds.Select(item => item.ToTip()).ToArray();

                    var t = hs.GetItemsByForgeId(tipContext, driveId, forgeIdList);
                    return t.Select(i => new DataContracts.ForgeIdToItemResult(i)).ToArray();
                },
                "GetItemsByForgeId");
        }

        public IEnumerable<DataContracts.Command> GetDropCommands(DataContracts.ExecutionContext executionContext, DataContracts.ClipboardDataObject clipboardData, DataContracts.ItemId container)
        {
            return APIWrapper(() =>
                {
                    // Unlike most operations, the drop operations reject a null executionContext
                    // instead of letting GetTipExecutionContext fall back to IntPtr.Zero.
                    Check.IsNotNull(executionContext, "executionContext");
                    Check.IsNotNull(clipboardData, "clipboardData");
                    Check.IsNotNull(container, "container");

                    var t = hs.GetDropCommands(GetTipExecutionContext(executionContext), clipboardData.ToTip(), container.ToTip());
                    var l = t?.Select(c => new DataContracts.Command(c)).ToArray();
                    return l ?? Enumerable.Empty<DataContracts.Command>();
                },
                "GetDropCommands");
        }

        public IEnumerable<DataContracts.ReferencedItem> GetReferences(DataContracts.ExecutionContext executionContext, DataContracts.ItemId parentId)
        {
            return APIWrapper(() =>
                {
                    var tipContext = GetTipExecutionContext(executionContext);

                    // parentId goes through ToTip without a check, and the results are converted
                    // eagerly with ToArray.
                    return hs.GetReferences(tipContext, parentId.ToTip()).Select(i => new DataContracts.ReferencedItem(i)).ToArray();
                },
                "GetReferences");
        }

        public DataContracts.CommandResult ExecuteDropCommand(DataContracts.ExecutionContext executionContext, DataContracts.Command command, DataContracts.ClipboardDataObject clipboardData, DataContracts.ItemId container)
        {
            return APIWrapper(() =>
                {
                    Check.IsNotNull(executionContext, nameof(executionContext));
                    Check.IsNotNull(command, nameof(command));
                    Check.IsNotNull(clipboardData, nameof(clipboardData));
                    Check.IsNotNull(container, nameof(container));

                    // Cancellation yields an empty CommandResult through the handler below, while
                    // a null result from hs is returned as null.
                    var tipCommandResult = hs.ExecuteDropCommand(GetTipExecutionContext(executionContext), command.ToTip(), clipboardData.ToTip(), container.ToTip());
                    return tipCommandResult is null ? null : new DataContracts.CommandResult(tipCommandResult);
                },
                null,
                CancellableExceptionHandler(new DataContracts.CommandResult()),
                nameof(IDesktopConnectorService.ExecuteDropCommand));
        }

        public DataContracts.CommandResult ExecuteDropCommandWithMoveEffect(DataContracts.ExecutionContext executionContext, DataContracts.Command command, DataContracts.ClipboardDataObject clipboardData, DataContracts.ItemId container, bool moveFiles)
        {
            return APIWrapper(() =>
                {
                    Check.IsNotNull(executionContext, nameof(executionContext));
                    Check.IsNotNull(command, nameof(command));
                    Check.IsNotNull(clipboardData, nameof(clipboardData));
                    Check.IsNotNull(container, nameof(container));

                    // Same flow as ExecuteDropCommand, with moveFiles passed through untouched.
                    var tipCommandResult = hs.ExecuteDropCommandWithMoveEffect(GetTipExecutionContext(executionContext), command.ToTip(), clipboardData.ToTip(), container.ToTip(), moveFiles);
                    return tipCommandResult is null ? null : new DataContracts.CommandResult(tipCommandResult);
                },
                null,
                CancellableExceptionHandler(new DataContracts.CommandResult()),
                nameof(IDesktopConnectorService.ExecuteDropCommandWithMoveEffect));
        }

        public DataContracts.ProjectsResponse GetProjects(DataContracts.ExecutionContext executionContext, Guid? driveId = null)
        {
            return APIWrapper(() =>
                {
                    var tipContext = GetTipExecutionContext(executionContext);
                    // driveId defaults to null when omitted and is forwarded to hs as it is.
                    return new DataContracts.ProjectsResponse(hs.GetProjects(tipContext, driveId));
                },
                "GetProjects");
        }

        public DataContracts.DesktopConnectorInfo GetDesktopConnectorInfo()
        {
            // No context and no validation: the info from hs is wrapped straight into the v7
            // contract.
            return APIWrapper(() => new DataContracts.DesktopConnectorInfo(hs.GetDesktopConnectorInfo()),
                "GetDesktopConnectorInfo");
        }

        public DataContracts.ModifySubscriptionsResult ModifySubscriptions(DataContracts.ExecutionContext executionContext, IEnumerable<string> projectIdsToSubscribe, IEnumerable<string> subscriptionUniqueIdsToUnsubscribe)
        {
            return APIWrapper(() =>
                {
                    var tipContext = GetTipExecutionContext(executionContext);

                    // Both id lists go to hs unchecked and unconverted; only the result is
                    // wrapped.
                    return new DataContracts.ModifySubscriptionsResult(
                        hs.ModifySubscriptions(tipContext, projectIdsToSubscribe, subscriptionUniqueIdsToUnsubscribe));
                },
                "ModifySubscriptions");
        }

        public IEnumerable<DataContracts.Subscription> GetSubscriptions(DataContracts.ExecutionContext executionContext)
        {
            return APIWrapper(() =>
                {
                    var tipContext = GetTipExecutionContext(executionContext);

                    // The result is materialized with ToArray before leaving the wrapper.
                    return hs.GetSubscriptions(tipContext).Select(s => new DataContracts.Subscription(s)).ToArray();
                },
                "GetSubscriptions");
        }

        private static T APIWrapper<T>(Func<T> action, [CallerMemberName] string callerMemberName = "")
        {
            // Every call in this class passes the operation name explicitly, and this form uses
            // both standard handlers, which post the error and throw a fault.
            return APIWrapper(action,
                StandardProviderExceptionHandler<T>,
                StandardExceptionHandler<T>,
                callerMemberName);
        }

        private static T APIWrapper<T>(Func<T> action, Func<ProviderException, string, T> providerExceptionHandler, Func<Exception, string, T> generalExceptionHandler, [CallerMemberName] string callerMemberName = "")
        {
            // Null handlers fall back to the standard ones; this is how operations pass null for
            // the provider handler while supplying a cancellable general handler.
            if (providerExceptionHandler is null)
                providerExceptionHandler = StandardProviderExceptionHandler<T>;

            if (generalExceptionHandler is null)
                generalExceptionHandler = StandardExceptionHandler<T>;

            // The typed FaultException clauses come before the ProviderException and
            // ExpectedHttpException clauses, and the broad Exception clause comes last, so each
            // kind of failure reaches its own mapping.
            try
            {
                return action();
            }
            catch (FaultException<Melvitia.Server.Core.Service.MelvitiaFault> ex)
            {
                // Faults from hs carry core data contracts and are rebuilt as v7 MelvitiaFault so
                // the client sees this version's contract. In a web context that is an HTTP 500
                // WebFaultException; otherwise it is a FaultException that keeps the original
                // Reason.
                if (IsWebContext())
                {
                    throw new WebFaultException<DataContracts.MelvitiaFault>(new DataContracts.MelvitiaFault(ex.Detail),
                                                                          HttpStatusCode.InternalServerError);
                }

                throw new FaultException<DataContracts.MelvitiaFault>(new DataContracts.MelvitiaFault(ex.Detail), ex.Reason);
            }
            catch (FaultException<Melvitia.Server.Core.Service.ProviderFault> ex)
            {
                // Besides the detail, the rebuilt ProviderFault also carries HelpLink from the
                // original fault.
                if (IsWebContext())
                {
                    throw new WebFaultException<DataContracts.ProviderFault>(
                        new DataContracts.ProviderFault(ex.Detail, ex.HelpLink), HttpStatusCode.InternalServerError);
                }

                throw new FaultException<DataContracts.ProviderFault>(
                    new DataContracts.ProviderFault(ex.Detail, ex.HelpLink), ex.Reason);
            }
            catch (Melvitia.Server.Core.Exceptions.ProviderException ex)
            {
                // In a web context the ProviderException itself becomes the fault detail, with
                // status 500 and no error post; otherwise the provider handler decides, and the
                // standard one posts and throws a ProviderFault.
                if (IsWebContext())
                {
                    throw new WebFaultException<Melvitia.Server.Core.Exceptions.ProviderException>(ex,
                                                                                                HttpStatusCode.InternalServerError);
                }

                return providerExceptionHandler(ex, callerMemberName);
            }
            catch (Melvitia.Common.Utilities.Exceptions.ExpectedHttpException expectedHttpException)
            {
                // InternalErrorCode becomes Details, while ErrorCode and ErrorSource fill the
                // expected fields; no branch for this exception posts an error.
                var melvitiaFault = new DataContracts.MelvitiaFault
                    {
                        Details = expectedHttpException.InternalErrorCode,
                        ExpectedErrorCode = expectedHttpException.ErrorCode,
                        ExpectedErrorSource = expectedHttpException.ErrorSource
                    };

                if (IsWebContext())
                {
                    // Only an ErrorCode of "404", compared ignoring case, gives NotFound; for
                    // example "500" or a null code yields InternalServerError.
                    var code = expectedHttpException.ErrorCode != null && expectedHttpException.ErrorCode.Equals("404", StringComparison.OrdinalIgnoreCase) ? HttpStatusCode.NotFound : HttpStatusCode.InternalServerError;
                    throw new WebFaultException<DataContracts.MelvitiaFault>(melvitiaFault, code);
                }

                // Outside a web context the fault is thrown without an explicit reason.
                throw new FaultException<DataContracts.MelvitiaFault>(melvitiaFault);
            }
            catch (Exception ex)
            {
                // Everything else goes to the general handler, which either throws a fault or, in
                // the cancellable variant, returns the preset result.
                return generalExceptionHandler(ex, callerMemberName);
            }
        }

        // The following functions are used when the return type is void,
        // because then you can't call the APIWrapper which has a template return type,
        // which is inferred to be void.
        private void APIWrapper(Action action, [CallerMemberName] string callerMemberName = "")
        {
            // Unlike the generic overload, this one has no IsWebContext branch and no
            // ExpectedHttpException clause, so such an exception falls to the last catch and
            // becomes a MelvitiaFault whose Details is its ToString text.
            try
            {
                action();
            }
            catch (FaultException<Melvitia.Server.Core.Service.MelvitiaFault> ex)
            {
                throw new FaultException<DataContracts.MelvitiaFault>(new DataContracts.MelvitiaFault(ex.Detail), ex.Reason);
            }
            catch (FaultException<Melvitia.Server.Core.Service.ProviderFault> ex)
            {
                throw new FaultException<DataContracts.ProviderFault>(
                    new DataContracts.ProviderFault(ex.Detail, ex.HelpLink), ex.Reason);
            }
            catch (Melvitia.Server.Core.Exceptions.ProviderException ex)
            {
                // HandleProviderExceptions returns the fault rather than throwing it, which is why
                // the throw appears here.
                throw HandleProviderExceptions(ex, callerMemberName);
            }
            catch (Exception ex)
            {
                // ProcessException is an instance method, so this overload is an instance method
                // too; it may show a tray balloon before posting.
                ProcessException(ex, callerMemberName);
                throw new FaultException<DataContracts.MelvitiaFault>(MelvitiaFaultFromException(ex));
            }
        }

        private static T StandardProviderExceptionHandler<T>(Melvitia.Server.Core.Exceptions.ProviderException ex, string scope)
        {
            // Declared to return T only to fit Func<ProviderException, string, T>; it always
            // throws.
            throw HandleProviderExceptions(ex, scope);
        }

        private static T StandardExceptionHandler<T>(Exception ex, string scope)
        {
            // The error is posted before the throw, so every fault from this handler has already
            // been reported through MessageProcessor.
            PostError(ex, scope);
            throw new FaultException<DataContracts.MelvitiaFault>(MelvitiaFaultFromException(ex));
        }

        private static void PostError(Exception ex, string scope)
        {
            // Passes null for the first two arguments and labels the post with ExceptionPrefix
            // plus the operation name.
            MessageProcessor.PostError(null, null, ex, ExceptionPrefix + scope);
        }

        private static T CancellableExceptionHandler<T>(Exception ex, string scope, T cancellationResult)
        {
            // A cancellation ends with cancellationResult and no error post; any other exception
            // is posted and rethrown as a MelvitiaFault.
            if (IsOperationCanceledException(ex))
            {
                return cancellationResult;
            }
            else
            {
                PostError(ex, scope);
                throw new FaultException<DataContracts.MelvitiaFault>(MelvitiaFaultFromException(ex));
            }
        }
        private static Func<Exception, string, T> CancellableExceptionHandler<T>(T cancellationResult)
        {
            // The closure captures cancellationResult, which the caller creates as an argument
            // before APIWrapper runs, so one instance is returned for any cancellation of that
            // call.
            return (e, s) => CancellableExceptionHandler(e, s, cancellationResult);
        }

        private void ProcessException(Exception ex, string scope)
        {
            bool doErrorDisplay = true;

            // The "DisplayError" key is searched in the exception's Data and, when absent, in its
            // inner exceptions. If a non-null value is found, its text is shown as an error
            // balloon with int.MaxValue as the last argument and doErrorDisplay becomes false; the
            // error is posted either way.
            var displayError = GetExceptionDataValueAsString(ex, "DisplayError", true);
            if (displayError != null)
            {
                TrayNotifier.ShowBalloon(displayError,
                    TrayNotifier.PostType.Error,
                    int.MaxValue);
                doErrorDisplay = false;
            }

            MessageProcessor.PostError(doErrorDisplay, null, null, ex, ExceptionPrefix + scope);
        }

        private static bool IsOperationCanceledException(Exception ex)
        {
            if (ex is OperationCanceledException)
                return true;
            // Only InnerException is followed, which for an AggregateException is its first inner
            // exception. For example, an AggregateException wrapping another AggregateException
            // wrapping TaskCanceledException returns true, because TaskCanceledException derives
            // from OperationCanceledException. An AggregateException whose first inner exception
            // is an IOException returns false, even if a later inner exception is a cancellation.
            if (ex is AggregateException aggregateException &&
                aggregateException.InnerException != null)
                return IsOperationCanceledException(aggregateException.InnerException);
            return false;
        }

        private string GetExceptionDataValueAsString(Exception ex, string dataKey, bool checkDeep)
        {
            string result = null;

            if (ex is null)
                return result;

            if (ex.Data.Contains(dataKey))
            {
                var tResult = ex.Data[dataKey];
                // A key present with a null value counts as missing, so the search continues
                // inward: with outer Data["DisplayError"] null and inner Data["DisplayError"]
                // "Disk full", the result is "Disk full". The recursion stops once ex is null.
                if (tResult != null)
                    result = tResult.ToString();
            }

            if (result is null && checkDeep)
                result = GetExceptionDataValueAsString(ex.InnerException, dataKey, checkDeep);

            return result;
        }
        /// <summary>
        /// For use in Service calls (calls involving calling operations)
        /// </summary>
        /// <param name="ex">exception</param>
        /// <param name="scope">name of the corresponding operation</param>
        /// <returns>a fault</returns>
        private static FaultException<DataContracts.ProviderFault> HandleProviderExceptions(Melvitia.Server.Core.Exceptions.ProviderException ex, string scope)
        {
            return HandleProviderExceptions(ex, null, scope);
        }

        private static FaultException<DataContracts.ProviderFault> HandleProviderExceptions(Melvitia.Server.Core.Exceptions.ProviderException ex, string errorFormatString, string scope)
        {
            // Posting is skipped only when both flags are true, that is, an authentication error
            // the user cancelled; an authentication error without cancellation, or any other
            // provider error, is posted. The fault is returned in every case.
            if (!ex.IsAuthenticationError || !ex.UserCancelledAuthentication)
            {
                PostError(ex, scope);
            }

            return FaultFromProviderException(ex, errorFormatString);
        }

        /// <summary>
        /// A fault wrapper around a provider exception
        /// </summary>
        /// <param name="ex">exception</param>
        /// <returns>a fault</returns>
        private static FaultException<DataContracts.ProviderFault> FaultFromProviderException(Melvitia.Server.Core.Exceptions.ProviderException ex, string errorFormatString)
        {
            var fault = ProviderFaultFromException(ex);
            string reason = fault.Reason;
            // {0} in errorFormatString receives the fault's reason. With the two-argument overload
            // it is null, so the reason stays fault.Reason, e.g. "Open failed: {0}" with reason
            // "Timeout" gives "Open failed: Timeout".
            if (!string.IsNullOrEmpty(errorFormatString))
                reason = string.Format(CultureInfo.CurrentCulture, errorFormatString, fault.Reason);
            return new FaultException<DataContracts.ProviderFault>(fault, reason);
        }

        private static DataContracts.ProviderFault ProviderFaultFromException(Melvitia.Server.Core.Exceptions.ProviderException ex)
        {
            // Details holds ex.ToString(), which includes the exception type, message and stack
            // trace, and Reason holds just the message.
            DataContracts.ProviderFault fault = new DataContracts.ProviderFault
                    {
                        Details  = ex.ToString(),
                        Provider = ex.ProviderName,
                        Reason  = ex.Message
                    };

            // Authentication failures replace the provider message and the full exception text
            // with a fixed message string.
            if( ex.IsAuthenticationError )
            {
                fault.Reason = MessageStrings.AuthenticationFailedErrorMessage;
                fault.Details = fault.Reason;
            }
            return fault;
        }

        private static DataContracts.MelvitiaFault MelvitiaFaultFromException(Exception ex)
        {
            return MelvitiaFaultFromException(ex, null);
        }
        private static DataContracts.MelvitiaFault MelvitiaFaultFromException(Exception ex, string errorFormatString)
        {
            var melvitiaFault = new DataContracts.MelvitiaFault();

            // Only Details is set; with the one-argument overload errorFormatString is null, so
            // Details is the plain ex.ToString() text.
            if (string.IsNullOrEmpty(errorFormatString))
                melvitiaFault.Details = ex.ToString();
            else
                melvitiaFault.Details = string.Format(CultureInfo.CurrentCulture, errorFormatString, ex.ToString());

            return melvitiaFault;
        }

        public override IRequestValidator GetValidator()
        {
            // Returns null until GetWebServiceInfo has stored info. After that a new
            // CustomTokenRequestValidator is built from the current _webServiceInfo on each call,
            // so renewed info reaches later calls.
            if (_webServiceInfo is null)
                return null;

            return new CustomTokenRequestValidator(_webServiceInfo);
        }

        /// <summary>
        /// Service-level hook that only attaches VersionHandlingBehavior; its other two methods do
        /// nothing.
        /// </summary>
        private class VersionHandlingServiceBehavior : IServiceBehavior
        {
            public void AddBindingParameters(ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
            { }

            public void ApplyDispatchBehavior(ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase)
            {
                // Adds a VersionHandlingBehavior to each endpoint in the description, so the
                // Minor-Version check covers every endpoint the host exposes.
                foreach (System.ServiceModel.Description.ServiceEndpoint sep in serviceDescription.Endpoints)
                {
                    sep.EndpointBehaviors.Add(new VersionHandlingBehavior());
                }
            }

            public void Validate(ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase)
            { }
        }

        /// <summary>
        /// Endpoint behavior that only adds VersioningMessageInspector on the dispatch side; its
        /// client-side and binding hooks are empty.
        /// </summary>
        private class VersionHandlingBehavior : IEndpointBehavior
        {
            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
            { }

            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
            { }

            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
            {
                // One inspector per endpoint dispatcher; it holds no state, so concurrent requests
                // can share it without locking.
                var mi = new VersioningMessageInspector();
                endpointDispatcher.DispatchRuntime.MessageInspectors.Add(mi);
            }

            public void Validate(ServiceEndpoint endpoint)
            { }
        }


        /// <summary>
        /// Checks each incoming request before its operation runs; replies pass through untouched.
        /// </summary>
        private class VersioningMessageInspector : IDispatchMessageInspector
        {
            public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
            {
                // The header is looked up by name with an empty namespace; a missing header gives
                // a negative index, and the request then passes without a version check.
                int idx = request.Headers.FindHeader("Minor-Version", string.Empty);
                if (idx >= 0)
                {
                    int minorVersion = request.Headers.GetHeader<int>(idx);
                    // Only a newer client is rejected: 10 against MinorVersion 9 throws the
                    // UnsupportedMinorVersion fault before the operation runs, while 9 or 3 pass.
                    if (minorVersion > MinorVersion)
                    {
                        throw new FaultException<DataContracts.MelvitiaFault>(
                            new DataContracts.MelvitiaFault
                            {
                                Details = "Client minor version exceeds what is currently available from this service",
                                ExpectedErrorCode = "UnsupportedMinorVersion",
                                ExpectedErrorSource = "DesktopConnectorService"
                            });
                    }
                }
                // No correlation state is needed, since BeforeSendReply does nothing.
                return null;
            }

            public void BeforeSendReply(ref Message reply, object correlationState)
            { }
        }
    }
}
