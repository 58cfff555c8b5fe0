/*
 * Exposes a v4 WCF desktop-connector endpoint that forwards each operation to one inner vtip
 * service. Arguments are converted down with ToTip or ToEnum, and the vtip results are wrapped in
 * v4 data contracts. Property definitions, definition ids and property values also pass through
 * the pre-V7 backward-compatibility component in both directions. Each operation runs inside an
 * APIWrapper overload, which rethrows inner MelvitiaFault and ProviderFault faults as their v4
 * counterparts and reports other exceptions through MessageProcessor as v4 faults. A few
 * operations return an empty result instead of a fault when the work was cancelled, and most pass
 * a null inner result back as null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using Autodesk.Extensions;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.Service;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.Services.DesktopConnectorService.BackwardCompatibility;
using Melvitia.Server.Services.DesktopConnectorService.v4.DataContracts;

namespace Melvitia.Server.Services.DesktopConnectorService.v4
{
    /// <summary>
    /// One instance serves every call (InstanceContextMode.Single), and calls may run at the same
    /// time (ConcurrencyMode.Multiple), so any state kept on this class is shared across threads;
    /// the two dependency fields are assigned only in the constructor.
    /// IncludeExceptionDetailInFaults lets fault detail reach clients, and MaxItemsInObjectGraph is
    /// int.MaxValue, so large item lists do not hit the serializer's object-graph limit.
    /// </summary>
    [ServiceBehavior(
        AddressFilterMode        = AddressFilterMode.Exact,
        AutomaticSessionShutdown = true,
        ConcurrencyMode          = ConcurrencyMode.Multiple,
        ConfigurationName        = "DesktopConnectorService",
        MaxItemsInObjectGraph    = 0x7fffffff,
        Name                     = "DesktopConnectorService",
        Namespace                = "http://schemas.vendor.example/ws/DesktopConnectorService/v4",
        ValidateMustUnderstand   = true,
        EnsureOrderedDispatch    = false,
        IncludeExceptionDetailInFaults = true,
        IgnoreExtensionDataObject      = false,
        UseSynchronizationContext      = false,
        InstanceContextMode            = InstanceContextMode.Single
    )]
    internal sealed class DesktopConnectorService : WcfServiceBase, IDesktopConnectorService
    {
        /// <summary>
        /// Name and namespace returned by GetServiceInformation repeat the literals written in the
        /// ServiceBehavior attribute, so a change must be made in both places.
        /// </summary>
        internal const string Name = "DesktopConnectorService";
        internal const string Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v4";
        internal const string Endpoint = "://localhost/Vendor/DesktopConnectorService/v4";

        /// <summary>
        /// Inner service that does the real work; each operation here forwards to it after
        /// converting its arguments.
        /// </summary>
        private readonly Core.Service.DesktopConnectorService.vtip.IDesktopConnectorService _tipService;

        internal const string Abbreviation = "DS";
        internal const string VersionAbbreviation = "v4";

        /// <summary>
        /// Prefixed to the calling member name to build the scope text that PostError and
        /// ProcessException post with each error.
        /// </summary>
        private const string ExceptionPrefix = "v3.DesktopConnectoerService error: ";

        /// <summary>
        /// Converts property definitions, definition ids and property values between the current
        /// form used by the inner service and the pre-V7 form this v4 contract exposes.
        /// </summary>
        private readonly IPropertiesBackwardCompatibilityPreV7 _propertiesBackwardCompatibilityPreV7;


        public DesktopConnectorService(
            Core.Service.DesktopConnectorService.vtip.IDesktopConnectorService tipService,
            IPropertiesBackwardCompatibilityPreV7 propertiesBackwardCompatibilityPreV7
        )
        {
            // Both dependencies are checked before they are stored, so the operations use the
            // fields without further null checks.
            Check.IsNotNull(tipService, nameof(tipService));
            Check.IsNotNull(propertiesBackwardCompatibilityPreV7, nameof(propertiesBackwardCompatibilityPreV7));

            _tipService = tipService;

            _propertiesBackwardCompatibilityPreV7 = propertiesBackwardCompatibilityPreV7;
        }

        public override ServiceInformation GetServiceInformation()
        {
            // Names ProcId as the header that carries the calling process id and marks that header
            // as required for calls to this service.
            return new ServiceInformation(Name, Abbreviation, VersionAbbreviation, Namespace, headerNameForCallingProcessId: "ProcId", headerNameForCallingProcessIdRequired: true);
        }

        #region Utilities

        /// <summary>
        /// Keeps only the parent window handle from the v4 context; a null context gives
        /// IntPtr.Zero, which goes to the base class's GetExecutionContext. Each operation that
        /// takes a context calls this inside its wrapped lambda, so a failure here becomes a fault
        /// like any other.
        /// </summary>
        private Core.Service.DesktopConnectorService.vtip.ExecutionContext GetTipExecutionContext(v4.DataContracts.ExecutionContext executionContext)
        {
            var win = IntPtr.Zero;
            if (executionContext != null)
            {
                win = executionContext.ParentWindowHandle;
            }

            return GetExecutionContext(win);
        }

        #endregion

        #region Service methods

        public v4.DataContracts.DropEffect CanDropFilesOnContainer(
            v4.DataContracts.ExecutionContext executionContext,
            v4.DataContracts.DropEffect allowedDropEffect,
            v4.DataContracts.ClipboardDataObject clipboardData,
            v4.DataContracts.ItemId itemId
        )
        {
            // The drop effect is converted with ToEnum in both directions, and a missing clipboard
            // object or item id is passed on as null. The standard handlers apply, so a
            // cancellation here becomes a fault rather than a default value.
            return APIWrapper(() =>
                _tipService.CanDropFilesOnContainer(GetTipExecutionContext(executionContext),
                                                    allowedDropEffect.ToEnum<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DropEffect>(),
                                                    clipboardData?.ToTip(),
                                                    itemId?.ToTip()).ToEnum<v4.DataContracts.DropEffect>());
        }

        public void Discover()
        {
            // Uses the void APIWrapper, which can show a tray balloon when the exception carries
            // display text (see ProcessException).
            APIWrapper(() => _tipService.Discover());
        }

        public v4.DataContracts.CommandResult DropFilesOnContainer(
            v4.DataContracts.ExecutionContext executionContext,
            v4.DataContracts.DropEffect allowedDropEffect,
            v4.DataContracts.ClipboardDataObject clipboardData,
            v4.DataContracts.ItemId container
        )
        {
            // Uses the three-handler overload: null for the provider handler selects the standard
            // one, and the general handler is cancellation-aware. For example, an
            // OperationCanceledException from the inner drop returns an empty CommandResult, while
            // any other exception is posted and thrown as a MelvitiaFault.
            return APIWrapper(() =>
                {
                    var commandResult = _tipService.DropFilesOnContainer(GetTipExecutionContext(executionContext),
                                                                         allowedDropEffect.ToEnum<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DropEffect>(),
                                                                         clipboardData?.ToTip(),
                                                                         container?.ToTip());

                    // A null inner result stays null for the client; only the cancellation path
                    // produces the empty CommandResult.
                    if (commandResult is null)
                        return null;

                    return new v4.DataContracts.CommandResult(commandResult);
                },
                null,
                (ex, mn) => CancellableExceptionHandler(ex, mn, new v4.DataContracts.CommandResult()));
        }

        public v4.DataContracts.CommandResult ExecuteCommand(
            v4.DataContracts.ExecutionContext executionContext,
            v4.DataContracts.Command command,
            v4.DataContracts.CommandContext commandContext
        )
        {
            // Same handler arrangement as DropFilesOnContainer: a cancellation yields an empty
            // CommandResult, and provider errors go to the standard provider handler.
            return APIWrapper(() =>
                {
                    Core.Service.DesktopConnectorService.vtip.CommandResult commandResult = _tipService.ExecuteCommand(GetTipExecutionContext(executionContext), command?.ToTip(), commandContext?.ToTip());

                    if (commandResult is null)
                        return null;

                    return new v4.DataContracts.CommandResult(commandResult);
                },
                null,
                (ex, mn) => CancellableExceptionHandler(ex, mn, new v4.DataContracts.CommandResult()));
        }

        public void Exit()
        {
            APIWrapper(() => _tipService.Exit());
        }

        public void FileClosedWithinRunningProcess(v4.DataContracts.ExecutionContext executionContext, int processId, string closedFilePath)
        {
            // processId and closedFilePath are forwarded unchanged; only the context is converted.
            APIWrapper(() => _tipService.FileClosedWithinRunningProcess(GetTipExecutionContext(executionContext), processId, closedFilePath));
        }

        public IEnumerable<v4.DataContracts.PropertyDefinition> GetAvailablePropertyDefinitions(v4.DataContracts.ExecutionContext executionContext, Guid dataSourceInstanceId)
        {
            return APIWrapper(() =>
            {
                IEnumerable<Core.Service.DesktopConnectorService.vtip.PropertyDefinition> propertyDefinitions =
                    _tipService.GetAvailablePropertyDefinitions(GetTipExecutionContext(executionContext), dataSourceInstanceId);

                if (propertyDefinitions is null)
                    return null;
                // Definitions are converted to their pre-V7 shape before each one is wrapped, and
                // ToArray forces the whole conversion inside the wrapper, so errors from it still
                // become faults.
                return _propertiesBackwardCompatibilityPreV7.ConvertPropertyDefinitionsToPreV7(propertyDefinitions).
                    Select(p => new v4.DataContracts.PropertyDefinition(p)).ToArray();
            });
        }

        public IEnumerable<v4.DataContracts.Item> GetChildren(v4.DataContracts.ExecutionContext executionContext, v4.DataContracts.ItemId parentContainerId, v4.DataContracts.ChildOptions childOptions)
        {
            return APIWrapper(() =>
                {
                    // childOptions is a value type, so it is converted with ToEnum directly, while
                    // the parent id may be null and is then passed as null.
                    IEnumerable<Core.Service.DesktopConnectorService.vtip.Item> items = _tipService.GetChildren(GetTipExecutionContext(executionContext), parentContainerId?.ToTip(), childOptions.ToEnum<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ChildOptions>());

                    if (items is null)
                        return null;

                    // Returned as a lazy projection without ToArray, so the Item constructors run
                    // when the caller enumerates the result, which is after APIWrapper has
                    // returned.
                    return items.Select(i => new v4.DataContracts.Item(i));
                },
                null,
                (ex, mn) => CancellableExceptionHandler(ex, mn, Enumerable.Empty<v4.DataContracts.Item>())
            );
        }

        public IEnumerable<v4.DataContracts.Command> GetCommands(v4.DataContracts.ExecutionContext executionContext, v4.DataContracts.CommandContext commandContext)
        {
            return APIWrapper(() =>
            {
                IEnumerable<Core.Service.DesktopConnectorService.vtip.Command> commands = _tipService.GetCommands(GetTipExecutionContext(executionContext), commandContext?.ToTip());
                if (commands is null)
                    return null;

                // Materialized with ToArray inside the wrapper, so errors from building the
                // Command objects are still converted into faults.
                return commands.Select(c => new v4.DataContracts.Command(c)).ToArray();
            });
        }

        public IEnumerable<v4.DataContracts.DataSourceInstance> GetDataSources(v4.DataContracts.ExecutionContext executionContext)
        {
            return APIWrapper(() =>
            {
                IEnumerable<Core.Service.DesktopConnectorService.vtip.DataSourceInstance> dataSourceInstances =
                    _tipService.GetDataSources(GetTipExecutionContext(executionContext));

                if (dataSourceInstances is null)
                    return null;

                // Lazy projection as in GetChildren: each DataSourceInstance is built only when
                // the result is enumerated.
                return dataSourceInstances.Select(d => new v4.DataContracts.DataSourceInstance(d));
            });
        }

        public IEnumerable<v4.DataContracts.PropertyDefinition> GetDefaultActivePropertyDefinitions(v4.DataContracts.ExecutionContext executionContext, Guid dataSourceInstanceId)
        {
            return APIWrapper(() =>
            {
                IEnumerable<Core.Service.DesktopConnectorService.vtip.PropertyDefinition> propertyDefinitions =
                    _tipService.GetDefaultActivePropertyDefinitions(GetTipExecutionContext(executionContext), dataSourceInstanceId);

                if (propertyDefinitions is null)
                    return null;

                // Same conversion as GetAvailablePropertyDefinitions; both must keep producing the
                // pre-V7 form that the v4 contract exposes.
                return 
                    _propertiesBackwardCompatibilityPreV7.ConvertPropertyDefinitionsToPreV7(propertyDefinitions).
                        Select(p => new v4.DataContracts.PropertyDefinition(p)).ToArray();
            });
        }

        public v4.DataContracts.Item[] GetItemsByPaths(
            v4.DataContracts.ExecutionContext executionContext,
            Guid dataSourceInstanceId,
            IEnumerable<string> paths
        )
        {
            return APIWrapper(() =>
            {
                // Paths are forwarded as given; the inner array is wrapped item by item into a new
                // array.
                Core.Service.DesktopConnectorService.vtip.Item[] items = _tipService.GetItemsByPaths(GetTipExecutionContext(executionContext), dataSourceInstanceId, paths);
                if (items is null)
                    return null;

                return items.Select(i => new v4.DataContracts.Item(i)).ToArray();
            });
        }

        public IEnumerable<v4.DataContracts.ItemWithPermanentId> GetItemsByPermanentIds(v4.DataContracts.ExecutionContext executionContext, IEnumerable<string> permanentIds)
        {
            return APIWrapper(() =>
            {
                IEnumerable<Core.Service.DesktopConnectorService.vtip.ItemWithPermanentId> items = _tipService.GetItemsByPermanentIds(GetTipExecutionContext(executionContext), permanentIds);
                
                if (items is null)
                    return null;

                // Lazy projection; the wrappers are built when the caller enumerates the result.
                return items.Select(i => new v4.DataContracts.ItemWithPermanentId(i));
            });
        }

        public IEnumerable<v4.DataContracts.ItemWithWorkspace> GetItemsByWorkspacePaths(v4.DataContracts.ExecutionContext executionContext, string[] fullPathToWorkspaceItem)
        {
            return APIWrapper(() =>
            {
                IEnumerable<Core.Service.DesktopConnectorService.vtip.ItemWithWorkspace> items = _tipService.GetItemsByWorkspacePaths(GetTipExecutionContext(executionContext), fullPathToWorkspaceItem);
                if (items is null)
                    return null;

                return items.Select(i => new v4.DataContracts.ItemWithWorkspace(i));
            });
        }

        public IEnumerable<v4.DataContracts.ItemIdWithPermanentId> GetPermanentIds(v4.DataContracts.ExecutionContext executionContext, IEnumerable<v4.DataContracts.ItemId> itemIds)
        {
            return APIWrapper(() =>
            {
                // Each v4 id is converted on its own, so null elements stay null in the array, and
                // a null list is passed as null.
                IEnumerable<Core.Service.DesktopConnectorService.vtip.ItemIdWithPermanentId> ids =
                    _tipService.GetPermanentIds(GetTipExecutionContext(executionContext), itemIds?.Select(i => i?.ToTip()).ToArray());

                if (ids is null)
                    return null;

                return ids.Select(i => new v4.DataContracts.ItemIdWithPermanentId(i));
            });
        }

        public v4.DataContracts.PropertyValues GetProperties(
            v4.DataContracts.ExecutionContext executionContext,
            v4.DataContracts.ItemId[] itemIds,
            string[] propertyDefinitionIds,
            v4.DataContracts.PropertySettings settings
        )
        {
            // The id check and the pre-V7-to-current id conversion run before APIWrapper, so an
            // exception from either reaches WCF without the fault conversion below. ToArray runs
            // the conversion once, before the lambda captures its result.
            Check.IsNotNull(propertyDefinitionIds, nameof(propertyDefinitionIds));
            var currentPropertyDefinitionIds = _propertiesBackwardCompatibilityPreV7.ConvertPreV7PropertyDefinitionIdsToCurrentIds(propertyDefinitionIds).ToArray();
            return APIWrapper(() =>
                {
                    var propertyValues = _tipService.GetProperties(GetTipExecutionContext(executionContext),
                                                                   itemIds?.Select(i => i?.ToTip()).ToArray(),
                                                                   currentPropertyDefinitionIds,
                                                                   settings?.ToTip());

                    if (propertyValues is null)
                        return null;

                    // The returned values are converted back to pre-V7 form, mirroring the id
                    // conversion done before the call.
                    return new v4.DataContracts.PropertyValues(_propertiesBackwardCompatibilityPreV7.ConvertPropertyValuesToPreV7(propertyValues));
                },
                null,
                (ex, mn) => CancellableExceptionHandler(ex, mn, new v4.DataContracts.PropertyValues()));
        }

        public IEnumerable<v4.DataContracts.Command> GetRootNodeCommands(
            v4.DataContracts.ExecutionContext executionContext,
            v4.DataContracts.CommandContext commandContext
        )
        {
            return APIWrapper(() =>
            {
                IEnumerable<Core.Service.DesktopConnectorService.vtip.Command> commands = _tipService.GetRootNodeCommands(GetTipExecutionContext(executionContext), commandContext?.ToTip());

                if (commands is null)
                    return null;

                // Same handling as GetCommands, applied to the root-node command query.
                return commands.Select(c => new v4.DataContracts.Command(c)).ToArray();
            });
        }

        public void OpenItemFromData(
            v4.DataContracts.ExecutionContext executionContext,
            v4.DataContracts.ExternalDataObject dataObject
        )
        {
            // The external data object is converted if present; a null object is forwarded as
            // null.
            APIWrapper(() => _tipService.OpenItemFromData(GetTipExecutionContext(executionContext), dataObject?.ToTip()));
        }

        public v4.DataContracts.CommandResult SyncFiles(
            v4.DataContracts.ExecutionContext executionContext,
            IEnumerable<v4.DataContracts.ItemId> itemIds
        )
        {
            return APIWrapper(() =>
            {
                // Unlike the other operations that return a CommandResult, SyncFiles uses the
                // standard handlers, so a cancellation reaches the client as a fault.
                Core.Service.DesktopConnectorService.vtip.CommandResult commandResult = _tipService.SyncFiles(GetTipExecutionContext(executionContext), itemIds?.Select(i => i?.ToTip()).ToArray());

                if (commandResult is null)
                    return null;

                return new v4.DataContracts.CommandResult(commandResult);
            });
        }

        public void SyncOnNextOpen(v4.DataContracts.ExecutionContext executionContext, v4.DataContracts.ItemId[] itemsIdsToSync)
        {
            // Null elements in the id array stay null, and a null array is forwarded as null.
            APIWrapper(() =>
                _tipService.SyncOnNextOpen(GetTipExecutionContext(executionContext), itemsIdsToSync?.Select(i => i?.ToTip()).ToArray()));
        }

        public IEnumerable<v4.DataContracts.TranslationResult> TranslateItem(v4.DataContracts.ExecutionContext ctx, IEnumerable<v4.DataContracts.TranslationItem> items)
        {
            return APIWrapper(() =>
            {
                var executionContext = GetTipExecutionContext(ctx);
                // The Select is not materialized, so each toTip call runs only when the inner
                // service enumerates arg; a null items sequence is passed as null.
                IEnumerable<Core.Service.DesktopConnectorService.vtip.TranslationItem> arg = items?.Select(i => i.toTip());

                IEnumerable<Core.Service.DesktopConnectorService.vtip.TranslationResult> r = _tipService.TranslateItem(executionContext, arg);

                if (r is null)
                    return null;

                return r.Select(i => new v4.DataContracts.TranslationResult(i)).ToArray();
            });
        }


        public v4.DataContracts.LockResponse LockFile(v4.DataContracts.ExecutionContext executionContext, v4.DataContracts.ItemId itemId)
        {
            return APIWrapper(() =>
            {
                // itemId must not be null, because ToTip is called on it directly. A null id
                // throws here and is returned as a MelvitiaFault.
                var lockResponse = _tipService.LockFile(GetTipExecutionContext(executionContext), itemId.ToTip());

                // The inner response is wrapped without a null check, so the constructor gets
                // whatever LockFile returns.
                return new DataContracts.LockResponse(lockResponse);
            });
        }

        public v4.DataContracts.LockResponse UnlockFile(v4.DataContracts.ExecutionContext executionContext, v4.DataContracts.ItemId itemId)
        {
            return APIWrapper(() =>
            {
                // Mirrors LockFile: the item id is converted without the null-conditional operator
                // that most other operations use.
                var lockResponse = _tipService.UnlockFile(GetTipExecutionContext(executionContext), itemId.ToTip());

                return new DataContracts.LockResponse(lockResponse);
            });
        }

        /// <summary>
        /// Provides the lock status for files.
        /// </summary>
        public DataContracts.LockStatusResponse GetLockStatus(v4.DataContracts.ExecutionContext executionContext, IEnumerable<v4.DataContracts.ItemId> itemIds)
        {
            // Runs the whole lookup, including the reordering, inside the standard wrapper, so
            // errors from either step become faults.
            return APIWrapper(() => GetLockStatus_(executionContext, itemIds));
        }

        /// <summary>
        /// Gets the lock statuses after removing duplicate item arguments.
        /// <br/>
        /// - The result (response) is re-ordered to match the arguments' order.
        /// </summary>
        private DataContracts.LockStatusResponse GetLockStatus_(v4.DataContracts.ExecutionContext executionContext, IEnumerable<v4.DataContracts.ItemId> itemIds)
        {
            // itemIds must not be null and must not contain null elements. A null list or element
            // throws here. The throw happens inside APIWrapper, so the client gets a MelvitiaFault.
            var itemIdsTip = itemIds.Select(x => x.ToTip()).ToArray();

            // The inner call gets the ids exactly as passed, duplicates included; removing
            // duplicates only shapes the response.
            var ret = _tipService.GetLockStatus(GetTipExecutionContext(executionContext), itemIdsTip);

            // Sort the special snowflake
            {
                // Taken before ret.Status is overwritten, because the lookup below must search the
                // original statuses.
                var statuses = ret.Status;
                // This value comparer decides both which ids count as duplicates and which status
                // belongs to each id.
                var comparer = Core.Service.DesktopConnectorService.vtip.ItemId.Comparer.ValueComparer;

                // Builds one entry per distinct id, keeping the first occurrence of each in
                // argument order. Example: ids [A, B, A] with inner statuses [B:locked, A:free]
                // give [A:free, B:locked]. When no status matches an id, Array.Find supplies null
                // for that entry.
                ret.Status = itemIdsTip.Distinct(comparer).Select(i => Array.Find(statuses, s => comparer.Equals(i, s.ItemId))).ToArray();
            }

            return new DataContracts.LockStatusResponse(ret);
        }


        public v4.DataContracts.Item GetOrCreateFolder(v4.DataContracts.ExecutionContext executionContext, v4.DataContracts.ItemId parentFolder, string path)
        {
            return APIWrapper(() =>
            {
                var c = GetTipExecutionContext(executionContext);
                // The parent id is converted without the null-conditional operator; path is
                // forwarded unchanged.
                var p = parentFolder.ToTip();
                var i = _tipService.GetOrCreateFolder(c, p, path);

                if (i is null)
                    return null;

                return new DataContracts.Item(i);
            });
        }

        public v4.DataContracts.CommandResult DeleteItems(v4.DataContracts.ExecutionContext executionContext, IEnumerable<v4.DataContracts.ItemId> itemIds)
        {
            return APIWrapper(() =>
            {
                // A null list makes the LINQ Select throw inside the wrapper, so it reaches the
                // client as a MelvitiaFault; the resulting CommandResult is then wrapped without
                // the null check that ExecuteCommand makes.
                var itemIdsTip = itemIds.Select(x => x.ToTip()).ToArray();
                var commandResult = _tipService.DeleteItems(GetTipExecutionContext(executionContext), itemIdsTip);

                return new v4.DataContracts.CommandResult(commandResult);
            });
        }

        #endregion

        #region Exception handling and fault conversion

        /// <summary>
        /// This overload uses the standard handlers. Provider exceptions become ProviderFaults and
        /// other exceptions become MelvitiaFaults. Both are posted as errors.
        /// </summary>
        private static T APIWrapper<T>(Func<T> action, [CallerMemberName] string callerMemberName = "") =>
            APIWrapper(action, StandardProviderExceptionHandler<T>, StandardExceptionHandler<T>, callerMemberName);
        /// <summary>
        /// Core wrapper for operations that return a value. Null handlers fall back to the standard
        /// ones, which lets callers pass null to keep standard provider handling. Catch order
        /// matters: the two typed FaultException clauses must come before the general Exception
        /// clause, or inner faults would be posted and rewrapped as plain MelvitiaFaults, and
        /// ProviderException must likewise come before Exception. CallerMemberName fills the scope
        /// with the public operation's name, for example "GetChildren".
        /// </summary>
        private static T APIWrapper<T>(Func<T> action,
            Func<ProviderException, string, T> providerExceptionHandler,
            Func<Exception, string, T> generalExceptionHandler,
            [CallerMemberName] string callerMemberName = "")
        {
            if (providerExceptionHandler is null)
                providerExceptionHandler = StandardProviderExceptionHandler<T>;
            if (generalExceptionHandler is null)
                generalExceptionHandler = StandardExceptionHandler<T>;

            try
            {
                return action.Invoke();
            }
            catch (FaultException<Core.Service.MelvitiaFault> ex)
            {
                // The inner fault detail is copied into the v4 contract and the original reason
                // text is kept, so the client sees a fault type from its own namespace.
                throw new FaultException<v4.DataContracts.MelvitiaFault>(new v4.DataContracts.MelvitiaFault(ex.Detail), ex.Reason);
            }
            catch (FaultException<Core.Service.ProviderFault> ex)
            {
                // The inner fault exception's HelpLink goes into the v4 ProviderFault along with
                // the detail.
                throw new FaultException<v4.DataContracts.ProviderFault>(new v4.DataContracts.ProviderFault(ex.Detail, ex.HelpLink), ex.Reason);
            }
            catch (ProviderException ex)
            {
                // A handler may return a fallback value or throw; an exception thrown from a catch
                // block is not caught by the clauses after it.
                return providerExceptionHandler(ex, callerMemberName);
            }
            catch (Exception ex)
            {
                return generalExceptionHandler(ex, callerMemberName);
            }
        }

        /// <summary>
        /// Void counterpart used by the operations that return nothing. It takes no handler
        /// parameters and, unlike the generic standard handler, sends general exceptions through
        /// ProcessException, which can show a tray balloon; it is an instance method because
        /// ProcessException is one.
        /// </summary>
        private void APIWrapper(Action action, [CallerMemberName] string callerMemberName = "")
        {
            try
            {
                action.Invoke();
            }
            catch (FaultException<Core.Service.MelvitiaFault> ex)
            {
                throw new FaultException<v4.DataContracts.MelvitiaFault>(new v4.DataContracts.MelvitiaFault(ex.Detail), ex.Reason);
            }
            catch (FaultException<Core.Service.ProviderFault> ex)
            {
                throw new FaultException<v4.DataContracts.ProviderFault>(new v4.DataContracts.ProviderFault(ex.Detail, ex.HelpLink), ex.Reason);
            }
            catch (ProviderException ex)
            {
                // HandleProviderExceptions posts the error and builds the fault but does not throw
                // it, hence the throw here.
                throw HandleProviderExceptions(ex, callerMemberName);
            }
            catch (Exception ex)
            {
                // The error is posted before the fault is built, so it is recorded even though the
                // client sees only the fault.
                ProcessException(ex, callerMemberName);
                throw new FaultException<v4.DataContracts.MelvitiaFault>(MelvitiaFaultFromException(ex));
            }
        }

        // Exception handlers for T APIWrapper(Func, providerExceptionHandler, generalExceptionHandler, string)

        private static T StandardProviderExceptionHandler<T>(ProviderException ex, string scope)
        {
            // Never returns; the T return type exists only so the method matches the handler
            // delegate type.
            throw HandleProviderExceptions(ex, scope);
        }

        private static T StandardExceptionHandler<T>(Exception ex, string scope)
        {
            // Posts under the caller's scope and then always throws, so the value-returning
            // wrapper never hands back a default value for an unexpected exception.
            PostError(ex, scope);
            throw new FaultException<v4.DataContracts.MelvitiaFault>(MelvitiaFaultFromException(ex));
        }

        private static void PostError(Exception ex, string scope)
        {
            // The scope text is the prefix followed by the calling member name.
            MessageProcessor.PostError(null, null, ex, $"{ExceptionPrefix}{scope}");
        }

        /// <summary>
        /// Returns cancellationResult only for a cancellation, including one nested in
        /// AggregateExceptions; any other exception is posted and thrown as a MelvitiaFault, as in
        /// StandardExceptionHandler.
        /// </summary>
        private static T CancellableExceptionHandler<T>(Exception ex, string scope, T cancellationResult)
        {
            if (IsOperationCanceledException(ex))
            {
                return cancellationResult;
            }

            PostError(ex, scope);
            throw new FaultException<v4.DataContracts.MelvitiaFault>(MelvitiaFaultFromException(ex));
        }

        private void ProcessException(Exception ex, string scope)
        {
            // handled stays true unless the exception or one of its inner exceptions carries
            // DisplayError text; that text is shown as an error balloon, and the error is then
            // posted with handled set to false.
            var handled = true;
            var displayError = GetExceptionDataValueAsString(ex, "DisplayError", true);
            if (displayError != null)
            {
                TrayNotifier.ShowBalloon(displayError, TrayNotifier.PostType.Error, int.MaxValue);

                handled = false;
            }
            MessageProcessor.PostError(handled, null, null, ex, $"{ExceptionPrefix}{scope}");
        }

        private static bool IsOperationCanceledException(Exception ex)
        {
            // TaskCanceledException derives from OperationCanceledException, so task cancellations
            // also match here.
            if (ex is OperationCanceledException)
            {
                return true;
            }

            // Only the first inner exception is examined, recursively. Example: an
            // AggregateException wrapping an AggregateException that wraps a TaskCanceledException
            // returns true, but an AggregateException whose first inner exception is an
            // IOException returns false even when a later inner exception is a cancellation.
            if (ex is AggregateException aggregateException &&
                aggregateException.InnerException != null &&
                IsOperationCanceledException(aggregateException.InnerException))
            {
                return true;
            }

            return false;
        }

        private string GetExceptionDataValueAsString(Exception ex, string dataKey, bool checkDeep)
        {
            string value = null;

            if (ex == null)
            {
                return value;
            }
            // A key that is present with a null value leaves value null, so the search goes on
            // into the inner exception as if the key were absent.
            if (ex.Data.Contains(dataKey))
            {
                object dataValue = ex.Data[dataKey];
                if (dataValue != null) value = dataValue.ToString();
            }

            // Recursion ends at a null inner exception, which returns null. Example: the outer
            // exception lacks DisplayError and its inner exception holds "Disk full", so the
            // result is "Disk full".
            if (value == null && checkDeep) value = GetExceptionDataValueAsString(ex.InnerException, dataKey, checkDeep);

            return value;
        }

        private static FaultException<v4.DataContracts.ProviderFault> HandleProviderExceptions(ProviderException ex, string scope)
        {
            return HandleProviderExceptions(ex, null, scope);
        }

        private static FaultException<v4.DataContracts.ProviderFault> HandleProviderExceptions(ProviderException ex, string errorFormatString, string scope)
        {
            // Don't send error report for user cancellation.
            if (!ex.IsAuthenticationError || !ex.UserCancelledAuthentication)
            {
                // By De Morgan's law, posting is skipped only when both flags are set; an
                // authentication error whose UserCancelledAuthentication is false is still posted.
                PostError(ex, scope);
            }

            // The fault is built and returned whether or not the error was posted, and callers
            // throw it.
            return FaultFromProviderException(ex, errorFormatString);
        }

        private static FaultException<v4.DataContracts.ProviderFault> FaultFromProviderException(ProviderException ex, string errorFormatString)
        {
            v4.DataContracts.ProviderFault fault = ProviderFaultFromException(ex);

            string errorMessage = fault.Reason;
            // Every call path in this class passes a null format, so the message is the fault
            // reason. With a format such as "Failed: {0}" and the reason "timeout", it would read
            // "Failed: timeout".
            if (!string.IsNullOrEmpty(errorFormatString))
            {
                errorMessage = string.Format(CultureInfo.CurrentCulture, errorFormatString, fault.Reason);
            }

            return new FaultException<v4.DataContracts.ProviderFault>(fault, errorMessage);
        }

        private static v4.DataContracts.ProviderFault ProviderFaultFromException(ProviderException ex)
        {
            // Details holds ex.ToString(), which includes the stack trace and any inner
            // exceptions, and Provider records the exception's ProviderName.
            var fault = new v4.DataContracts.ProviderFault
            {
                Details = ex.ToString(),
                Provider = ex.ProviderName,
                Reason = ex.Message
            };

            // For authentication errors, the reason and details sent to the client are a fixed
            // message instead of the exception text.
            if (ex.IsAuthenticationError)
            {
                fault.Reason = MessageStrings.AuthenticationFailedErrorMessage;
                fault.Details = fault.Reason;
            }

            return fault;
        }

        private static v4.DataContracts.MelvitiaFault MelvitiaFaultFromException(Exception ex)
        {
            return MelvitiaFaultFromException(ex, null);
        }

        private static v4.DataContracts.MelvitiaFault MelvitiaFaultFromException(Exception ex, string errorFormatString)
        {
            // Only Details is filled, and no reason text is set. With no format, Details is
            // ex.ToString(), and every caller here passes no format.
            var fault = new v4.DataContracts.MelvitiaFault();

            if (string.IsNullOrEmpty(errorFormatString))
            {
                fault.Details = ex.ToString();
            }
            else
            {
                fault.Details = string.Format(CultureInfo.CurrentCulture, errorFormatString, ex.ToString());
            }

            return fault;
        }

        #endregion
    }
}
