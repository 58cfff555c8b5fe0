using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.ServiceModel;

using Autodesk.Extensions;

using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts;

#pragma warning disable CA1054, CA1062, CA2000

namespace Melvitia.Server.Services.AutodeskDriveService.v2
{
    using IPropertiesBackwardCompatibilityPreV7 = Melvitia.Server.Services.DesktopConnectorService.BackwardCompatibility.IPropertiesBackwardCompatibilityPreV7;

    /// <summary>
    /// Main implementation of the AutodeskDriveService
    /// </summary>
    [ServiceBehavior(
        Name = AutodeskDriveService.Name,
        Namespace = AutodeskDriveService.Namespace,
        InstanceContextMode = InstanceContextMode.Single,
        AutomaticSessionShutdown = true,
        ConcurrencyMode = ConcurrencyMode.Multiple,
        IncludeExceptionDetailInFaults = true,
        MaxItemsInObjectGraph = Int32.MaxValue,
        AddressFilterMode = AddressFilterMode.Exact,
        ConfigurationName = AutodeskDriveService.Name,
        EnsureOrderedDispatch = false,
        IgnoreExtensionDataObject = false,
        UseSynchronizationContext = false,
        ValidateMustUnderstand = true)]
    internal sealed class AutodeskDriveService : WcfServiceBase, IAutodeskDriveService
    {
        #region Constants

        /// <summary>
        /// The name of the service.
        /// </summary>
        internal const string Name = "AutodeskDriveService";

        /// <summary>
        /// The abbreviation of the service name.
        /// </summary>
        internal const string Abbreviation = "DS";

        /// <summary>
        /// The abbreviation of the version.
        /// </summary>
        internal const string VersionAbbreviation = "v2";

        /// <summary>
        /// The namespace of the service.
        /// </summary>
        internal const string Namespace = "http://schemas.vendor.example/ws/AutodeskDriveService/v2";

        /// <summary>
        /// The endpoint (without the preceding protocol <c>net.pipe</c>).
        /// </summary>
        internal const string Endpoint = "://localhost/Autodesk/" + AutodeskDriveService.Name + "/" + AutodeskDriveService.VersionAbbreviation;

        #endregion

        #region Fields

        /// <summary>
        /// The underlying tip implementation.
        /// </summary>
        private readonly Melvitia.Server.Core.Service.DesktopConnectorService.vtip.IDesktopConnectorService _tipService;

        /// <summary>
        /// The properties backwards compatibility provider
        /// </summary>
        private readonly IPropertiesBackwardCompatibilityPreV7 _propertiesBackwardCompatibilityPreV7;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tipService">The underlying tip implementation</param>
        /// <param name="propertiesBackwardCompatibilityPreV7">The properties backwards compatibility implementation.</param>
        public AutodeskDriveService(
            Melvitia.Server.Core.Service.DesktopConnectorService.vtip.IDesktopConnectorService tipService,
            IPropertiesBackwardCompatibilityPreV7 propertiesBackwardCompatibilityPreV7)
        {
            // The service runs as a single instance shared by concurrent calls, so both
            // dependencies are checked once here. After that they are only read.
            Check.IsNotNull(tipService, nameof(tipService));
            Check.IsNotNull(propertiesBackwardCompatibilityPreV7, nameof(propertiesBackwardCompatibilityPreV7));

            _tipService = tipService;
            _propertiesBackwardCompatibilityPreV7 = propertiesBackwardCompatibilityPreV7;
        }

        #endregion

        #region WcfServiceBase Implementation

        /// <summary>
        /// This is an internal contract that is not part of the public interface.
        /// It relies on APIWrapper to handle error cases.
        /// </summary>
        public override ServiceInformation GetServiceInformation()
        {
            // This is the same name, abbreviation, version and namespace that the service behavior
            // attribute uses, so the two stay consistent.
            return new ServiceInformation(
                AutodeskDriveService.Name,
                AutodeskDriveService.Abbreviation,
                AutodeskDriveService.VersionAbbreviation,
                AutodeskDriveService.Namespace,
                "ProcId",
                true);
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// A null context is allowed and maps to a zero window handle, so the inner component gets
        /// no parent window.
        /// </summary>
        private Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ExecutionContext GetTipExecutionContext(
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ExecutionContext executionContext)
        {
            var mainWindowHandle = IntPtr.Zero;

            if (executionContext != null)
            {
                mainWindowHandle = executionContext.ParentWindowHandle;
            }

            return base.GetExecutionContext(mainWindowHandle);
        }

        #endregion

        #region IAutodeskDriveService Implementation

        /// <summary>
        /// Determines whether it is possible to drop clipboard data on a specified container.
        /// </summary>
        /// <param name="context">Can contain information about the ongoing operation.</param>
        /// <param name="allowedDropEffect">The allowed drop operations.</param>
        /// <param name="clipboardData">The clipboard data.</param>
        /// <param name="itemId">The container id to drop the clipboard data on.</param>
        /// <returns>The allowed kind of drop operation.</returns>
        public Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.DropEffect CanDropFilesOnContainer(
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ExecutionContext context,
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.DropEffect allowedDropEffect,
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ClipboardDataObject clipboardData,
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ItemId itemId)
        {
            return APIWrapper(() => _tipService.CanDropFilesOnContainer(
                GetTipExecutionContext(context),
                allowedDropEffect.ToEnum<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DropEffect>(),
                clipboardData?.ToTip(),
                itemId?.ToTip()).ToEnum<Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.DropEffect>());
        }

        /// <summary>
        /// Triggers the service to detect and report connected MelvitiaData instances. For each reported MelvitiaData instance, the managed cloud domain or
        /// an on-premise product instance should be reported.
        /// </summary>
        public void Discover()
        {
            APIWrapper(() =>
            {
                _tipService.Discover();
            });
        }

        /// <summary>
        /// Drops data in clipboard on a container.
        /// </summary>
        /// <param name="executionContext">Can contain information about the ongoing operation.</param>
        /// <param name="allowedDropEffect">The allowed drop operations.</param>
        /// <param name="clipboardData">The clipboard data.</param>
        /// <param name="container">The container to drop the clipboard data on.</param>
        /// <returns>The command result.</returns>
        public Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.CommandResult DropFilesOnContainer(
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ExecutionContext executionContext,
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.DropEffect allowedDropEffect,
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ClipboardDataObject clipboardData,
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ItemId container)
        {
            // The two handler arguments select the behavior. Null keeps the standard
            // provider-fault handling, while the general handler returns an empty CommandResult
            // when the operation is cancelled instead of a fault.
            return APIWrapper(
                () => _tipService.DropFilesOnContainer(
                    GetTipExecutionContext(executionContext),
                    allowedDropEffect.ToEnum<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DropEffect>(),
                    clipboardData?.ToTip(),
                    container?.ToTip())
                    ?.Apply(r => new CommandResult(r)),
                null,
                ex => CancellableExceptionHandler(ex, new CommandResult()));
        }

        /// <summary>
        /// Executes a certain command on a group of items in the current context (like file explorer folder).
        /// </summary>
        /// <param name="executionContext">Can contain information about the ongoing operation.</param>
        /// <param name="command">The command to execute. The service should execute at least one of the commands provided by a previous call to GetCommands.</param>
        /// <param name="commandContext">Information about the current context and the selected files.</param>
        /// <returns>The Command result (unless some stupid exception is thrown).</returns>
        public Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.CommandResult ExecuteCommand(
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ExecutionContext executionContext,
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.Command command,
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.CommandContext commandContext)
        {
            // A cancellation returns an empty CommandResult. A null inner result stays null.
            return APIWrapper(
                () => _tipService.ExecuteCommand(
                    GetTipExecutionContext(executionContext),
                    command?.ToTip(),
                    commandContext?.ToTip())
                    ?.Apply(r => new CommandResult(r)),
                null,
                ex => CancellableExceptionHandler(ex, new CommandResult()));
        }

        /// <summary>
        /// Tells the service to initiate a shutdown as soon as possible.
        /// </summary>
        /// <remarks>This method does not communicate which FileExplorer should exit, so MelvitiaData instances are supposed to shut
        /// down entirely when receiving this command. The caller will not wait for a reply, so directly close all
        /// communication channels and exit the process immediately after receiving the request.</remarks>
        public void Exit()
        {
            APIWrapper(() =>
            {
                _tipService.Exit();
            });
        }

        /// <summary>
        /// Indicates that a file that is kept under sync by the MelvitiaData instance has been closed within a running instance of the
        /// specified executable.
        /// </summary>
        /// <param name="executionContext">Can contain information about the ongoing operation.</param>
        /// <param name="processId">The identifier of process within which the file was closed.</param>
        /// <param name="closedFilePath">The full path to the file closed.</param>
        public void FileClosedWithinRunningProcess(
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ExecutionContext executionContext,
            Int32 processId,
            String closedFilePath)
        {
            APIWrapper(() =>
            {
                _tipService.FileClosedWithinRunningProcess(GetTipExecutionContext(executionContext), processId, closedFilePath);
            });
        }

        /// <summary>
        /// Gets the collection of available property definitions.
        /// </summary>
        /// <param name="executionContext">Can contain information about the ongoing operation.</param>
        /// <param name="dataSourceInstanceId">The data source instance identifier.</param>
        /// <returns>The collection of available property definitions available for a given <paramref name="dataSourceInstanceId"/>.</returns>
        public IEnumerable<Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.PropertyDefinition> GetAvailablePropertyDefinitions(
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ExecutionContext executionContext,
            Guid dataSourceInstanceId)
        {
            // Definitions are converted to the pre-V7 form before they are wrapped. ToArray
            // materializes them inside the wrapper, so conversion errors are caught here. A null
            // inner result stays null.
            return APIWrapper(() =>
                _tipService.GetAvailablePropertyDefinitions(GetTipExecutionContext(executionContext), dataSourceInstanceId)
                    ?.Apply(_propertiesBackwardCompatibilityPreV7.ConvertPropertyDefinitionsToPreV7)
                    .Select(p => new PropertyDefinition(p))
                    .ToArray());
        }

        /// <summary>
        /// Returns the children of a parent folder.
        /// </summary>
        /// <param name="executionContext">Can contain information about the ongoing operation.</param>
        /// <param name="parentContainerId">The ID of the parent container.</param>
        /// <param name="childOptions">Options to select children of the container.</param>
        /// <returns>An Item array (unless some stupid exception is thrown).</returns>
        public IEnumerable<Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.Item> GetChildren(
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ExecutionContext executionContext,
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ItemId parentContainerId,
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ChildOptions childOptions)
        {
            // Apply is called without ?., so the conversion lambda itself handles a null sequence.
            // A cancellation returns an empty sequence. The Select is lazy, so Item conversion
            // runs only when the reply is serialized, outside this try block.
            return APIWrapper(() =>
                _tipService.GetChildren(
                    GetTipExecutionContext(executionContext),
                    parentContainerId?.ToTip(),
                    childOptions.ToEnum<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ChildOptions>())
                .Apply(e => e?.Select(i => new Item(i))),
                null,
                ex => CancellableExceptionHandler(ex, Enumerable.Empty<Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.Item>()));
        }

        /// <summary>
        /// Gets the commands valid in the current user context (or for a specific set of files)
        /// </summary>
        /// <param name="executionContext">Can contain information about the ongoing operation.</param>
        /// <param name="commandContext">Information about the current context and the selected files.</param>
        /// <returns>A Command array (unless some stupid exception is thrown).</returns>
        public IEnumerable<Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.Command> GetCommands(
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ExecutionContext executionContext,
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.CommandContext commandContext)
        {
            // The sequence is materialized inside the wrapper, so conversion errors become faults
            // here rather than during serialization.
            return APIWrapper(() =>
                _tipService.GetCommands(
                    GetTipExecutionContext(executionContext),
                    commandContext?.ToTip())
                .Apply(e => e?.Select(c => new Command(c))
                .ToArray()));
        }

        /// <summary>
        /// Gets the collection of data source instances the service is aware of.
        /// </summary>
        /// <param name="executionContext">Can contain information about the ongoing operation.</param>
        /// <returns>The collection of data source instances the service is aware of.</returns>
        public IEnumerable<Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.DataSourceInstance> GetDataSources(
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ExecutionContext executionContext)
        {
            // The result is lazy, unlike GetCommands, so conversion runs only when the reply is
            // serialized.
            return APIWrapper(
                () => _tipService.GetDataSources(GetTipExecutionContext(executionContext))?.Select(d => new DataSourceInstance(d)));
        }

        /// <inheritdoc/>
        public IEnumerable<PropertyDefinition> GetDefaultActivePropertyDefinitions(
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ExecutionContext executionContext,
            Guid dataSourceInstanceId)
        {
            return APIWrapper(() =>
                _tipService.GetDefaultActivePropertyDefinitions(GetTipExecutionContext(executionContext), dataSourceInstanceId)
                    ?.Apply(_propertiesBackwardCompatibilityPreV7.ConvertPropertyDefinitionsToPreV7)
                    .Select(p => new PropertyDefinition(p))
                    .ToArray());
        }

        /// <summary>
        /// Returns the current items of the requested paths.
        /// </summary>
        /// <param name="executionContext">Can contain information about the ongoing operation.</param>
        /// <param name="dataSourceInstanceId">ID of the data source instance to which the items belong.</param>
        /// <param name="paths">A list of local file system paths. The path strings won't have special characters (like ., .. or \\).</param>
        public Item[] GetItemsByPaths(
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ExecutionContext executionContext,
            Guid dataSourceInstanceId,
            IEnumerable<String> paths)
        {
            // ToArray follows ?.Apply without ?., so a null result from the inner component throws
            // here. That error then becomes a general fault.
            return APIWrapper(() =>
                _tipService.GetItemsByPaths(GetTipExecutionContext(executionContext), dataSourceInstanceId, paths)
                    ?.Apply(e => e?.Select(i => new Item(i))).ToArray());
        }

        /// <summary>
        /// Returns the current items of the requested permanent ids.
        /// </summary>
        /// <param name="executionContext">Can contain information about the ongoing operation.</param>
        /// <param name="permanentIds">A list of permanent ids.</param>
        public IEnumerable<ItemWithPermanentId> GetItemsByPermanentIds(
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ExecutionContext executionContext,
            IEnumerable<String> permanentIds)
        {
            return APIWrapper(() =>
                _tipService.GetItemsByPermanentIds(GetTipExecutionContext(executionContext), permanentIds)
                    ?.Select(i => new ItemWithPermanentId(i)));
        }

        /// <summary>
        /// Returns the current items and their corresponding workspaces of the requested paths.
        /// </summary>
        /// <param name="executionContext">Can contain information about the ongoing operation.</param>
        /// <param name="fullPathToWorkspaceItem">A list of workspace data set paths.</param>
        public IEnumerable<ItemWithWorkspace> GetItemsByWorkspacePaths(
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ExecutionContext executionContext,
            String[] fullPathToWorkspaceItem)
        {
            return APIWrapper(() =>
                _tipService.GetItemsByWorkspacePaths(GetTipExecutionContext(executionContext), fullPathToWorkspaceItem)
                    ?.Select(i => new ItemWithWorkspace(i)));
        }

        /// <summary>
        /// Gets a collection of pairs of ItemId and PermanentId from a collection of ItemIds.
        /// </summary>
        /// <param name="executionContext">Can contain information about the ongoing operation.</param>
        /// <param name="itemIds">The collection of ItemIds to translate.</param>
        /// <returns>A list of pair of ItemId and PermanentId.</returns>
        public IEnumerable<ItemIdWithPermanentId> GetPermanentIds(
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ExecutionContext executionContext,
            IEnumerable<Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ItemId> itemIds)
        {
            return APIWrapper(() =>
                _tipService.GetPermanentIds(GetTipExecutionContext(executionContext), itemIds?.Select(i => i?.ToTip()).ToArray())
                    ?.Select(i => new ItemIdWithPermanentId(i)));
        }

        /// <summary>
        /// Gets property values for the specified item using the specified range of properties.
        /// </summary>
        /// <param name="executionContext">Can contain information about the ongoing operation.</param>
        /// <param name="itemIds">The item IDs.</param>
        /// <param name="propertyDefinitionIds">The property definition IDs.</param>
        /// <param name="settings">Settings for item properties.</param>
        /// <returns>The property values.</returns>
        /// <exception cref="ArgumentNullException"><c>propertyDefinitionIds</c> is <c>null</c>.</exception>
        /// <remarks>
        /// <para>If no <paramref name="propertyDefinitionIds"/> is specified, all requested properties will be
        /// returned, i.e. AutodeskDrive (cached properties). This may influence the performance
        /// if some properties are very expensive to compute.</para>
        /// </remarks>
        public Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.PropertyValues GetProperties(
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ExecutionContext executionContext,
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ItemId[] itemIds,
            String[] propertyDefinitionIds,
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.PropertySettings settings)
        {
            // This check runs outside the wrapper, so the null-argument error is not converted
            // into a MelvitiaFault by this method. The IDs are translated from the pre-V7 names to
            // the current ones before the call, and the resulting values are translated back
            // afterwards.
            Check.IsNotNull(propertyDefinitionIds, nameof(propertyDefinitionIds));
            var currentPropertyDefinitionIds = _propertiesBackwardCompatibilityPreV7.ConvertPreV7PropertyDefinitionIdsToCurrentIds(propertyDefinitionIds).ToArray();

            // A cancellation returns an empty PropertyValues.
            return APIWrapper(() => _tipService.GetProperties(GetTipExecutionContext(executionContext), itemIds?.Select(i => i?.ToTip()).ToArray(), currentPropertyDefinitionIds, settings?.ToTip())
                ?.Apply(_propertiesBackwardCompatibilityPreV7.ConvertPropertyValuesToPreV7)
                .Apply(v => new PropertyValues(v)),
                null,
                ex => CancellableExceptionHandler(ex, new PropertyValues()));
        }

        /// <summary>
        /// Gets the commands to be displayed on the Toolbar of the webview.
        /// </summary>
        /// <param name="executionContext">Can contain information about the ongoing operation.</param>
        /// <param name="commandContext">Information about the current context and the selected files.</param>
        /// <returns>A Command array (unless some stupid exception is thrown).</returns>
        public IEnumerable<Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.Command> GetRootNodeCommands(
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ExecutionContext executionContext,
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.CommandContext commandContext)
        {
            return APIWrapper(() =>
                _tipService.GetRootNodeCommands(
                    GetTipExecutionContext(executionContext),
                    commandContext?.ToTip())
                .Apply(e => e?.Select(c => new Command(c))
                .ToArray()));
        }

        /// <summary>
        /// Tells the MelvitiaData instance to create an item from the given <paramref name="dataObject"/> and open it afterwards.
        /// </summary>
        /// <param name="executionContext">Can contain information about the ongoing operation.</param>
        /// <param name="dataObject">The data object to create the item from.</param>
        public void OpenItemFromData(
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ExecutionContext executionContext,
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ExternalDataObject dataObject)
        {
            // OpenItemFromData returns nothing to the caller, so any error from the inner call
            // ends in a fault.
            APIWrapper(() =>
                _tipService.OpenItemFromData(GetTipExecutionContext(executionContext), dataObject?.ToTip()));
        }

        /// <summary>
        /// Syncs the specified files to the current content.
        /// </summary>
        /// <param name="executionContext">Can contain information about the ongoing operation.</param>
        /// <param name="itemIds">The items to sync.</param>
        /// <returns>The command result.</returns>
        public Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.CommandResult SyncFiles(
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ExecutionContext executionContext,
            IEnumerable<Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ItemId> itemIds)
        {
            // Cancellation here uses the standard handler, so unlike ExecuteCommand it is reported
            // as a fault.
            return APIWrapper(() =>
                _tipService.SyncFiles(GetTipExecutionContext(executionContext), itemIds?.Select(i => i?.ToTip()).ToArray())
                    ?.Apply(r => new CommandResult(r)));
        }

        /// <summary>
        /// Schedules a sync of the specified items while the next open command is being processed.
        /// </summary>
        /// <param name="executionContext">Can contain information about the ongoing operation.</param>
        /// <param name="itemsIdsToSync">The item ids to sync.</param>
        public void SyncOnNextOpen(
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ExecutionContext executionContext,
            Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts.ItemId[] itemsIdsToSync)
        {
            APIWrapper(() =>
                _tipService.SyncOnNextOpen(
                    GetTipExecutionContext(executionContext),
                    itemsIdsToSync?.Select(i => i?.ToTip()).ToArray()));
        }

        #endregion

        #region Wrappers

        /// <summary>
        /// This wrapper provides standard functionality around each API method invocation.
        /// </summary>
        /// <typeparam name="T">The type of data to be returned from the API method.</typeparam>
        /// <param name="action">
        /// This is the primary method being invoked and which performs some API method functionality for an external client.
        /// </param>
        /// <returns>The underlying API method normally returns an API body object, which is returned to the caller.</returns>
        private static T APIWrapper<T>(Func<T> action)
        {
            return APIWrapper(action, StandardProviderExceptionHandler<T>, StandardExceptionHandler<T>);
        }

        /// <summary>
        /// This wrapper provides standard functionality around each API method invocation.
        /// It wraps the API call itself in a try-catch to catch MelvitiaExceptions and generally response to the
        /// caller with an exception message.
        ///
        /// Note that the caller of this method should ensure that no content has been output by this method
        /// prior to this method being called in order to ensure that the response is not corrupted.
        /// </summary>
        /// <typeparam name="T">The type of data to be returned from the API method.</typeparam>
        /// <param name="action">
        /// This is the primary method being invoked and which performs some API method functionality for an external client.
        /// </param>
        /// <param name="providerExceptionHandler">Called to handle AutodeskDrive exceptions.</param>
        /// <param name="generalExceptionHandler">Called to handle general exceptions.</param>
        /// <returns>The underlying API method normally returns an API body object, which is returned to the caller.</returns>
        private static T APIWrapper<T>(Func<T> action, Func<ProviderException, T> providerExceptionHandler, Func<Exception, T> generalExceptionHandler)
        {
            // A null handler falls back to the standard one, so callers can pass null for either
            // handler and keep only the other. For example, a null provider handler with a
            // cancellable general handler makes provider errors fault while cancellations return
            // an empty result.
            if (providerExceptionHandler == null) { providerExceptionHandler = StandardProviderExceptionHandler<T>; }
            if (generalExceptionHandler == null) { generalExceptionHandler = StandardExceptionHandler<T>; }

            try
            {
                return action();
            }
            catch (FaultException<Core.Service.MelvitiaFault> fex)
            {
                throw new FaultException<MelvitiaFault>(new MelvitiaFault(fex.Detail), fex.Reason);
            }
            catch (FaultException<Core.Service.ProviderFault> fex)
            {
                throw new FaultException<ProviderFault>(new ProviderFault(fex.Detail), fex.Reason);
            }
            catch (ProviderException pex)
            {
                return providerExceptionHandler(pex);
            }
            catch (Exception ex)
            {
                return generalExceptionHandler(ex);
            }
        }

        /// <summary>
        /// This wrapper provides standard functionality around each SOAP API method invocation.
        /// It wraps the API call itself in a try-catch to catch MelvitiaExceptions and generally response to the
        /// caller with an exception message.
        ///
        /// Note that the caller of this method should ensure that no content has been output by this method
        /// prior to this method being called in order to ensure that the response is not corrupted.
        /// </summary>
        /// <param name="action">
        /// This is the primary method being invoked and which executes some API method functionality for an external client.
        /// </param>
        private void APIWrapper(System.Action action)
        {
            try
            {
                action();
            }
            catch (FaultException<Core.Service.MelvitiaFault> fex)
            {
                throw new FaultException<MelvitiaFault>(new MelvitiaFault(fex.Detail), fex.Reason);
            }
            catch (FaultException<Core.Service.ProviderFault> fex)
            {
                throw new FaultException<ProviderFault>(new ProviderFault(fex.Detail), fex.Reason);
            }
            catch (ProviderException pex)
            {
                throw HandleProviderExceptions(pex);
            }
            catch (Exception ex)
            {
                ProcessException(ex);
                throw new FaultException<MelvitiaFault>(MelvitiaFaultFromException(ex));
            }
        }

        private static T StandardProviderExceptionHandler<T>(ProviderException ex)
        {
            throw HandleProviderExceptions(ex);
        }

        private static T StandardExceptionHandler<T>(Exception ex)
        {
            // The error is posted before the fault is thrown. There is no DisplayError balloon
            // here, unlike the void overload.
            MessageProcessor.PostErrorObsolete(ex);
            throw new FaultException<MelvitiaFault>(MelvitiaFaultFromException(ex));
        }

        /// <summary>
        /// A cancellation becomes a normal reply carrying cancellationResult, such as an empty list
        /// or a new CommandResult, so the client sees no error. Every other exception is posted and
        /// faulted, as in StandardExceptionHandler.
        /// </summary>
        private static T CancellableExceptionHandler<T>(Exception ex, T cancellationResult)
        {
            if (IsOperationCanceledException(ex))
            {
                return cancellationResult;
            }

            MessageProcessor.PostErrorObsolete(ex);
            throw new FaultException<MelvitiaFault>(MelvitiaFaultFromException(ex));
        }

        /// <summary>
        /// When any exception in the inner chain carries a "DisplayError" data entry, that text is
        /// shown as a failure balloon and the error dialog is suppressed. The error is still posted
        /// either way.
        /// </summary>
        private void ProcessException(Exception ex)
        {
            var showErrorDialog = true;
            var displayError = GetExceptionDataValueAsString(ex, "DisplayError", true);
            if (displayError != null)
            {
                TrayNotifier.ShowBalloon(displayError, TrayNotifier.PostType.Error, int.MaxValue);
                showErrorDialog = false;
            }

            MessageProcessor.PostErrorObsolete(ex, showErrorDialog);
        }

        /// <summary>
        /// Only AggregateException is unwrapped, and only through its first InnerException. A
        /// cancellation nested under some other wrapper type is not recognized and results in a
        /// fault.
        /// </summary>
        private static bool IsOperationCanceledException(Exception ex)
        {
            if (ex is OperationCanceledException)
            {
                return true;
            }

            if (ex is AggregateException aex && aex.InnerException != null)
            {
                return IsOperationCanceledException(aex.InnerException);
            }

            return false;
        }

        /// <summary>
        /// Searches the exception and then, when checkDeep is set, each InnerException in turn, and
        /// returns the first non-null value. A key that is present but holds null counts as
        /// missing, so the search goes on to the inner exception. Returns null when the chain runs
        /// out.
        /// </summary>
        private string GetExceptionDataValueAsString(Exception ex, string dataKey, bool checkDeep)
        {
            System.String value = null;
            if (ex == null)
            {
                return value;
            }

            if (ex.Data.Contains(dataKey))
            {
                var v = ex.Data[dataKey];
                value = v == null ? null : v.ToString();
            }

            if ((value == null) && checkDeep)
            {
                value = GetExceptionDataValueAsString(ex.InnerException, dataKey, checkDeep);
            }

            return value;
        }

        /// <summary>
        /// This method is a helper function around the exception response mechanism which provides all
        /// necessary services to work with the AutodeskDrive API.
        /// </summary>
        /// <param name="ex">Is the specific instance of the AutodeskDrive exception received.</param>
        /// <returns>The <see cref="FaultException"/>.</returns>
        private static FaultException<ProviderFault> HandleProviderExceptions(ProviderException ex)
        {
            return HandleProviderExceptions(ex, null);
        }

        /// <summary>
        /// This method is a helper function around the exception response mechanism which provides all
        /// necessary services to work with the AutodeskDrive API.
        /// </summary>
        /// <param name="ex">Is the specific instance of the AutodeskDrive exception received.</param>
        /// <param name="errorFormatString">Represents an optional format string to present as extended error information
        /// when creating a fault exception.</param>
        /// <returns>The <see cref="FaultException"/>.</returns>
        private static FaultException<ProviderFault> HandleProviderExceptions(ProviderException ex, string errorFormatString)
        {
            // note- this is being serialized across process boundaries
            if (!ex.IsAuthenticationError || !ex.UserCancelledAuthentication)
            {
                MessageProcessor.PostErrorObsolete(ex);
            }
            return FaultFromProviderException(ex, errorFormatString);
        }

        /// <summary>
        /// Returns a fault exception representng the source ProviderException.
        /// </summary>
        /// <param name="ex">The source ProviderException to process into a fault.</param>
        /// <param name="errorFormatString">Represents an optional format string to present as extended error information
        /// when creating a fault exception.</param>
        /// <returns>The FaultException.</returns>
        private static FaultException<ProviderFault> FaultFromProviderException(ProviderException ex, string errorFormatString)
        {
            var fault = ProviderFaultFromException(ex);
            var reason = fault.Reason;

            // When errorFormatString is given, the fault reason is put in as argument {0}. For
            // example, "Sync failed: {0}" with reason "Timeout" gives "Sync failed: Timeout".
            if (!String.IsNullOrEmpty(errorFormatString))
            {
                reason = String.Format(CultureInfo.CurrentCulture, errorFormatString, fault.Reason);
            }

            return new FaultException<ProviderFault>(fault, reason);
        }

        /// <summary>
        /// Returns a provider fault object from the source ProviderException.
        /// </summary>
        /// <param name="ex">The source ProviderException.</param>
        /// <returns>The provider fault.</returns>
        private static ProviderFault ProviderFaultFromException(ProviderException ex)
        {
            var providerFault = new ProviderFault()
            {
                Details = ex.ToString(),
                Provider = ex.ProviderName,
                Reason = ex.Message,
            };

            // For authentication errors the provider's own message and the full ex.ToString() are
            // replaced with a shared message string.
            if (ex.IsAuthenticationError)
            {
                providerFault.Reason = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.MessageStrings.AuthenticationFailedErrorMessage;
                providerFault.Details = providerFault.Reason;
            }

            return providerFault;
        }

        private static MelvitiaFault MelvitiaFaultFromException(Exception ex)
        {
            return MelvitiaFaultFromException(ex, null);
        }

        private static MelvitiaFault MelvitiaFaultFromException(Exception ex, string errorFormatString)
        {
            var melvitiaFault = new MelvitiaFault();

            // Details always carry the full ex.ToString(), including the stack. A format string,
            // if given, receives it as {0}.
            if (String.IsNullOrEmpty(errorFormatString))
            {
                melvitiaFault.Details = ex.ToString();
            }
            else
            {
                melvitiaFault.Details = String.Format(CultureInfo.CurrentCulture, errorFormatString, ex.ToString());
            }

            return melvitiaFault;
        }

        #endregion

        #region Translation Stuff

        /// <summary>
        /// Each item is converted with no null check, so a null element in the list throws and ends
        /// in a general fault. The results are materialized inside the wrapper.
        /// </summary>
        public IEnumerable<TranslationResult> TranslateItem(DataContracts.ExecutionContext ctx, IEnumerable<TranslationItem> items) => APIWrapper(() =>
            _tipService.TranslateItem(GetTipExecutionContext(ctx), items?.Select(i => i.toTip()))
            ?.Select(i => new TranslationResult(i)).ToArray());

        #endregion
    }
}
