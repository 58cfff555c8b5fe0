/*
 * Declares the WCF operations a client calls on the drive connector. They cover data sources,
 * children, property definitions and values, lookups by path, permanent id or workspace path,
 * syncing, commands, drag and drop, translation, locking, folder creation and deletion. Every
 * operation except Discover and Exit takes an ExecutionContext as its first argument. Some calls
 * are scoped by a Guid data source instance id, and others by ItemId values. Enum arguments and
 * results come from the v5 DataContracts namespace and serialize by member name under the same XML
 * namespace, so renaming a member or changing the namespace alters the wire contract.
 */
using System.ServiceModel;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.Services.DesktopConnectorService.v5.DataContracts;
using System;
using System.Collections.Generic;

namespace Melvitia.Server.Services.DesktopConnectorService.v5
{
    /// <summary>
    /// WCF contract for the drive connector. Every operation declares both ProviderFault and
    /// MelvitiaFault, so callers must handle either as a typed fault.
    /// </summary>
    [ServiceContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v5")]
    internal interface IDesktopConnectorService
    {
        /// <summary>
        /// Takes no context and returns nothing, so a caller learns of failure only through one of
        /// the declared faults.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(0)]
        void Discover();

        /// <summary>
        /// Like Discover, has no arguments or result, so any problem reaches the caller only as a
        /// fault.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(2)]
        void Exit();

        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(3)]
        IEnumerable<DataSourceInstance> GetDataSources(DataContracts.ExecutionContext executionContext);
        
        /// <summary>
        /// childOptions picks ContainersOnly (1) or All (2), and the parent is named by ItemId
        /// rather than by path.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(5)]
        IEnumerable<Item> GetChildren(DataContracts.ExecutionContext executionContext, ItemId parentContainerId, ChildOptions childOptions);

        /// <summary>
        /// Scoped to one data source instance by Guid, and returns the full set of definitions.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(6)]
        IEnumerable<PropertyDefinition> GetAvailablePropertyDefinitions(DataContracts.ExecutionContext context, Guid dataSourceInstanceId);

        /// <summary>
        /// Same scope as the previous call, and returns the definitions that start out active for
        /// that data source instance.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract] 
        [OperationIndex(7)]
        IEnumerable<PropertyDefinition> GetDefaultActivePropertyDefinitions(DataContracts.ExecutionContext executionContext, Guid dataSourceInstanceId);

        /// <summary>
        /// Takes many items and many property ids in one call, and returns a single PropertyValues
        /// object rather than one result per item.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(8)]
        PropertyValues GetProperties(DataContracts.ExecutionContext executionContext, ItemId[] itemIds, string[] propertyDefinitionIds, PropertySettings settings);

		/// <summary>
		/// Resolves string paths inside a single data source instance and returns an array, while
		/// most list operations here return IEnumerable.
		/// </summary>
		[FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(9)]
        Item[] GetItemsByPaths(DataContracts.ExecutionContext executionContext, Guid dataSourceInstanceId, IEnumerable<string> paths);

        /// <summary>
        /// The return type pairs each item with a permanent id. Unlike GetItemsByPaths, this call
        /// takes no data source instance id.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(10)]
        IEnumerable<ItemWithPermanentId> GetItemsByPermanentIds(DataContracts.ExecutionContext executionContext, IEnumerable<string> permanentIds);

        /// <summary>
        /// Maps the other way to the previous operation: it turns ItemIds into results paired with
        /// permanent ids.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(11)]
        IEnumerable<ItemIdWithPermanentId> GetPermanentIds(DataContracts.ExecutionContext executionContext, IEnumerable<ItemId> itemIds);

        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(12)]
        IEnumerable<ItemWithWorkspace> GetItemsByWorkspacePaths(DataContracts.ExecutionContext executionContext, string[] fullPathToWorkspaceItem);

		/// <summary>
		/// Returns nothing, so sync takes place on a later open, while SyncFiles reports a
		/// CommandResult.
		/// </summary>
		[FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(13)]
        void SyncOnNextOpen(DataContracts.ExecutionContext executionContext, ItemId[] itemsIdsToSync);

        /// <summary>
        /// Returns a CommandResult whose CommandStatus may be Async, meaning the sync is still
        /// running when the call returns.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(14)]
        CommandResult SyncFiles(DataContracts.ExecutionContext executionContext, IEnumerable<ItemId> itemIds);

        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(17)]
        IEnumerable<Command> GetCommands(DataContracts.ExecutionContext executionContext, CommandContext commandContext);

        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(18)]
        IEnumerable<Command> GetRootNodeCommands(DataContracts.ExecutionContext executionContext, CommandContext commandContext);

        /// <summary>
        /// Runs a Command of the kind returned by GetCommands or GetRootNodeCommands, together with
        /// the CommandContext it applies to.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(19)]
        CommandResult ExecuteCommand(DataContracts.ExecutionContext executionContext, Command command, CommandContext commandContext);

        /// <summary>
        /// allowedDropEffect and the result are DropEffect flags, so either can combine bits, for
        /// example Copy|Link equals 5.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(20)]
        DropEffect CanDropFilesOnContainer(DataContracts.ExecutionContext executionContext, DropEffect allowedDropEffect, ClipboardDataObject clipboardData, ItemId itemId);

        /// <summary>
        /// Takes the same arguments as CanDropFilesOnContainer, so a caller can check the effect
        /// before performing the drop.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(21)]
        CommandResult DropFilesOnContainer(DataContracts.ExecutionContext executionContext, DropEffect allowedDropEffect, ClipboardDataObject clipboardData, ItemId container);

        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(22)]
        void OpenItemFromData(DataContracts.ExecutionContext executionContext, ExternalDataObject dataObject);

        /// <summary>
        /// Names the closing process by its integer id and gives the file path as a plain string
        /// rather than an ItemId.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(23)]
        void FileClosedWithinRunningProcess(DataContracts.ExecutionContext executionContext, int processId, string closedFilePath);

        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(24)]
        IEnumerable<TranslationResult> TranslateItem(DataContracts.ExecutionContext ctx, IEnumerable<TranslationItem> items);

        /// <summary>
        /// Locks a single item; the LockResponse covers cases such as another user holding the lock
        /// or locking being unsupported.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(25)]
        LockResponse LockFile(DataContracts.ExecutionContext executionContext, ItemId itemId);

        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(26)]
        LockResponse UnlockFile(DataContracts.ExecutionContext executionContext, ItemId itemId);

        /// <summary>
        /// Checks many items at once, while LockFile and UnlockFile act on one item each.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(27)]
        LockStatusResponse GetLockStatus(DataContracts.ExecutionContext executionContext, IEnumerable<ItemId> itemIds);

        /// <summary>
        /// Returns one Item for the folder at path under parentFolder, creating it when needed.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(28)]
        Item GetOrCreateFolder(DataContracts.ExecutionContext executionContext, ItemId parentFolder, string path);

        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(29)]
        CommandResult DeleteItems(DataContracts.ExecutionContext executionContext, IEnumerable<ItemId> itemIds);

        /// <summary>
        /// shouldBeLocked picks between locking and unlocking; the call returns nothing, so no lock
        /// outcome comes back to the caller.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(30)]
        void QueueSyncAndSetLockStatus(DataContracts.ExecutionContext executionContext, ItemId targetItem, bool shouldBeLocked);
    }
}
