/*
 * Declares the operations a single hub exposes: browsing, folder creation, move, rename, delete,
 * upload, download, translation, properties, references, thumbnails, commands and version checks.
 * Every method takes an ExecutionContext first, except CanMoveFilesToFolder, GetRoot,
 * GetRootProjectItems, GetWipConnection and SetProjectManager. The interface is disposable. A
 * project name manager is supplied through SetProjectManager rather than through a property.
 */
using Autodesk.Common.IO;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Autodesk.Extensions;
using Melvitia.Connector.Forge.Common.Connections;
using Melvitia.Connector.Forge.Common.Settings;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Melvitia.Connector.Forge.Common
{
    public interface IHubDataSource : IDisposable
    {
        string DataSourceInstanceName { get; set; }
        IHubDetails HubDetails { get; }
        string OrganizationPrefix { get; }
        string RootId { get; }
        IServerSettings Settings { get; }

        void SetProjectManager(IProjectNameManager projectManager);
        IWipConnection GetWipConnection();

        /// <summary>
        /// Reports the verdict as a bool and the explanation through the out parameter. It takes
        /// relative path strings rather than Item objects.
        /// </summary>
        bool CanMoveFilesToFolder(IEnumerable<string> sourceRelativePath, string targetFolder, out string reason);
        Item CreateFolder(ExecutionContext executionContext, string name, Item parent);
        Item[] Delete(ExecutionContext executionContext, Item[] itemsToDelete);
        DownloadResponse Download(ExecutionContext executionContext, Item item, string filePath);
        CommandResult ExecuteCommand(ExecutionContext executionContext, string commandId, CommandContext context);
        Item[] GetChildren(ExecutionContext executionContext, Item parentItem, bool containersOnly);
        Command[] GetCommands(ExecutionContext executionContext, CommandContext context, IEnumerable<Command> currentCommands);
        GetItemFromDataResponse GetItemFromData(ExecutionContext executionContext, string data);
        Item[] GetItemsByPaths(ExecutionContext executionContext, RelativePath[] paths);
        Item[] GetItemsByPermanentUrns(ExecutionContext executionContext, ICollection<Urn> lineageUrns);
        Item GetOrCreateFolder(ExecutionContext executionContext, FolderRelativePath path);
        GetPropertyValuesResponse GetPropertiesForItems(ExecutionContext executionContext, IEnumerable<Item> items, IEnumerable<string> propertyDefinitionIds, GetPropertyValuesSettings settings);
        GetReferenceResponse GetReferences(ExecutionContext executionContext, Item[] items);
        Item GetRoot();
        Item[] GetRootProjectItems();
        /// <summary>
        /// The only asynchronous member of this interface; every other operation returns its result
        /// directly.
        /// </summary>
        Task<byte[]> GetThumbnailAsync(ExecutionContext executionContext, Item item, int maximumSize);
        /// <summary>
        /// Takes the create and modified times recorded with the version identity, the file's
        /// current modified time, and the identity's stored properties, all as separate arguments.
        /// </summary>
        VersionInformation GetVersionInformation(ExecutionContext executionContext, Item item, string localFileName, System.DateTime versionIdentityCreateDate, System.DateTime versionIdentityLastModifiedDate, System.DateTime currentLastModifiedDate, IEnumerable<KeyValuePair<string, string>> versionIdentityProperties);
        CommandResult Move(ExecutionContext executionContext, Item[] itemsToMove, Item targetLocation);
        /// <summary>
        /// Receives the items that already carry the desired prefix alongside the prefix itself.
        /// </summary>
        Item NewFolder(ExecutionContext context, Item parentFolder, string desiredPrefix, IEnumerable<RelativePath> existingItemsWithPrefix);
        CommandResult Rename(ExecutionContext executionContext, Item itemToRename, string newName);
        TranslationResponse TranslateItem(ExecutionContext executionContext, Item item, string translationType, string outputPath, StringProperty[] customParameters);
        UploadResponse Upload(ExecutionContext executionContext, Item container, string filePath, ExistingItemInformation itemExistence, IEnumerable<ReferencedItem> children, IEnumerable<ReferencedItem> circularReferencesToUploadedItem, IEnumerable<KeyValuePair<string, string>> properties);
    }
}
