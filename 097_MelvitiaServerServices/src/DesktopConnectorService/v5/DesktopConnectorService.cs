/*
 * Exposes the v5 desktop connector contract over WCF by forwarding each call to an internal "tip"
 * service and converting arguments and results between the v5 data contracts and the tip types.
 * Most calls run inside an APIWrapper overload, which turns internal faults, provider exceptions
 * and other exceptions into v5 FaultExceptions and logs errors with a scope taken from the method
 * name. Property calls also pass through a pre-v7 compatibility converter, so callers see older
 * property ids and values. A single instance handles concurrent calls, so its only state is the
 * two dependencies set once in the constructor.
 */
using Autodesk.Extensions;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.Services.DesktopConnectorService.BackwardCompatibility;
using Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;

namespace Melvitia.Server.Services.DesktopConnectorService.v5
{
    /// <summary>
    /// InstanceContextMode.Single together with ConcurrencyMode.Multiple means one object serves
    /// every call at once, so instance state must stay read-only after construction.
    /// </summary>
    [ServiceBehavior(
        AddressFilterMode = AddressFilterMode.Exact,
        AutomaticSessionShutdown = true,
        ConcurrencyMode = ConcurrencyMode.Multiple,
        ConfigurationName = Name,
        EnsureOrderedDispatch = false,
        IgnoreExtensionDataObject = false,
        IncludeExceptionDetailInFaults = true,
        InstanceContextMode = InstanceContextMode.Single,
        MaxItemsInObjectGraph = int.MaxValue,
        Name = Name,
        Namespace = Namespace,
        UseSynchronizationContext = false,
        ValidateMustUnderstand = true)]
    internal sealed class DesktopConnectorService : WcfServiceBase, IDesktopConnectorService
    {
        /// <summary>
        /// Used as both the configuration name and the service name in the attribute, and reported
        /// again by GetServiceInformation.
        /// </summary>
        internal const string Name = "DesktopConnectorService";
        /// <summary>
        /// Service namespace for the WCF contract, also reported by GetServiceInformation.
        /// </summary>
        internal const string Namespace = "http://schemas.examplevendor.example/ws/DesktopConnectorService/v5";
        internal const string Endpoint = "://localhost/ExampleVendor/DesktopConnectorService/v5";
        // The data contracts of v5 share the namespace of the contracts that state it directly (Result, LockState, ...).
        internal const string WebNamespaceUri = "http://schemas.autodesk.com/ws/DesktopConnectorService/v5";

        /// <summary>
        /// Target of every forwarded call; set once in the constructor and only read afterwards,
        /// which keeps concurrent calls from interfering.
        /// </summary>
        private readonly Core.Service.DesktopConnectorService.vtip.IDesktopConnectorService _tipService;

        /// <summary>
        /// Reported as the service abbreviation in GetServiceInformation.
        /// </summary>
        internal const string Abbreviation = "DS";
        /// <summary>
        /// Also forms the start of ExceptionPrefix, so logged errors name the contract version.
        /// </summary>
        internal const string VersionAbbreviation = "v5";

        /// <summary>
        /// Joined with the method name when errors are posted, e.g. scope "GetChildren" gives
        /// "v5.DesktopConnectoerService error: GetChildren".
        /// </summary>
        private const string ExceptionPrefix = VersionAbbreviation + ".DesktopConnectoerService error: ";
        /// <summary>
        /// Translates between current property definitions, ids and values and the pre-v7 forms
        /// this contract returns to callers.
        /// </summary>
        private readonly IPropertiesBackwardCompatibilityPreV7 _propertiesBackwardCompatibilityPreV7;

        public DesktopConnectorService(
            Core.Service.DesktopConnectorService.vtip.IDesktopConnectorService tipService,
            IPropertiesBackwardCompatibilityPreV7 propertiesBackwardCompatibilityPreV7)
        {
            // Both dependencies are checked here, so a missing one fails at construction instead
            // of on the first call.
            Check.IsNotNull(tipService, nameof(tipService));
            Check.IsNotNull(propertiesBackwardCompatibilityPreV7, nameof(propertiesBackwardCompatibilityPreV7));
            _tipService = tipService;
            _propertiesBackwardCompatibilityPreV7 = propertiesBackwardCompatibilityPreV7;
        }

        /// <inheritdoc />
        public override ServiceInformation GetServiceInformation()
        {
            // Reuses the same constants as the ServiceBehavior attribute, so the described service
            // matches the hosted one.
            return new ServiceInformation(serviceName: Name,
                serviceAbbreviation: Abbreviation,
                serviceVersionAbbreviation: VersionAbbreviation,
                serviceNamespace: Namespace,
                headerNameForCallingProcessId: "ProcId",
                headerNameForCallingProcessIdRequired: true);
        }

        /// <summary>
        /// Maps the v5 context to the tip context; only the parent window handle carries over.
        /// </summary>
        private Core.Service.DesktopConnectorService.vtip.ExecutionContext GetTipExecutionContext(ExecutionContext executionContext)
        {
            // A null context is allowed and gives IntPtr.Zero as the parent window.
            IntPtr parentWindowHandle = IntPtr.Zero;
            if (executionContext != null)
                parentWindowHandle = executionContext.ParentWindowHandle;
            return GetExecutionContext(parentWindowHandle);
        }

        /// <inheritdoc />
        public DropEffect CanDropFilesOnContainer(ExecutionContext context, DropEffect allowedDropEffect, ClipboardDataObject clipboardData, ItemId itemId)
        {
            // ToEnum converts the drop effect on the way in and the result on the way out; null
            // arguments stay null through the null-conditional ToTip calls.
            return APIWrapper(() => _tipService.CanDropFilesOnContainer(GetTipExecutionContext(context),
                        allowedDropEffect.ToEnum<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DropEffect>(),
                        clipboardData?.ToTip(),
                        itemId?.ToTip()).ToEnum<DropEffect>()
            , nameof(CanDropFilesOnContainer));
        }

        /// <inheritdoc />
        public void Discover()
        {
            // The block lambda returns nothing, so this binds to the void APIWrapper overload,
            // which has no cancellation handling.
            APIWrapper(() =>
            {
                _tipService.Discover();
            }, nameof(Discover));
        }

        /// <inheritdoc />
        public CommandResult DropFilesOnContainer(ExecutionContext executionContext, DropEffect allowedDropEffect, ClipboardDataObject clipboardData, ItemId container)
        {
            // A cancelled drop becomes an empty CommandResult instead of a fault; other exceptions
            // still become a MelvitiaFault.
            return APIWrapper(
                () =>
                {
                    var cr = _tipService.DropFilesOnContainer(
                        GetTipExecutionContext(executionContext),
                        allowedDropEffect.ToEnum<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DropEffect>(),
                        clipboardData?.ToTip(),
                        container?.ToTip());
                    // A null tip result stays null instead of being wrapped.
                    return cr == null ? null : new CommandResult(cr);
                },
                providerExceptionHandler: null,
                generalExceptionHandler: (ex, mn) => CancellableExceptionHandler(ex, mn, new CommandResult())
                , nameof(DropFilesOnContainer)
            );
        }

        /// <inheritdoc />
        public CommandResult ExecuteCommand(ExecutionContext executionContext, Command command, CommandContext commandContext)
        {
            // Same cancellation rule as DropFilesOnContainer: an OperationCanceledException, even
            // inside an AggregateException, returns an empty CommandResult.
            return APIWrapper(
                () =>
                {
                    var cr = _tipService
                        .ExecuteCommand(GetTipExecutionContext(executionContext),
                        command?.ToTip(), commandContext?.ToTip());
                    return cr == null ? null : new CommandResult(cr);
                },
                providerExceptionHandler: null,
                generalExceptionHandler: (ex, mn) => CancellableExceptionHandler(ex, mn, new CommandResult())
                , nameof(ExecuteCommand));
        }

        /// <inheritdoc />
        public void Exit()
        {
            APIWrapper(() =>
            {
                _tipService.Exit();
            }, nameof(Exit));
        }

        /// <summary>
        /// The process id and path are passed to the tip service unchanged.
        /// </summary>
        public void FileClosedWithinRunningProcess(ExecutionContext executionContext, int processId, string closedFilePath)
        {
            APIWrapper(() =>
            {
                _tipService.FileClosedWithinRunningProcess(GetTipExecutionContext(executionContext), processId, closedFilePath);
            }, nameof(FileClosedWithinRunningProcess));
        }

        /// <inheritdoc />
        public IEnumerable<PropertyDefinition> GetAvailablePropertyDefinitions(ExecutionContext executionContext, Guid dataSourceInstanceId)
        {
            var result = APIWrapper(() =>
                {
                    var definitions = _tipService.GetAvailablePropertyDefinitions(
                        GetTipExecutionContext(executionContext),
                        dataSourceInstanceId);
                    // ToArray forces the pre-v7 conversion to run inside the wrapper's try block,
                    // so its exceptions are mapped to faults.
                    return definitions == null
                        ? null
                        : _propertiesBackwardCompatibilityPreV7.ConvertPropertyDefinitionsToPreV7(definitions)
                            .Select(p => new PropertyDefinition(p))
                            .ToArray();
                },
                nameof(GetAvailablePropertyDefinitions));
            return result;
        }

        /// <inheritdoc />
        public IEnumerable<Item> GetChildren(ExecutionContext executionContext, ItemId parentContainerId, ChildOptions childOptions)
        {
            // The tip children are copied into an array inside the wrapper; on cancellation the
            // caller gets an empty sequence.
            var result = APIWrapper(() =>
                        _tipService.GetChildren(
                            GetTipExecutionContext(executionContext),
                            parentContainerId?.ToTip(),
                            childOptions.ToEnum<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ChildOptions>())?
                            .Select(i => new Item(i))
                            .ToArray(),
                providerExceptionHandler: null,
                generalExceptionHandler: (ex, mn) => CancellableExceptionHandler(ex, mn, Enumerable.Empty<Item>())
                , nameof(GetChildren));
            return result;
        }

        /// <inheritdoc />
        public IEnumerable<Command> GetCommands(ExecutionContext executionContext, CommandContext commandContext)
        {
            // A null tip result yields null; otherwise each command is copied into a v5 Command
            // array.
            return APIWrapper(() =>
                         _tipService.GetCommands(GetTipExecutionContext(executionContext),
                            commandContext?.ToTip())?.Select(c => new Command(c)).ToArray()
                , nameof(GetCommands));
        }

        /// <inheritdoc />
        public IEnumerable<DataSourceInstance> GetDataSources(ExecutionContext executionContext)
        {
            // This Select is not materialized, so each DataSourceInstance is built when the caller
            // enumerates the result, after APIWrapper has returned.
            return APIWrapper(() =>
                        _tipService.GetDataSources(GetTipExecutionContext(executionContext))?.
                        Select(d =>
                            new DataSourceInstance(d)
                        )

                , nameof(GetDataSources));
        }

        /// <inheritdoc />
        public IEnumerable<PropertyDefinition> GetDefaultActivePropertyDefinitions(ExecutionContext executionContext, Guid dataSourceInstanceId)
        {
            var result = APIWrapper(() =>
                {
                    var definitions = _tipService.GetDefaultActivePropertyDefinitions(
                        GetTipExecutionContext(executionContext),
                        dataSourceInstanceId);
                    // Same flow as GetAvailablePropertyDefinitions: the tip definitions are
                    // converted to the pre-v7 shape, then copied into v5 contracts.
                    return definitions == null
                        ? null
                        : _propertiesBackwardCompatibilityPreV7.ConvertPropertyDefinitionsToPreV7(definitions)
                            .Select(p => new PropertyDefinition(p))
                            .ToArray();
                }
                , nameof(GetDefaultActivePropertyDefinitions));
            return result;
        }

        public Item[] GetItemsByPaths(ExecutionContext executionContext, Guid dataSourceInstanceId, IEnumerable<string> paths)
        {
            // Paths are passed through as given, and the result is materialized as an array.
            return APIWrapper(() =>
                _tipService.GetItemsByPaths(GetTipExecutionContext(executionContext), dataSourceInstanceId, paths)?.Select(i => new Item(i)).ToArray()
                , nameof(GetItemsByPaths));
        }

        /// <inheritdoc />
        public IEnumerable<ItemWithPermanentId> GetItemsByPermanentIds(ExecutionContext executionContext, IEnumerable<string> permanentIds)
        {
            // The result is a lazy projection, so the ItemWithPermanentId objects are created only
            // when the sequence is enumerated.
            return APIWrapper(() =>
                        _tipService.GetItemsByPermanentIds(GetTipExecutionContext(executionContext), permanentIds)?.
                            Select(i =>
                                new ItemWithPermanentId(i)
                            )
                , nameof(GetItemsByPermanentIds));
        }

        /// <inheritdoc />
        public IEnumerable<ItemWithWorkspace> GetItemsByWorkspacePaths(ExecutionContext executionContext, string[] fullPathToWorkspaceItem)
        {
            // This projection is also lazy; each ItemWithWorkspace is created when the sequence is
            // enumerated.
            return APIWrapper(() =>
                        _tipService.GetItemsByWorkspacePaths(GetTipExecutionContext(executionContext), fullPathToWorkspaceItem)?.
                            Select(i =>
                                new ItemWithWorkspace(i)
                            )
                , nameof(GetItemsByWorkspacePaths));
        }

        /// <inheritdoc />
        public IEnumerable<ItemIdWithPermanentId> GetPermanentIds(ExecutionContext executionContext, IEnumerable<ItemId> itemIds)
        {
            // Null entries in itemIds stay null in the converted array, and a null itemIds is
            // passed on as null.
            return APIWrapper(() =>
                    _tipService.GetPermanentIds(GetTipExecutionContext(executionContext),
                    itemIds?.Select(i => i?.ToTip()).ToArray())?.
                        Select(i =>
                            new ItemIdWithPermanentId(i)
                        )
                , nameof(GetPermanentIds));
        }

        /// <inheritdoc />
        public PropertyValues GetProperties(ExecutionContext executionContext, ItemId[] itemIds, string[] propertyDefinitionIds, PropertySettings settings)
        {
            // The check and the id conversion run before APIWrapper, so their exceptions are not
            // turned into faults by it.
            Check.IsNotNull(propertyDefinitionIds, nameof(propertyDefinitionIds));
            // Callers send pre-v7 ids; the tip service receives the current ids.
            string[] currentPropertyDefinitionIds = _propertiesBackwardCompatibilityPreV7.ConvertPreV7PropertyDefinitionIdsToCurrentIds(propertyDefinitionIds).ToArray();
            return APIWrapper(() =>
                {
                    var values = _tipService.GetProperties(
                            GetTipExecutionContext(executionContext),
                            itemIds?.Select(i => i?.ToTip()).ToArray(),
                            currentPropertyDefinitionIds,
                            settings?.ToTip());
                    // Values come back in the current form and are converted to pre-v7 before
                    // wrapping; on cancellation an empty PropertyValues is returned.
                    return values == null
                        ? null
                        : new PropertyValues(_propertiesBackwardCompatibilityPreV7.ConvertPropertyValuesToPreV7(values));
                }
                , providerExceptionHandler: null,
                generalExceptionHandler: (ex, mn) => CancellableExceptionHandler(ex, mn, new PropertyValues())
                , nameof(GetProperties));
        }

        public IEnumerable<Command> GetRootNodeCommands(ExecutionContext executionContext, CommandContext commandContext)
        {
            // Same shape as GetCommands, but it queries the root node commands.
            return APIWrapper(() =>
                        _tipService.GetRootNodeCommands(GetTipExecutionContext(executionContext), commandContext?.ToTip())?
                            .Select(c => new Command(c))
                            .ToArray(),
                nameof(GetRootNodeCommands));
        }

        public void OpenItemFromData(ExecutionContext executionContext, ExternalDataObject dataObject)
        {
            APIWrapper(() =>
            {
                // A null data object is passed on as null.
                _tipService.OpenItemFromData(GetTipExecutionContext(executionContext), dataObject?.ToTip());
            }, nameof(OpenItemFromData));
        }

        /// <inheritdoc />
        public CommandResult SyncFiles(ExecutionContext executionContext, IEnumerable<ItemId> itemIds)
        {
            // This uses the standard handlers, so unlike ExecuteCommand a cancellation here
            // reaches the caller as a MelvitiaFault.
            return APIWrapper(() =>
                {
                    var r = _tipService.SyncFiles(GetTipExecutionContext(executionContext),
                            itemIds?.Select(i => i?.ToTip()).ToArray());
                    return r == null ? null : new CommandResult(r);
                }
                , nameof(SyncFiles));
        }

        /// <inheritdoc />
        public void SyncOnNextOpen(ExecutionContext executionContext, ItemId[] itemsIdsToSync)
        {
            APIWrapper(() =>
            {
                // Null ids stay null in the converted array.
                _tipService.SyncOnNextOpen(GetTipExecutionContext(executionContext),
                    itemsIdsToSync?.Select(i => i?.ToTip()).ToArray()
                );
            }, nameof(SyncOnNextOpen));
        }

        /// <inheritdoc />
        public IEnumerable<TranslationResult> TranslateItem(ExecutionContext ctx, IEnumerable<TranslationItem> items)
        {
            // Elements are converted lazily with toTip, which is called without a null check, so a
            // null item throws while the tip service enumerates; that happens inside the wrapper.
            return APIWrapper(() =>
                        _tipService.TranslateItem(GetTipExecutionContext(ctx), items?.Select(i => i.toTip()))?
                        .Select(i => new TranslationResult(i)).ToArray()
                , nameof(TranslateItem));
        }

        /// <inheritdoc />
        public LockResponse LockFile(ExecutionContext executionContext, ItemId itemId)
        {
            // ToTip is called on itemId without a null-conditional, so a null itemId throws inside
            // the wrapper and reaches the caller as a fault.
            return APIWrapper(() =>
                    new LockResponse(
                        _tipService.LockFile(GetTipExecutionContext(executionContext), itemId.ToTip())
                    )
            , nameof(LockFile));
        }

        /// <inheritdoc />
        public LockResponse UnlockFile(ExecutionContext executionContext, ItemId itemId)
        {
            // Mirrors LockFile, with the same null handling of itemId.
            return APIWrapper(() =>
                new LockResponse(
                    _tipService.UnlockFile(GetTipExecutionContext(executionContext), itemId.ToTip())
                )
            , nameof(UnlockFile));
        }

        /// <inheritdoc />
        public LockStatusResponse GetLockStatus(ExecutionContext executionContext, IEnumerable<ItemId> itemIds)
        {
            // The work is in GetLockStatus_, so every exception it throws is mapped by the
            // wrapper.
            return APIWrapper(() =>
                    GetLockStatus_(executionContext, itemIds)
            , nameof(GetLockStatus));
        }

        /// <summary>
        /// Returns one status per distinct requested id, in request order, instead of the order the
        /// tip service chose.
        /// </summary>
        private LockStatusResponse GetLockStatus_(ExecutionContext executionContext, IEnumerable<ItemId> itemIds)
        {
            // The projection is lazy and is enumerated twice, once by the tip service and once
            // below, so each ToTip conversion runs twice. A null itemIds or a null element throws,
            // and the exception is turned into a MelvitiaFault by the wrapper.
            IEnumerable<Core.Service.DesktopConnectorService.vtip.ItemId> itemIds_ = itemIds.Select(x => x.ToTip());
            var tipResult = _tipService.GetLockStatus(GetTipExecutionContext(executionContext), itemIds_);
            // The original status array is saved before Status is replaced below.
            var statuses = tipResult.Status;
            // Ids are matched by value, not by reference, both when removing duplicates and when
            // finding statuses.
            var comparer = Core.Service.DesktopConnectorService.vtip.ItemId.Comparer.ValueComparer;
            // For example, requests [B, A, B] with tip statuses [A, B] give [status of B, status
            // of A]; an id with no matching status gets a null entry from Array.Find.
            tipResult.Status = itemIds_.Distinct(comparer).Select(i=>Array.Find(statuses, s=>comparer.Equals(i, s.ItemId))).ToArray();

            return new LockStatusResponse(tipResult);
        }

        /// <inheritdoc />
        public void QueueSyncAndSetLockStatus(ExecutionContext executionContext, ItemId targetItem, bool shouldBeLocked)
        {
            APIWrapper(() =>
            {
                // The conversion is inside the lambda, so a failure in it is mapped to a fault
                // too.
                var tipTargetItem = targetItem.ToTip();
                _tipService.QueueSyncAndSetLockStatus(GetTipExecutionContext(executionContext), tipTargetItem, shouldBeLocked);
            }, nameof(QueueSyncAndSetLockStatus));
        }

        public Item GetOrCreateFolder(ExecutionContext executionContext, ItemId parentFolder, string path)
        {
            return APIWrapper(() =>
            {
                // All three steps run inside the wrapper, including the conversion of
                // parentFolder.
                var ctx = GetTipExecutionContext(executionContext);
                var pf = parentFolder.ToTip();
                var result = _tipService.GetOrCreateFolder(ctx, pf, path);
                // A null tip folder returns null; otherwise the folder is wrapped as a v5 Item.
                return result != null ? new Item(result) : null;
            }
            , nameof(GetOrCreateFolder));
        }

        #region Delete

        /// <inheritdoc />
        public CommandResult DeleteItems(ExecutionContext executionContext, IEnumerable<ItemId> itemIds)
        {
            return APIWrapper(() =>
            {
                // The id projection is lazy and is enumerated by the tip service; a null itemIds
                // throws ArgumentNullException inside the wrapper.
                var ids = itemIds.Select(x => x.ToTip());
                // The tip result is wrapped without a null check, unlike DropFilesOnContainer and
                // SyncFiles.
                return new CommandResult(_tipService.DeleteItems(GetTipExecutionContext(executionContext), ids));
            }, nameof(DeleteItems));
        }
        #endregion

        #region APIWrapper

        /// <summary>
        /// Convenience overload that uses the standard handlers, so both provider and general
        /// exceptions become faults.
        /// </summary>
        private static T APIWrapper<T>(Func<T> action,
                                    [CallerMemberName]string callerMemberName = "")
        {
            return APIWrapper<T>(action, StandardProviderExceptionHandler<T>, StandardExceptionHandler<T>, callerMemberName);
        }

        /// <summary>
        /// Every contract call funnels through here so internal faults and exceptions reach the
        /// client only as this version's contract faults. Catch order matters: the two typed
        /// FaultException clauses must come before the general Exception clause, or internal faults
        /// would be re-wrapped as MelvitiaFault details.
        /// </summary>
        private static T APIWrapper<T>(Func<T> action,
                                    Func<ProviderException, string, T> providerExceptionHandler,
                                    Func<Exception, string, T> generalExceptionHandler,
                                    [CallerMemberName]string callerMemberName = "")
        {
            // Callers pass providerExceptionHandler: null to keep the standard provider handling
            // while replacing only the general handler.
            if (providerExceptionHandler == null)
                providerExceptionHandler = StandardProviderExceptionHandler<T>;
            if (generalExceptionHandler == null)
                generalExceptionHandler = StandardExceptionHandler<T>;

            try
            {
                return action();
            }
            catch (FaultException<Core.Service.MelvitiaFault> fe)
            {
                // Repackages the internal fault detail as the v5 MelvitiaFault and keeps the
                // original reason text.
                throw new FaultException<MelvitiaFault>(new MelvitiaFault(fe.Detail), fe.Reason);
            }
            catch (FaultException<Core.Service.ProviderFault> pfe)
            {
                // The help link travels with the provider fault detail.
                throw new FaultException<ProviderFault>(new ProviderFault(pfe.Detail, pfe.HelpLink), pfe.Reason);
            }
            catch (ProviderException ex)
            {
                // The standard handler always throws; a custom handler could return a value
                // instead.
                return providerExceptionHandler(ex, callerMemberName);
            }
            catch (Exception ex)
            {
                return generalExceptionHandler(ex, callerMemberName);
            }
        }

        /// <summary>
        /// This overload is an instance method because general exceptions go through
        /// ProcessException, which can show a tray balloon; it offers no hook for cancellation.
        /// </summary>
        private void APIWrapper(Action action,
                                [CallerMemberName]string callerMemberName = "")
        {
            try
            {
                action();
            }
            catch (FaultException<Core.Service.MelvitiaFault> fe)
            {
                throw new FaultException<MelvitiaFault>(new MelvitiaFault(fe.Detail), fe.Reason);
            }
            catch (FaultException<Core.Service.ProviderFault> pfe)
            {
                throw new FaultException<ProviderFault>(new ProviderFault(pfe.Detail, pfe.HelpLink), pfe.Reason);
            }
            catch (ProviderException ex)
            {
                // HandleProviderExceptions logs the exception and returns the fault to throw, so
                // the throw happens here.
                throw HandleProviderExceptions(ex, callerMemberName);
            }
            catch (Exception ex)
            {
                // The error is posted before the fault is thrown, so a failing call is logged even
                // if the client ignores the fault.
                ProcessException(ex, callerMemberName);
                throw new FaultException<MelvitiaFault>(
                    MelvitiaFaultFromException(ex)
                    );
            }
        }

        /// <summary>
        /// The T return type only lets this method fit the Func handler signature; it never returns
        /// because it always throws.
        /// </summary>
        private static T StandardProviderExceptionHandler<T>(ProviderException ex, string scope)
        {
            throw HandleProviderExceptions(ex, scope);
        }

        /// <summary>
        /// Posts the error, then replaces the exception with a MelvitiaFault that carries its full
        /// text.
        /// </summary>
        private static T StandardExceptionHandler<T>(Exception ex, string scope)
        {
            PostError(ex, scope);
            throw new FaultException<MelvitiaFault>(
            MelvitiaFaultFromException(ex)
            );
        }

        private static void PostError(Exception ex, string scope)
        {
            // The two leading nulls are passed as given; only the exception and the prefixed scope
            // identify the error.
            Core.Messaging.MessageProcessor.PostError(null, null, ex, ExceptionPrefix + scope);
        }

        /// <summary>
        /// A cancellation is neither logged nor faulted; the caller-supplied result is returned
        /// instead.
        /// </summary>
        private static T CancellableExceptionHandler<T>(Exception ex, string scope, T cancellationResult)
        {
            if (IsOperationCanceledException(ex))
                return cancellationResult;
            PostError(ex, scope);
            throw new FaultException<MelvitiaFault>(
            MelvitiaFaultFromException(ex)
            );
        }

        /// <summary>
        /// When a "DisplayError" message is found anywhere in the exception chain, it is shown as a
        /// tray balloon and postError becomes false for the PostError call.
        /// </summary>
        private void ProcessException(Exception ex, string scope)
        {
            bool postError = true;

            // The search is deep, so the message is found even when it sits on an inner exception.
            string helpMessageFromEx = GetExceptionDataValueAsString(ex, "DisplayError", true);
            if (helpMessageFromEx != null)
            {
                Core.Messaging.TrayNotifier.ShowBalloon(helpMessageFromEx, Core.Messaging.TrayNotifier.PostType.Error, int.MaxValue);
                postError = false;
            }

            Core.Messaging.MessageProcessor.PostError(postError, null, null, ex, ExceptionPrefix + scope);
        }

        /// <summary>
        /// AggregateException.InnerException is its first inner exception, so
        /// Aggregate(Aggregate(OperationCanceledException)) is true through the recursion, while a
        /// cancellation that is not the first inner exception is not found.
        /// </summary>
        private static bool IsOperationCanceledException(Exception ex)
        {
            if (ex is OperationCanceledException)
                return true;
            var ae = ex as AggregateException;
            return ae?.InnerException != null && IsOperationCanceledException(ae.InnerException);
        }

        /// <summary>
        /// Returns the ToString of the first non-null Data entry under dataKey, searching
        /// outward-in through InnerException when checkDeep is set; it returns null when there is
        /// none.
        /// </summary>
        private string GetExceptionDataValueAsString(Exception ex, string dataKey, bool checkDeep)
        {
            string value = null;
            // A null exception ends the recursion at the bottom of the chain.
            if (ex == null)
                return value;
            if (ex.Data.Contains(dataKey))
            {
                object objValue = ex.Data[dataKey];
                if (objValue != null)
                    value = objValue.ToString();
            }
            // Both operands are bool, so the non-short-circuit & gives the same result as &&.
            if ((value == null) & checkDeep)
                value = GetExceptionDataValueAsString(ex.InnerException, dataKey, checkDeep);
            return value;
        }

        /// <summary>
        /// Every call in this class goes through this overload, so no format string is ever
        /// applied.
        /// </summary>
        private static FaultException<ProviderFault> HandleProviderExceptions(ProviderException ex, string scope)
        {
            return HandleProviderExceptions(ex, null, scope);
        }

        /// <summary>
        /// The fault is built and returned whether or not the error was logged.
        /// </summary>
        private static FaultException<ProviderFault> HandleProviderExceptions(ProviderException ex, string errorFormatString, string scope)
        {
            //We don't want to log authentication errors that the user cancelled.
            if (!(ex.IsAuthenticationError && ex.UserCancelledAuthentication))
            {
                PostError(ex, scope);
            }
            return FaultFromProviderException(ex, errorFormatString);
        }

        private static FaultException<ProviderFault> FaultFromProviderException(ProviderException ex, string errorFormatString)
        {
            ProviderFault pf = ProviderFaultFromException(ex);

            string reason = pf.Reason;
            // With a format such as "Sync failed: {0}" and reason "Timeout", the fault reason
            // would be "Sync failed: Timeout".
            if (!string.IsNullOrEmpty(errorFormatString))
            {
                reason = string.Format(System.Globalization.CultureInfo.CurrentCulture, errorFormatString, pf.Reason);
            }

            return new FaultException<ProviderFault>(pf, reason);
        }

        private static ProviderFault ProviderFaultFromException(ProviderException ex)
        {
            ProviderFault pf = new ProviderFault();
            // ToString includes the exception type, message and stack trace, so Details is fuller
            // than Reason.
            pf.Details = ex.ToString();
            pf.Provider = ex.ProviderName;
            pf.Reason = ex.Message;
            if (ex.IsAuthenticationError)
            {
                // Authentication failures replace the provider's message and the full exception
                // text with a fixed user-facing string.
                pf.Reason = Core.Service.DesktopConnectorService.vtip.MessageStrings.AuthenticationFailedErrorMessage;
                pf.Details = pf.Reason;
            }
            return pf;
        }

        private static MelvitiaFault MelvitiaFaultFromException(Exception ex)
        {
            // The null format makes Details the plain exception text.
            return MelvitiaFaultFromException(ex, null);
        }

        private static MelvitiaFault MelvitiaFaultFromException(Exception ex, string errorFormatString)
        {
            MelvitiaFault cf = new MelvitiaFault();
            // A null or empty format stores ex.ToString() as is; otherwise that text is inserted
            // at {0} in the format.
            if (string.IsNullOrEmpty(errorFormatString))
            {
                cf.Details = ex.ToString();
            }
            else
            {
                cf.Details = string.Format(System.Globalization.CultureInfo.CurrentCulture, errorFormatString, ex.ToString());
            }
            return cf;
        }
        #endregion
    }
}
