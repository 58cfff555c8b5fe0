using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvitia.Server.Core.Providers;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    /// <summary>
    /// What the server core itself (pending tasks, automation, shell notifications) asks of the
    /// desktop connector service, beyond its public contract.
    /// </summary>
    internal interface IDesktopConnectorServiceInternal : IDesktopConnectorService
    {
        void AddEmptyFoldersPhase2(CoreExecutionContext coreExecutionContext, ICoreProvider destinationProvider, IEnumerable<string> relativePathOfEmptyFoldersToCopy);

        void AddFilesToMelvitiaFromExplorerPhase2(CoreExecutionContext coreExecutionContext, ICoreProvider destinationProvider, string relativePathOfDestinationContainer, IEnumerable<string> relativePathOfWorkspaceItems, AddFilesToMelvitiaFromExplorerPhase2Strategy addFilesStrategy);

        void ClearPUL(ExecutionContext executionContext);

        CommandResult ConvertProviderResultsToComandResult(ExecutionContext executionContext, CoreCommandResult providerResult, CoreItem containerItem, ICoreProvider provider, bool sendShellNotifications);

        IEnumerable<CoreItem> CoreItemsFromIds(ExecutionContext executionContext, IEnumerable<ItemId> ids);

        void CreateDriveSilently(ExecutionContext executionContext, Guid dataSourceDefinitionId, string driveName, string workspaceLocation, IEnumerable<KeyValueProperty> properties);

        void ExecuteCommandReplay(ExecutionContext context, Command command, CommandContext commandContext);

        void FireItemsCreatedEvent(IEnumerable<Item> items, Guid providerId);

        void FireItemsCreatedEvent(IEnumerable<string> relativePaths, Guid providerId);

        void FireItemsUpdatedEvent(IEnumerable<Item> items, Guid providerId);

        void FireItemsUpdatedEvent(IEnumerable<string> relativePaths, Guid providerId);

        IEnumerable<CloudReferenceResult> GetCloudReferences(ExecutionContext context, ItemId parentFile);

        IEnumerable<CoreTrayMenuItem> GetCustomMenusFromProviders();

        string GetDataSourceSetId(ExecutionContext executionContext);

        IDictionary<string, Item> GetItemMapByPathsLegacy(CoreExecutionContext executionContext, Guid dataSourceInstanceId, IEnumerable<string> paths);

        Item[] GetItemsByPaths(CoreExecutionContext executionContext, Guid dataSourceInstanceId, IEnumerable<string> paths);

        Common.Utilities.Process.ProcessData GetProcessInformation(int processId);

        ICoreProvider GetProviderById(Guid dataSourceId);

        ICoreProvider GetProviderByIdOrNull(Guid dataSourceId);

        ICoreProvider GetProviderByWorkspaceFullPath(string fullPathInWorkspace);

        CoreThumbnail GetThumbnailLegacy(ExecutionContext context, Guid dataSourceInstanceId, ItemId itemId, uint maximumSizeInPixels);

        Task GoOffline(ExecutionContext executionContext, bool forced, string reason);

        Task GoOnlineAsync(ExecutionContext executionContext);

        void OnLoggedIn();

        void OnLoggedOut();

        void PrepareItemForOpen(ExecutionContext executionContext, CoreItem item);

        void PrepareItemForOpen(ExecutionContext executionContext, IEnumerable<CoreItem> items);

        bool ProviderExists(Guid datasourceId);

        void ReceiveConnectivityStateChangedEvents(EventHandler<ConnectivityStateChangedEventArgs> connectivityStateChanged);

        void RefreshFixedDrives();

        void RefreshFixedDrives(bool manualRefresh);

        void SetInitializationStatus(bool isInitialized);

        void Shutdown(bool sessionEnding);

        void StopReceivingConnectivityStateChangedEvents(EventHandler<ConnectivityStateChangedEventArgs> connectivityStateChanged);

        CommandResult Upload(ExecutionContext context, Guid dataSourceInstanceId, ItemId container, string path, ItemId[] children, ItemId[] circularReferencesToUploadedItem);
    }
}
