/*
 * Declares the WCF request-reply service contract that a desktop client uses to browse data
 * sources and items, read properties, sync, download, delete, run commands, handle drag-and-drop
 * and lock or unlock files. Every operation except Discover and Exit takes an ExecutionContext as
 * its first parameter. Items are addressed by ItemId, and data sources by a Guid. Each operation
 * declares the same two typed faults and carries a distinct OperationIndex; the index values are
 * not contiguous.
 */
namespace Melvitia.Server.Services.DesktopConnectorService.v6
{
    using Melvitia.Server.Core.Utils; // OperationIndexAttribute
    using System;
    using System.Collections.Generic; //IEnumerable
    using System.ServiceModel;

    /// <summary>
    /// The contract has no access modifier, so it is internal. It uses the same namespace URI as
    /// the enums in DataContracts, and WCF builds action and message names from it, so changing one
    /// side alone breaks wire compatibility.
    /// </summary>
    [ServiceContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v6")]
    interface IDesktopConnectorService
    {
        /// <summary>
        /// Every operation may fault with either ProviderFault or MelvitiaFault; callers must handle
        /// both typed faults as well as ordinary communication errors.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(0)]
        void Discover();

        /// <summary>
        /// IsOneWay is left at its default of false, so even void operations like Exit are
        /// request-reply: the caller waits for the reply, and a fault still reaches it.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(2)]
        void Exit();

        /// <summary>
        /// Returns the data source instances. GetAvailablePropertyDefinitions,
        /// GetDefaultActivePropertyDefinitions and GetItemsByPaths take a data source instance Guid
        /// instead of an ItemId.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(3)]
        IEnumerable<DataContracts.DataSourceInstance> GetDataSources(DataContracts.ExecutionContext executionContext);

        /// <summary>
        /// ChildOptions starts at 1 (ContainersOnly = 1, All = 2), so a default-initialized value
        /// of 0 names neither option and must be set explicitly.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(5)]
        IEnumerable<DataContracts.Item> GetChildren(DataContracts.ExecutionContext executionContext, DataContracts.ItemId parentContainerId, DataContracts.ChildOptions childOptions);

        /// <summary>
        /// The context parameter is named context here but executionContext elsewhere. WCF uses
        /// parameter names as message element names, so renaming any parameter changes the wire
        /// format.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(6)]
        IEnumerable<DataContracts.PropertyDefinition> GetAvailablePropertyDefinitions(DataContracts.ExecutionContext context, Guid dataSourceInstanceId);

        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(7)]
        IEnumerable<DataContracts.PropertyDefinition> GetDefaultActivePropertyDefinitions(DataContracts.ExecutionContext executionContext, Guid dataSourceInstanceId);

        /// <summary>
        /// Takes arrays of item ids and property definition ids, so values for many items and
        /// properties come back together in one PropertyValues reply.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(8)]
        DataContracts.PropertyValues GetProperties(DataContracts.ExecutionContext executionContext, DataContracts.ItemId[] itemIds, string[] propertyDefinitionIds, DataContracts.PropertySettings settings);

        /// <summary>
        /// Resolves all paths within the single data source given by the Guid. It returns an array,
        /// while most other multi-item lookups return IEnumerable.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(9)]
        DataContracts.Item[] GetItemsByPaths(DataContracts.ExecutionContext executionContext, Guid dataSourceInstanceId, IEnumerable<string> paths);

        /// <summary>
        /// Takes permanent id strings and returns items, while GetPermanentIds goes the other way,
        /// from ItemIds to permanent ids.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(10)]
        IEnumerable<DataContracts.ItemWithPermanentId> GetItemsByPermanentIds(DataContracts.ExecutionContext executionContext, IEnumerable<String> permanentIds);

        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(11)]
        IEnumerable<DataContracts.ItemIdWithPermanentId> GetPermanentIds(DataContracts.ExecutionContext executionContext, IEnumerable<DataContracts.ItemId> itemIds);

        /// <summary>
        /// Takes a string array of full paths, not an IEnumerable like the other path and id
        /// lookups.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(12)]
        IEnumerable<DataContracts.ItemWithWorkspace> GetItemsByWorkspacePaths(DataContracts.ExecutionContext executionContext, string[] fullPathToWorkspaceItem);

        /// <summary>
        /// Returns nothing, so the caller gets no per-item outcome. SyncFiles, by contrast, returns
        /// a CommandResult.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(13)]
        void SyncOnNextOpen(DataContracts.ExecutionContext executionContext, DataContracts.ItemId[] itemsIdsToSync);

        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(14)]
        DataContracts.CommandResult SyncFiles(DataContracts.ExecutionContext executionContext, IEnumerable<DataContracts.ItemId> itemIds);

        /// <summary>
        /// Both this and GetRootNodeCommands take a CommandContext and return Command objects,
        /// which are the type ExecuteCommand accepts.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(17)]
        IEnumerable<DataContracts.Command> GetCommands(DataContracts.ExecutionContext executionContext, DataContracts.CommandContext commandContext);

        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(18)]
        IEnumerable<DataContracts.Command> GetRootNodeCommands(DataContracts.ExecutionContext executionContext, DataContracts.CommandContext commandContext);

        /// <summary>
        /// Takes both the Command and a CommandContext, so the caller passes the context again when
        /// executing.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(19)]
        DataContracts.CommandResult ExecuteCommand(DataContracts.ExecutionContext executionContext, DataContracts.Command command, DataContracts.CommandContext commandContext);

        /// <summary>
        /// DropEffect is a Flags enum (Copy = 1, Move = 2, Link = 4), so allowedDropEffect can
        /// combine bits; for example, 3 allows both Copy and Move.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(20)]
        DataContracts.DropEffect CanDropFilesOnContainer(DataContracts.ExecutionContext executionContext, DataContracts.DropEffect allowedDropEffect, DataContracts.ClipboardDataObject clipboardData, DataContracts.ItemId itemId);

        /// <summary>
        /// Same parameter shape as CanDropFilesOnContainer, but the last parameter is named
        /// container instead of itemId, which gives it a different message element name.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(21)]
        DataContracts.CommandResult DropFilesOnContainer(DataContracts.ExecutionContext executionContext, DataContracts.DropEffect allowedDropEffect, DataContracts.ClipboardDataObject clipboardData, DataContracts.ItemId container);

        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(22)]
        void OpenItemFromData(DataContracts.ExecutionContext executionContext, DataContracts.ExternalDataObject dataObject);

        /// <summary>
        /// Takes a process id and a file path rather than an ItemId, and returns nothing.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(23)]
        void FileClosedWithinRunningProcess(DataContracts.ExecutionContext executionContext, Int32 processId, string closedFilePath);


        /// <summary>
        /// Takes and returns sequences, so many items are translated in one call.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(24)]
        IEnumerable<DataContracts.TranslationResult> TranslateItem(DataContracts.ExecutionContext ctx, IEnumerable<DataContracts.TranslationItem> items);

        /// <summary>
        /// LockFile and UnlockFile act on one ItemId per call and both return a LockResponse.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(25)]
        DataContracts.LockResponse LockFile(DataContracts.ExecutionContext executionContext, DataContracts.ItemId itemId);

        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(26)]
        DataContracts.LockResponse UnlockFile(DataContracts.ExecutionContext executionContext, DataContracts.ItemId itemId);

        /// <summary>
        /// Unlike LockFile, this takes many ItemIds in one call but returns a single
        /// LockStatusResponse.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(27)]
        DataContracts.LockStatusResponse GetLockStatus(DataContracts.ExecutionContext executionContext, IEnumerable<DataContracts.ItemId> itemIds);

        /// <summary>
        /// Returns one Item for the given parent folder and path string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(28)]
        DataContracts.Item GetOrCreateFolder(DataContracts.ExecutionContext executionContext, DataContracts.ItemId parentFolder, string path);

        /// <summary>
        /// Deletes many items in one call and reports through a single CommandResult.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(29)]
        DataContracts.CommandResult DeleteItems(DataContracts.ExecutionContext executionContext, IEnumerable<DataContracts.ItemId> itemIds);

        /// <summary>
        /// Returns nothing. The bool chooses between setting the item locked or unlocked.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(30)]
        void QueueSyncAndSetLockStatus(DataContracts.ExecutionContext executionContext, DataContracts.ItemId targetItem, bool shouldBeLocked);

        /// <summary>
        /// Like SyncFiles and DeleteItems, takes a sequence of ItemIds and returns one
        /// CommandResult.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(31)]
        DataContracts.CommandResult Download(DataContracts.ExecutionContext executionContext, IEnumerable<DataContracts.ItemId> itemIds);

        /// <summary>
        /// Has the same signature as LockFile, but a different operation and index.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(32)]
        DataContracts.LockResponse LockIfNoActionsPending(DataContracts.ExecutionContext executionContext, DataContracts.ItemId itemId);

        /// <summary>
        /// Has the same signature as UnlockFile. Its index, 33, is the highest in the contract.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DataContracts.ProviderFault))]
        [FaultContract(typeof(DataContracts.MelvitiaFault))]
        [OperationIndex(33)]
        DataContracts.LockResponse UnlockIfNoActionsPending(DataContracts.ExecutionContext executionContext, DataContracts.ItemId itemId);
    }
}
