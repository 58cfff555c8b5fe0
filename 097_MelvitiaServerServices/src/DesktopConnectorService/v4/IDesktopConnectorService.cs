/*
 * Defines the WCF service contract of the desktop connector, covering data sources, child items,
 * property definitions and values, path and permanent-id lookups, commands, drag and drop,
 * syncing, locking, folder creation and deletion. Each operation carries an OperationIndex value
 * that is unique across the interface and skips 1, 4, 15 and 16. Each also declares MelvitiaFault
 * and ProviderFault as its typed faults. Every operation except Discover and Exit takes a
 * DataContracts.ExecutionContext first, and item-level calls name items by ItemId.
 */
namespace Melvitia.Server.Services.DesktopConnectorService.v4
{
    using Melvitia.Server.Core.Utils;
    using Melvitia.Server.Services.DesktopConnectorService.v4.DataContracts;
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;

    [ServiceContract(Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v4")]
    internal interface IDesktopConnectorService
    {
        /// <summary>
        /// Used to query if the service is connected to the Melvitia server.
        /// </summary>
        [OperationContract, OperationIndex(0), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        void Discover();

        /// <summary>
        /// Exit MelviTia Connector
        /// </summary>
        [OperationContract, OperationIndex(2), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        void Exit();

        /// <summary>
        /// Gets the UI information of the data sources.
        /// </summary>
        /// <param name="executionContext">The execution context of the call.</param>
        /// <returns>The sources.</returns>
        [OperationContract, OperationIndex(3), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        IEnumerable<DataSourceInstance> GetDataSources(DataContracts.ExecutionContext executionContext);

        /// <summary>
        /// childOptions is the ChildOptions filter, ContainersOnly or All. A value of 0 names
        /// neither member.
        /// </summary>
        [OperationContract, OperationIndex(5), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        IEnumerable<Item> GetChildren(DataContracts.ExecutionContext executionContext, ItemId parentContainerId, ChildOptions childOptions);

        /// <summary>
        /// Takes the same data source instance id as GetDefaultActivePropertyDefinitions below. Its
        /// context parameter is named context rather than executionContext.
        /// </summary>
        [OperationContract, OperationIndex(6), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        IEnumerable<PropertyDefinition> GetAvailablePropertyDefinitions(DataContracts.ExecutionContext context, Guid dataSourceInstanceId);

        [OperationContract, OperationIndex(7), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        IEnumerable<PropertyDefinition> GetDefaultActivePropertyDefinitions(DataContracts.ExecutionContext executionContext, Guid dataSourceInstanceId);

        /// <summary>
        /// itemIds and propertyDefinitionIds are separate arrays, passed with settings, and all of
        /// them feed one PropertyValues result rather than one result per item.
        /// </summary>
        [OperationContract, OperationIndex(8), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        PropertyValues GetProperties(DataContracts.ExecutionContext executionContext, ItemId[] itemIds,
            string[] propertyDefinitionIds, PropertySettings settings);

        /// <summary>
        /// Paths are resolved within the single data source instance given by dataSourceInstanceId,
        /// whereas GetItemsByPermanentIds takes no instance id. The result is an Item array.
        /// </summary>
        [OperationContract, OperationIndex(9), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        Item[] GetItemsByPaths(DataContracts.ExecutionContext executionContext, Guid dataSourceInstanceId, IEnumerable<string> paths);

        [OperationContract, OperationIndex(10), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        IEnumerable<ItemWithPermanentId> GetItemsByPermanentIds(DataContracts.ExecutionContext executionContext, IEnumerable<string> permanentIds);

        /// <summary>
        /// Goes from ItemIds to ItemIdWithPermanentId entries, the reverse direction of
        /// GetItemsByPermanentIds.
        /// </summary>
        [OperationContract, OperationIndex(11), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        IEnumerable<ItemIdWithPermanentId> GetPermanentIds(DataContracts.ExecutionContext executionContext, IEnumerable<ItemId> itemIds);

        /// <summary>
        /// Takes full workspace paths as a string array and returns ItemWithWorkspace entries
        /// rather than plain Items.
        /// </summary>
        [OperationContract, OperationIndex(12), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        IEnumerable<ItemWithWorkspace> GetItemsByWorkspacePaths(DataContracts.ExecutionContext executionContext, string[] fullPathToWorkspaceItem);

        /// <summary>
        /// Returns void, so the caller gets no outcome back, unlike SyncFiles below, which returns
        /// a CommandResult.
        /// </summary>
        [OperationContract, OperationIndex(13), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        void SyncOnNextOpen(DataContracts.ExecutionContext executionContext, ItemId[] itemsIdsToSync);

        /// <summary>
        /// Forcing immediate synchrinization of download/upload given files and folders
        /// </summary>
        [OperationContract, OperationIndex(14), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        CommandResult SyncFiles(DataContracts.ExecutionContext executionContext, IEnumerable<ItemId> itemIds);

        /// <summary>
        /// Gets the commands associated with a container or file.
        /// </summary>
        [OperationContract, OperationIndex(17), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        IEnumerable<Command> GetCommands(DataContracts.ExecutionContext executionContext, CommandContext commandContext);

        /// <summary>
        /// Same parameter and return types as GetCommands: a CommandContext in and Command entries
        /// out.
        /// </summary>
        [OperationContract, OperationIndex(18), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        IEnumerable<Command> GetRootNodeCommands(DataContracts.ExecutionContext executionContext, CommandContext commandContext);

        /// <summary>
        /// Takes a Command, the type returned by GetCommands and GetRootNodeCommands, together with
        /// the CommandContext it applies to.
        /// </summary>
        [OperationContract, OperationIndex(19), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        CommandResult ExecuteCommand(DataContracts.ExecutionContext executionContext, Command command, CommandContext commandContext);

        /// <summary>
        /// allowedDropEffect and the return value are both DropEffect flags. Either can combine
        /// bits, for example Copy | Move is 3, and None is 0.
        /// </summary>
        [OperationContract, OperationIndex(20), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        DropEffect CanDropFilesOnContainer(DataContracts.ExecutionContext executionContext, DropEffect allowedDropEffect, ClipboardDataObject clipboardData, ItemId itemId);

        /// <summary>
        /// Takes the same inputs as CanDropFilesOnContainer, with the target named container, but
        /// returns a CommandResult instead of a DropEffect.
        /// </summary>
        [OperationContract, OperationIndex(21), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        CommandResult DropFilesOnContainer(DataContracts.ExecutionContext executionContext, DropEffect allowedDropEffect, ClipboardDataObject clipboardData, ItemId container);

        [OperationContract, OperationIndex(22), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        void OpenItemFromData(DataContracts.ExecutionContext executionContext, ExternalDataObject dataObject);

        /// <summary>
        /// Names the process by its integer id and the file by a path string, not by ItemId.
        /// </summary>
        [OperationContract, OperationIndex(23), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        void FileClosedWithinRunningProcess(DataContracts.ExecutionContext executionContext, int processId, string closedFilePath);

        /// <summary>
        /// The context parameter is named ctx here. WCF uses parameter names as message element
        /// names, so renaming any parameter in this interface changes the contract on the wire.
        /// </summary>
        [OperationContract, OperationIndex(24), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        IEnumerable<TranslationResult> TranslateItem(DataContracts.ExecutionContext ctx, IEnumerable<TranslationItem> items);

        /// <summary>
        /// LockFile and UnlockFile share one shape: a single ItemId in and a LockResponse out.
        /// </summary>
        [OperationContract, OperationIndex(25), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        LockResponse LockFile(DataContracts.ExecutionContext executionContext, ItemId itemId);

        [OperationContract, OperationIndex(26), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        LockResponse UnlockFile(DataContracts.ExecutionContext executionContext, ItemId itemId);

        /// <summary>
        /// Unlike lock and unlock, takes many ItemIds at once and returns one LockStatusResponse
        /// for all of them.
        /// </summary>
        [OperationContract, OperationIndex(27), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        LockStatusResponse GetLockStatus(DataContracts.ExecutionContext executionContext, IEnumerable<ItemId> itemIds);

        /// <summary>
        /// Takes a parent folder ItemId and a path string and returns an Item.
        /// </summary>
        [OperationContract, OperationIndex(28), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        Item GetOrCreateFolder(DataContracts.ExecutionContext executionContext, ItemId parentFolder, string path);

        /// <summary>
        /// Returns one CommandResult for the whole set of itemIds, not one per item.
        /// </summary>
        [OperationContract, OperationIndex(29), FaultContract(typeof(MelvitiaFault)), FaultContract(typeof(ProviderFault))]
        CommandResult DeleteItems(DataContracts.ExecutionContext executionContext, IEnumerable<ItemId> itemIds);
    }
}
