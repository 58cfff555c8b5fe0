/*
 * Declares the service contract through which clients list data sources and items, read
 * properties, resolve paths and permanent ids, sync files, run commands, handle drag-and-drop and
 * request translations. Each operation carries an OperationIndex, and the indices skip 1, 4, 15
 * and 16, so they do not match declaration positions. Every operation except Discover and Exit
 * takes an ExecutionContext first. Results flow back as the data contracts in the DataContracts
 * namespace, which share this contract's XML namespace.
 */
namespace Melvitia.Server.Services.AutodeskDriveService.v2
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;

    using Melvitia.Server.Core.Utils;
    using Melvitia.Server.Services.AutodeskDriveService.v2.DataContracts;

    /// <summary>
    /// The interface is internal while DropEffect is public; the contract namespace must stay equal
    /// to the data contracts' namespace for their serialized names to line up.
    /// </summary>
    [ServiceContract(Namespace = "http://schemas.autodesk.com/ws/AutodeskDriveService/v2")]
    internal interface IAutodeskDriveService
    {
        /// <summary>
        /// Every operation declares the same two fault types, so clients must handle ProviderFault
        /// and MelvitiaFault on each call.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(0)]
        void Discover();

        /// <summary>
        /// Not marked one-way, so the client still waits for a reply and can receive either
        /// declared fault.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(2)]
        void Exit();

        /// <summary>
        /// The IEnumerable return is enumerated by the serializer when the reply is written, so a
        /// lazy sequence runs at that point.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(3)]
        IEnumerable<DataSourceInstance> GetDataSources(ExecutionContext executionContext);

        /// <summary>
        ///     Gets children of an item
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(5)]
        IEnumerable<Item> GetChildren(
            ExecutionContext executionContext, ItemId parentContainerId, ChildOptions childOptions);

        /// <summary>
        ///     Gets all available property definitions for a given data source
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(6)]
        IEnumerable<PropertyDefinition> GetAvailablePropertyDefinitions(
            ExecutionContext context,
            Guid dataSourceInstanceId);

        /// <summary>
        ///     Retrieves the default set of active property definitions for a given data source
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(7)]
        IEnumerable<PropertyDefinition> GetDefaultActivePropertyDefinitions(
            ExecutionContext executionContext,
            Guid dataSourceInstanceId);

        /// <summary>
        /// Takes arrays of item ids and property definition ids together and returns one
        /// PropertyValues object rather than a sequence, so all requested values come back in a
        /// single reply.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(8)]
        PropertyValues GetProperties(
            ExecutionContext executionContext,
            ItemId[] itemIds,
            string[] propertyDefinitionIds,
            PropertySettings settings);

        /// <summary>
        /// Scoped to one data source by its Guid, unlike GetItemsByPermanentIds and
        /// GetItemsByWorkspacePaths, and returns an array instead of an IEnumerable.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(9)]
        Item[] GetItemsByPaths(
            ExecutionContext executionContext,
            Guid dataSourceInstanceId,
            IEnumerable<string> paths);

        /// <summary>
        /// Takes no data source Guid, so the caller does not narrow the lookup to one data source.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(10)]
        IEnumerable<ItemWithPermanentId> GetItemsByPermanentIds(
            ExecutionContext executionContext,
            IEnumerable<string> permanentIds);

        /// <summary>
        /// Reverse direction of GetItemsByPermanentIds: item ids go in and ItemIdWithPermanentId
        /// results come out.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(11)]
        IEnumerable<ItemIdWithPermanentId> GetPermanentIds(
            ExecutionContext executionContext,
            IEnumerable<ItemId> itemIds);

        /// <summary>
        /// Takes a string array of full workspace item paths, with no data source Guid, and returns
        /// ItemWithWorkspace results.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(12)]
        IEnumerable<ItemWithWorkspace> GetItemsByWorkspacePaths(
            ExecutionContext executionContext,
            string[] fullPathToWorkspaceItem);

        /// <summary>
        /// Returns nothing, unlike SyncFiles, so the caller learns only completion or a fault.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(13)]
        void SyncOnNextOpen(ExecutionContext executionContext, ItemId[] itemsIdsToSync);

        /// <summary>
        /// Same kind of input as SyncOnNextOpen but as an IEnumerable, with a CommandResult reply.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(14)]
        CommandResult SyncFiles(
            ExecutionContext executionContext,
            IEnumerable<ItemId> itemIds);

        /// <summary>
        /// The Command objects returned here and by GetRootNodeCommands are the type ExecuteCommand
        /// takes back together with a CommandContext.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(17)]
        IEnumerable<Command> GetCommands(
            ExecutionContext executionContext,
            CommandContext commandContext);

        /// <summary>
        /// Same parameters and return type as GetCommands, under its own operation index.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(18)]
        IEnumerable<Command> GetRootNodeCommands(
            ExecutionContext executionContext,
            CommandContext commandContext);

        /// <summary>
        /// Receives a Command plus the CommandContext it applies to and returns a CommandResult,
        /// the same reply type as SyncFiles and DropFilesOnContainer.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(19)]
        CommandResult ExecuteCommand(
            ExecutionContext executionContext,
            Command command,
            CommandContext commandContext);

        /// <summary>
        /// Query step of drag-and-drop: given the allowed DropEffect flags, clipboard data and
        /// target item, returns a DropEffect, where None (0) is the empty flag set.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(20)]
        DropEffect CanDropFilesOnContainer(
            ExecutionContext executionContext,
            DropEffect allowedDropEffect,
            ClipboardDataObject clipboardData,
            ItemId itemId);

        /// <summary>
        /// Performs the drop with the same inputs as CanDropFilesOnContainer, the target here named
        /// container, and returns a CommandResult instead of a DropEffect.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(21)]
        CommandResult DropFilesOnContainer(
            ExecutionContext executionContext,
            DropEffect allowedDropEffect,
            ClipboardDataObject clipboardData,
            ItemId container);

        /// <summary>
        /// Takes an ExternalDataObject rather than an ItemId and returns nothing.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(22)]
        void OpenItemFromData(ExecutionContext executionContext, ExternalDataObject dataObject);

        /// <summary>
        /// Reports a closed file by process id and path; being void, it gives the caller back only
        /// completion or a fault.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(23)]
        void FileClosedWithinRunningProcess(
            ExecutionContext executionContext,
            int processId,
            string closedFilePath);

        /// <summary>
        /// Accepts TranslationItem requests and returns TranslationResult replies, each carrying
        /// its own ItemId and Result code; the context parameter is named ctx here but has the same
        /// ExecutionContext type.
        /// </summary>
        [FaultContract(typeof(ProviderFault))]
        [FaultContract(typeof(MelvitiaFault))]
        [OperationContract]
        [OperationIndex(24)]
        IEnumerable<TranslationResult> TranslateItem(
            ExecutionContext ctx,
            IEnumerable<TranslationItem> items);
    }
}
