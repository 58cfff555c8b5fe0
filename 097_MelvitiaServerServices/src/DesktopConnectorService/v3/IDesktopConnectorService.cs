/*
 * Declares the version 3 WCF service contract. Its operations exchange the v3 data contracts and
 * enums under the same XML namespace those contracts use. Every operation except Discover and Exit
 * takes an ExecutionContext first. The operations cover data sources and item browsing, property
 * lookup, permanent-id and workspace-path resolution, sync, commands, drag-and-drop, and
 * translation. Each operation carries an OperationIndex and the same two fault contracts.
 */
using Melvitia.Server.Core.Utils;
using Melvitia.Server.Services.DesktopConnectorService.v3.DataContracts;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Melvitia.Server.Services.DesktopConnectorService.v3
{

    /// <summary>
    /// This namespace matches the one on the data contracts. Changing it changes the XML names of
    /// every message on the wire.
    /// </summary>
    [ServiceContract( Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v3" )]
    internal interface IDesktopConnectorService
    {
        /// <summary>
        /// Each operation declares ProviderFault and MelvitiaFault, so only those typed faults reach
        /// the client as declared faults.
        /// </summary>
        [OperationContract, OperationIndex( 0 )]
        [FaultContract( typeof( ProviderFault ) )]
        [FaultContract( typeof( MelvitiaFault ) )]
        void Discover();

        /// <summary>
        /// Takes no ExecutionContext, so it carries no per-call context, unlike every operation
        /// after it.
        /// </summary>
        [OperationContract, OperationIndex( 2 )]
        [FaultContract( typeof( ProviderFault ) )]
        [FaultContract( typeof( MelvitiaFault ) )]
        void Exit();

        /// <summary>
        /// The Guid dataSourceInstanceId taken by several later operations picks one of the data
        /// sources returned here.
        /// </summary>
        [OperationContract, OperationIndex( 3 )]
        [FaultContract( typeof( ProviderFault ) )]
        [FaultContract( typeof( MelvitiaFault ) )]
        IEnumerable<DataSourceInstance> GetDataSources( ExecutionContext executionContext );

        /// <summary>
        /// childOptions is ContainersOnly (1) or All (2). A value of 0 matches neither member.
        /// </summary>
        [OperationContract, OperationIndex( 5 )]
        [FaultContract( typeof( ProviderFault ) )]
        [FaultContract( typeof( MelvitiaFault ) )]
        IEnumerable<Item> GetChildren(
            ExecutionContext executionContext,
            ItemId parentContainerId,
            ChildOptions childOptions );

        /// <summary>
        /// Its first parameter is named context, not executionContext. WCF writes parameter names
        /// into the message, so renaming it changes the wire shape.
        /// </summary>
        [OperationContract, OperationIndex( 6 )]
        [FaultContract( typeof( ProviderFault ) )]
        [FaultContract( typeof( MelvitiaFault ) )]
        IEnumerable<PropertyDefinition> GetAvailablePropertyDefinitions(
            ExecutionContext context,
            Guid dataSourceInstanceId );

        /// <summary>
        /// Has the same parameters as GetAvailablePropertyDefinitions. The two differ only in which
        /// definitions the service returns.
        /// </summary>
        [OperationContract, OperationIndex( 7 )]
        [FaultContract( typeof( ProviderFault ) )]
        [FaultContract( typeof( MelvitiaFault ) )]
        IEnumerable<PropertyDefinition> GetDefaultActivePropertyDefinitions(
            ExecutionContext executionContext,
            Guid dataSourceInstanceId );

        /// <summary>
        /// Takes arrays of item ids and property-definition ids together and returns a single
        /// PropertyValues for all of them, shaped by settings.
        /// </summary>
        [OperationContract, OperationIndex( 8 )]
        [FaultContract( typeof( ProviderFault ) )]
        [FaultContract( typeof( MelvitiaFault ) )]
        PropertyValues GetProperties(
            ExecutionContext executionContext,
            ItemId[] itemIds,
            string[] propertyDefinitionIds,
            PropertySettings settings );

        /// <summary>
        /// Resolves paths within one data source and returns an array rather than a sequence.
        /// </summary>
        [OperationContract, OperationIndex( 9 )]
        [FaultContract( typeof( ProviderFault ) )]
        [FaultContract( typeof( MelvitiaFault ) )]
        Item[] GetItemsByPaths(
            ExecutionContext executionContext,
            Guid dataSourceInstanceId,
            IEnumerable<string> paths );

        /// <summary>
        /// The reverse of GetPermanentIds below: permanent id strings go in and items paired with
        /// their permanent id come out.
        /// </summary>
        [OperationContract, OperationIndex( 10 )]
        [FaultContract( typeof( ProviderFault ) )]
        [FaultContract( typeof( MelvitiaFault ) )]
        IEnumerable<ItemWithPermanentId> GetItemsByPermanentIds(
            ExecutionContext executionContext,
            IEnumerable<string> permanentIds );

        [OperationContract, OperationIndex( 11 )]
        [FaultContract( typeof( ProviderFault ) )]
        [FaultContract( typeof( MelvitiaFault ) )]
        IEnumerable<ItemIdWithPermanentId> GetPermanentIds(
            ExecutionContext executionContext,
            IEnumerable<ItemId> itemIds );

        /// <summary>
        /// Takes full workspace paths as a string array and returns items paired with their
        /// workspace.
        /// </summary>
        [OperationContract, OperationIndex( 12 )]
        [FaultContract( typeof( ProviderFault ) )]
        [FaultContract( typeof( MelvitiaFault ) )]
        IEnumerable<ItemWithWorkspace> GetItemsByWorkspacePaths(
            ExecutionContext executionContext,
            string[] fullPathToWorkspaceItem );

        /// <summary>
        /// Returns nothing, while SyncFiles below reports a CommandResult. A caller of this
        /// operation gets no status back.
        /// </summary>
        [OperationContract, OperationIndex( 13 )]
        [FaultContract( typeof( ProviderFault ) )]
        [FaultContract( typeof( MelvitiaFault ) )]
        void SyncOnNextOpen(
            ExecutionContext executionContext,
            ItemId[] itemsIdsToSync );

        [OperationContract, OperationIndex( 14 )]
        [FaultContract( typeof( ProviderFault ) )]
        [FaultContract( typeof( MelvitiaFault ) )]
        CommandResult SyncFiles(
            ExecutionContext executionContext,
            IEnumerable<ItemId> itemIds );

        /// <summary>
        /// Has the same parameters as GetRootNodeCommands. A Command returned by either is of the
        /// type ExecuteCommand takes, together with a CommandContext.
        /// </summary>
        [OperationContract, OperationIndex( 17 )]
        [FaultContract( typeof( ProviderFault ) )]
        [FaultContract( typeof( MelvitiaFault ) )]
        IEnumerable<Command> GetCommands(
            ExecutionContext executionContext,
            CommandContext commandContext );

        [OperationContract, OperationIndex( 18 )]
        [FaultContract( typeof( ProviderFault ) )]
        [FaultContract( typeof( MelvitiaFault ) )]
        IEnumerable<Command> GetRootNodeCommands(
            ExecutionContext executionContext,
            CommandContext commandContext );

        [OperationContract, OperationIndex( 19 )]
        [FaultContract( typeof( ProviderFault ) )]
        [FaultContract( typeof( MelvitiaFault ) )]
        CommandResult ExecuteCommand(
            ExecutionContext executionContext,
            Command command,
            CommandContext commandContext );

        /// <summary>
        /// allowedDropEffect is a flags value, for example Copy | Link is 5. The returned
        /// DropEffect is flags as well, with None (0) having no bits set.
        /// </summary>
        [OperationContract, OperationIndex( 20 )]
        [FaultContract( typeof( ProviderFault ) )]
        [FaultContract( typeof( MelvitiaFault ) )]
        DropEffect CanDropFilesOnContainer(
            ExecutionContext executionContext,
            DropEffect allowedDropEffect,
            ClipboardDataObject clipboardData,
            ItemId itemId );

        /// <summary>
        /// Takes the same inputs as CanDropFilesOnContainer, with the target named container, but
        /// returns a CommandResult instead of a DropEffect.
        /// </summary>
        [OperationContract, OperationIndex( 21 )]
        [FaultContract( typeof( ProviderFault ) )]
        [FaultContract( typeof( MelvitiaFault ) )]
        CommandResult DropFilesOnContainer(
            ExecutionContext executionContext,
            DropEffect allowedDropEffect,
            ClipboardDataObject clipboardData,
            ItemId container );

        [OperationContract, OperationIndex( 22 )]
        [FaultContract( typeof( ProviderFault ) )]
        [FaultContract( typeof( MelvitiaFault ) )]
        void OpenItemFromData(
            ExecutionContext executionContext,
            ExternalDataObject dataObject );

        /// <summary>
        /// Names the process by its integer id and the closed file by its path string.
        /// </summary>
        [OperationContract, OperationIndex( 23 )]
        [FaultContract( typeof( ProviderFault ) )]
        [FaultContract( typeof( MelvitiaFault ) )]
        void FileClosedWithinRunningProcess(
            ExecutionContext executionContext,
            int processId,
            string closedFilePath );

        /// <summary>
        /// Each TranslationItem converts to the tip model through toTip. Each returned
        /// TranslationResult carries an ItemId, a LocalPath and a Result.
        /// </summary>
        [OperationContract, OperationIndex( 24 )]
        [FaultContract( typeof( ProviderFault ) )]
        [FaultContract( typeof( MelvitiaFault ) )]
        IEnumerable<TranslationResult> TranslateItem(
            ExecutionContext ctx,
            IEnumerable<TranslationItem> items );

    }

}
