using System;
using System.Collections.Generic;
using Autodesk.Common.IO;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DataContracts;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    /// <summary>
    /// The desktop connector's own service, which the versioned web services (097) and the tray call.
    /// </summary>
    public interface IDesktopConnectorService
    {
        DropEffect CanDropFilesOnContainer(ExecutionContext context, DropEffect allowedDropEffect, ClipboardDataObject clipboardData, ItemId container);

        CommandResult DeleteItems(ExecutionContext executionContext, IEnumerable<ItemId> itemIds);

        event EventHandler<DirectoryUpdatedEventArgs> DirectoryUpdated;

        void Discover();

        CommandResult Download(ExecutionContext executionContext, IEnumerable<ItemId> itemIds);

        CommandResult DropFilesOnContainer(ExecutionContext executionContext, DropEffect allowedDropEffect, ClipboardDataObject clipboardData, ItemId container);

        CommandResult ExecuteCommand(ExecutionContext context, Command command, CommandContext commandContext);

        CommandResult ExecuteDropCommand(ExecutionContext context, Command command, ClipboardDataObject clipboardData, ItemId container);

        CommandResult ExecuteDropCommandWithMoveEffect(ExecutionContext context, Command command, ClipboardDataObject clipboardData, ItemId container, bool moveFiles);

        void Exit();

        void FileClosedWithinRunningProcess(ExecutionContext executionContext, int processId, string closedFilePath);

        IEnumerable<PropertyDefinition> GetAvailablePropertyDefinitions(ExecutionContext context, Guid dataSourceInstanceId);

        IEnumerable<Item> GetChildren(ExecutionContext executionContext, ItemId parentContainerId, ChildOptions childOptions);

        IEnumerable<Command> GetCommands(ExecutionContext executionContext, CommandContext commandContext);

        IEnumerable<DataSourceInstance> GetDataSources(ExecutionContext executionContext);

        IEnumerable<PropertyDefinition> GetDefaultActivePropertyDefinitions(ExecutionContext executionContext, Guid dataSourceInstanceId);

        DesktopConnectorInfo GetDesktopConnectorInfo();

        IEnumerable<PropertyDefinition> GetDetailsPanelPropertyDefinitions(ExecutionContext executionContext, Guid dataSourceInstanceId);

        IEnumerable<Command> GetDropCommands(ExecutionContext commandContext, ClipboardDataObject clipboardData, ItemId container);

        string GetInventorProjectFileForFilesInThisFolder(ExecutionContext executionContext, ItemId itemId);

        FilePath GetInventorProjectFromWorkspacePaths(FilePath path);

        IEnumerable<ForgeIdToItemResult> GetItemsByForgeId(ExecutionContext executionContext, Guid driveId, IEnumerable<ForgeId> forgeIds);

        Item[] GetItemsByPaths(ExecutionContext executionContext, Guid dataSourceInstanceId, IEnumerable<string> paths);

        IEnumerable<ItemWithPermanentId> GetItemsByPermanentIds(ExecutionContext executionContext, IEnumerable<string> permanentIds);

        IEnumerable<ServerIdToItemResult> GetItemsByServerId(ExecutionContext executionContext, Guid driveId, IEnumerable<ServerId> serverIds);

        IEnumerable<ItemWithWorkspace> GetItemsByWorkspacePaths(ExecutionContext executionContext, string[] fullPathToWorkspaceItems);

        IEnumerable<LocalReferenceResult> GetLocalFileReferences(ExecutionContext context, ItemId parentFile);

        IEnumerable<ItemLocalState> GetLocalState(ExecutionContext executionContext, IEnumerable<ItemId> itemIds);

        LockStatusResponse GetLockStatus(ExecutionContext executionContext, IEnumerable<ItemId> itemIds);

        Item GetOrCreateFolder(ExecutionContext executionContext, ItemId parentFolder, string path);

        IEnumerable<ItemIdWithPermanentId> GetPermanentIds(ExecutionContext executionContext, IEnumerable<ItemId> itemIds);

        ProjectsResponse GetProjects(ExecutionContext executionContext, Guid? driveId = null);

        PropertyValues GetProperties(ExecutionContext context, ItemId[] itemIds, string[] propertyDefinitionIds, PropertySettings settings);

        IEnumerable<ReferencedItem> GetReferences(ExecutionContext executionContext, ItemId parentId);

        IEnumerable<Command> GetRootNodeCommands(ExecutionContext executionContext, CommandContext commandContext);

        IEnumerable<Subscription> GetSubscriptions(ExecutionContext executionContext);

        byte[] GetThumbnailBytes(ExecutionContext executionContext, ItemId itemId, int size);

        byte[] GetThumbnailBytesLegacy(ExecutionContext context, Guid dataSourceInstanceId, ItemId itemId, int maximumSizeInPixels);

        IEnumerable<PropertyDefinition> GetTooltipPropertyDefinitions(ExecutionContext executionContext, Guid dataSourceInstanceId);

        string GetVersion();

        event EventHandler<ItemRelativePathsEventArgs> ItemsCreated;

        event EventHandler<ItemRelativePathsEventArgs> ItemsDeleted;

        event EventHandler<ItemRelativePathsEventArgs> ItemsUpdated;

        LockResponse LockFile(ExecutionContext executionContext, ItemId itemId);

        LockResponse LockIfNoActionsPending(ExecutionContext executionContext, ItemId itemId);

        ModifySubscriptionsResult ModifySubscriptions(ExecutionContext executionContext, IEnumerable<string> projectIdsToSubscribe, IEnumerable<string> subscriptionUniqueIdsToUnsubscribe);

        void OpenFusionDesignCommand(ExecutionContext executionContext, ExternalDataObject externalData);

        void OpenItemFromData(ExecutionContext executionContext, ExternalDataObject externalDataObject);

        void PrepareItemForOpen(ExecutionContext executionContext, Guid dataSourceInstanceId, string relativePath);

        void QueueSyncAndSetLockStatus(ExecutionContext executionContext, ItemId targetItem, bool shouldBeLocked);

        CommandResult Rename(ExecutionContext executionContext, ItemId itemToRename, string newName, bool allowOpenFileOverride = false);

        DesktopConnectorWebServiceInfo StartWebService(ExecutionContext executionContext, Type iDesktopConnectorServiceType, object iDesktopConnectorService);

        CommandResult SyncFiles(ExecutionContext executionContext, IEnumerable<ItemId> itemIds);

        void SyncOnNextOpen(ExecutionContext executionContext, ItemId[] itemsIdsToSync);

        IEnumerable<TranslationResult> TranslateItem(ExecutionContext executionContext, IEnumerable<TranslationItem> items);

        LockResponse UnlockFile(ExecutionContext executionContext, ItemId itemId);

        LockResponse UnlockIfNoActionsPending(ExecutionContext executionContext, ItemId itemId);

        bool ValidateExternalProcess(int processID);
    }
}
