using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.Providers.DiskDataSources.Offline;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Autodesk.Extensions;
using Melvitia.Connector.Forge.Common.Commands;
using Melvitia.Connector.Forge.Common.Settings;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DataSource = Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using JetBrains.Annotations;
using System.IO;
using System.Runtime.CompilerServices;

namespace Melvitia.Connector.Forge.Common;

/// <summary>
/// An abstract data source for Forge offline data. 
/// </summary>
[PublicAPI]
public abstract class ForgeOfflineDataSource : OfflineDataSource
{
    private IServerSettings _settings;
    private readonly ForgeOfflineConnectorConfiguration _connectorConfiguration;

    /// <summary>
    /// Gets if the item is a project
    /// </summary>
    /// <returns>A boolean value whether the item is a project</returns>
    protected abstract bool IsItemProject(DataSource.Item item);

    /// <summary>
    /// Gets if the item is a hub
    /// </summary>
    /// <returns>A boolean value whether the item is a hub</returns>
    protected abstract bool IsItemHub(DataSource.Item item);

    /// <summary>
    /// Gets the override path prefix for files given their relative path.
    /// </summary>
    /// <param name="paths">The paths of the files to get the override paths for</param>
    /// <returns>A dictionary of path prefix override indexed by relative path</returns>
    protected abstract IDictionary<RelativePath, string> GetOverridePathPrefixForRelatedData(IEnumerable<RelativePath> paths);
    
    /// <summary>
    /// Gets the inventor project associated with the relative path.  If the project doesn't exist, create it.
    /// </summary>
    /// <param name="relativePathOfItem">The path to get the project for</param>
    /// <returns>A file path to the project</returns>
    protected abstract FilePath GetOrCreateInventorProjectFile(RelativePath relativePathOfItem);

    /// <summary>
    /// Gets the instance of <see cref="IServerSettings"/> in this data source.
    /// </summary>
    protected internal virtual IServerSettings Settings => _settings.GetNonNullOrThrow();
    
    /// <summary>
    /// Creates a instance of <see cref="ForgeOfflineDataSource"/>.
    /// </summary>
    /// <param name="connectorConfiguration">connectorConfiguration to use</param>
    protected ForgeOfflineDataSource(ForgeOfflineConnectorConfiguration connectorConfiguration)
    {
        Check.IsNotNull(connectorConfiguration, nameof(connectorConfiguration));
        _connectorConfiguration = connectorConfiguration;
    }

    /// <inheritdoc cref="OfflineDataSource.Initialize"/>
    public override void Initialize(ExecutionContext executionContext, IDataSourceConfiguration configuration)
    {
        // Feature flags are set before anything else so that the settings, the command helper and
        // base initialization all see the values for this context.
        CoreFeatureFlagConfiguration.Instance.SetBasedOnExecutionContext(executionContext);
        _settings = new ServerSettings();
        _commandHelper = new CommandHelper();
        base.Initialize(executionContext, configuration);
    }

    /// <summary>
    /// Initializes the data source.
    /// This method will be called when the root data source factory will create this data source.
    /// </summary>
    /// <param name="serverSettings">The server settings to use</param>
    /// <param name="configuration">The data source configuration to use</param>
    internal void Initialize(IServerSettings serverSettings, IDataSourceConfiguration configuration)
    {
        // This overload skips creating a CommandHelper, so _commandHelper stays null and
        // GetCommands returns an empty command list.
        _settings = serverSettings;
        base.Initialize(new ExecutionContext(), configuration);
    }

    /// <inheritdoc cref="OfflineDataSource.GetInformation"/>
    public override DataSourceInformation GetInformation()
    {
        // A null or empty configured icon falls back to Warning.ico, loaded from the Resources
        // folder next to the assembly.
        string iconName = !string.IsNullOrEmpty(_connectorConfiguration.IconName) ? _connectorConfiguration.IconName : @"Warning.ico";
        string iconPath = System.IO.Path.Combine(Autodesk.Common.IO.Directory.AssemblyDirectory, $@"Resources\{iconName}");

        // The root is rebuilt from Root with a fixed display name, and renaming, moving and
        // creating are switched off.
        var rootItem = new Item(Configuration.WorkspaceLocation, @"Autodesk Desktop Connector (Offline)", new RelativePath(""), Root.LastModifiedTime, Root.CreateTime, Root.IsFolder)
        {
            IsAddressable = Root.IsAddressable,
            IsDownloadable = Root.IsDownloadable,
            CanRename = false,
            CanMove = false,
            CanCreate = false,
            State = Root.State,
            IconFile = IconFile.FromFile(iconPath)
        };

        // Sign-in and sign-out are disabled because this source only works offline.
        var capabilities = new DataSourceCapabilities
        {
            SignOut = false,
            SignIn = false,
            Delete = true,
            Download = true,
            Upload = true,
            References = true,
            UsePathBasedReferences = false,
            Thumbnails = true
        };

        return new DataSourceInformation(rootItem, capabilities);
    }

    /// <inheritdoc cref="OfflineDataSource.Dispose(bool)"/>
    protected override void Dispose(bool disposing)
    {
        // Only the command helper is released here. The base Dispose is not called.
        _commandHelper?.Dispose();
    }

    /// <inheritdoc cref="OfflineDataSource.GetChildren"/>
    public override IEnumerable<DataSource.Item> GetChildren(ExecutionContext executionContext, DataSource.Item parentItem, bool foldersOnly)
    {
        var items = base.GetChildren(executionContext, parentItem, foldersOnly);
        
        // The items are changed in place and the same enumerable is returned. If the base returns
        // a lazy sequence, the changes are lost when it is enumerated again.
        ProcessChildrenForOfflineMode(items);

        return items;
    }

    /// <inheritdoc cref="OfflineDataSource.GetItemsByPaths"/>
    public override IEnumerable<DataSource.Item> GetItemsByPaths(ExecutionContext executionContext, IEnumerable<RelativePath> paths)
    {
        var items = base.GetItemsByPaths(executionContext, paths);
        
        ProcessChildrenForOfflineMode(items);

        return items;
    }

    /// <inheritdoc cref="OfflineDataSource.GetOrCreateFolder"/>
    public override DataSource.Item GetOrCreateFolder(ExecutionContext executionContext, FolderRelativePath path)
    {
        var item = base.GetOrCreateFolder(executionContext, path);
        // make immutable folders read only
        if (item is not null && IsImmutableFolder(item))
        {
            // Folders created through this path get the same hub, project and root restrictions as
            // folders that are listed.
            MakeImmutableFolderImmutable(item);
        }

        return item;
    }

    /// <inheritdoc cref="OfflineDataSource.GetCommands"/>
    public override IEnumerable<Command> GetCommands(ExecutionContext executionContext, CommandContext selectionContext, IEnumerable<Command> currentCommands)
    {
        var offlineCommands = base.GetCommands(executionContext, selectionContext, currentCommands);
        var selectedItems = selectionContext.SelectedItems;
        // Without a command helper, no commands are offered, not even the base offline commands.
        Command[] forgeCommands = _commandHelper?.GetCommands(new WipProviderCommandContext(selectionContext, Settings.A360Uri, CoreServices.SingleSignOnService), offlineCommands) ??
                                  Array.Empty<Command>();
        List<string> commandsToRemove = new List<string>();
        
        foreach (var command in forgeCommands)
        {
            // These online-only commands are always shown disabled. They are removed entirely
            // unless every selected item passes the check.
            if (command.Id.Equals("Fusion.GoToA360", StringComparison.OrdinalIgnoreCase) ||
                command.Id.Equals("Fusion.CopyLinkA360", StringComparison.OrdinalIgnoreCase))
            {
                command.IsEnabled = false;
                if (!selectedItems.All(ShouldShowGoToAndCopyLinkCommand))
                {
                    commandsToRemove.Add(command.Id);
                }
            }
            else if (command.Id.Equals("Platform.Delete", StringComparison.OrdinalIgnoreCase))
            {
                // Delete is removed as soon as any selected item is the root, a hub or a project.
                if (selectedItems.Any(IsImmutableFolder))
                {
                    commandsToRemove.Add(command.Id);
                }
            }
            else if (command.Id.Equals("Platform.Export", StringComparison.OrdinalIgnoreCase))
            {
                // Export is shown disabled only when every selected item is a hub; otherwise it is
                // removed.
                command.IsEnabled = false;
                if (!selectedItems.All(ShouldShowExportCommand))
                {
                    commandsToRemove.Add(command.Id);
                }
            }
        }

        // Commands are filtered by Id, so every command sharing a removed Id is dropped.
        return forgeCommands.Where(c=>!commandsToRemove.Contains(c.Id)).ToArray();
    }

    private CommandHelper _commandHelper;

    /// <inheritdoc cref="OfflineDataSource.GetThumbnail"/>
    public override byte[] GetThumbnail(ExecutionContext executionContext, DataSource.Item item, int maximumSize)
    {
        if (item.IsFolder)
        {
            // Folders never have thumbnails, so the base is not asked for one.
            return null;
        }
        return base.GetThumbnail(executionContext, item, maximumSize);
    }
    
    /// <inheritdoc cref="OfflineDataSource.Upload"/>
    public override UploadResponse Upload(ExecutionContext executionContext, DataSource.Item parentFolder, FilePath filePath, ExistingItemInformation itemExistence, IEnumerable<ReferencedItem> childReferences, IEnumerable<ReferencedItem> circularReferencesToUploadedItem, IDictionary<string, string> versionIdentityProperties)
    {
        // check if we can not create children for the parent folder
        if (!CanCreateChildrenForItem(parentFolder))
        {
            // The root has an empty relative path, so its display name is used in the message
            // instead.
            string rootName = string.IsNullOrEmpty(parentFolder.RelativePath.Value) ? Root.Name : parentFolder.RelativePath.Value;
            // Uploads are refused into the root and into hubs. Project folders and anything below
            // them accept uploads.
            throw new InvalidOperationException($"Cannot upload to folder: {rootName}");
        }

        // we don't really upload anything, we just say the file is synchronized
        return
            new UploadResponse(null, UploadResponse.UploadedItemStatus.NoChange,
                new Dictionary<string, string>());
    }

    /// <inheritdoc cref="OfflineDataSource.About"/>
    public override void About(ExecutionContext executionContext)
    {
        // Opens the configured link in the default handler, or falls back to the default help page
        // when none is set.
        Process.Start(!string.IsNullOrEmpty(_connectorConfiguration.AboutLink) ? _connectorConfiguration.AboutLink : "http://help.autodesk.com/view/JALRANIX360/ENU");
    }

    /// <inheritdoc cref="OfflineDataSource.GetOverridePathPrefixForRelatedData"/>
    public override IDictionary<RelativePath, string> GetOverridePathPrefixForRelatedData(ExecutionContext executionContext, IEnumerable<RelativePath> paths)
    {
        return GetOverridePathPrefixForRelatedData(paths);
    }

    /// <inheritdoc cref="OfflineDataSource.GetInventorProjectFile"/>
    public override FilePath GetInventorProjectFile(ExecutionContext executionContext, RelativePath relativePathOfItem)
    {
        return GetOrCreateInventorProjectFile(relativePathOfItem);
    }

    /// <summary>
    /// Gets if the item should be considered as immutable. If so, the item will not be able to rename the item or create children items.
    /// </summary>
    /// <param name="item">The item to test</param>
    /// <returns>A boolean value whether the item is an immutable folder</returns>
    protected virtual bool IsImmutableFolder(DataSource.Item item)
    {
        // Root, hubs and projects all count as immutable. Deeper folders and files stay editable.
        return IsItemRoot(item) || IsItemProject(item) || IsItemHub(item);
    }

    /// <summary>
    /// Performs additional offline specific processing for the item
    /// </summary>
    /// <param name="item">The item to process for the offline mode</param>
    protected virtual void ProcessItemForOfflineMode(DataSource.Item item)
    {
    }

    /// <summary>
    /// Gets if the GoToA360 and CopyLink commands should be shown for the specified item.
    /// </summary>
    /// <param name="item">The item to test</param>
    protected virtual bool ShouldShowGoToAndCopyLinkCommand(DataSource.Item item)
    {
        // By default the commands stay in the list, shown disabled.
        return true;
    }

    /// <summary>
    /// Gets if the Export command should be shown for the specified item.
    /// </summary>
    /// <param name="item">The item to test</param>
    protected virtual bool ShouldShowExportCommand(DataSource.Item item)
    {
        // By default Export is kept only for hubs.
        return IsItemHub(item);
    }

    /// <summary>
    /// Checks whether the item is for the data source root.
    /// </summary>
    /// <param name="item">The item to test</param>
    /// <returns>A boolean if the item is supposed to be for the data source root</returns>
    private static bool IsItemRoot(DataSource.Item item)
    {
        return IsItemRoot(item.RelativePath.Value);
    }

    /// <summary>
    /// Checks whether the relative path is for the data source root.
    /// </summary>
    /// <param name="relativePath">The relative path to test</param>
    /// <returns>A boolean if the relative path is supposed to be for the data source root</returns>
    private static bool IsItemRoot(string relativePath)
    {
        return string.IsNullOrEmpty(relativePath);
    }

    /// <summary>
    /// Processes the items to handle the offline mode.
    /// </summary>
    /// <param name="items">A collection of items to process</param>
    private void ProcessChildrenForOfflineMode(IEnumerable<DataSource.Item> items)
    {
        foreach (var item in items)
        {
            // make immutable folders read only
            MakeImmutableFolderImmutable(item);

            // perform other processing on the item
            ProcessItemForOfflineMode(item);
        }
    }

    /// <summary>
    /// Gets if the data source can allow creating children in the specified folder
    /// </summary>
    private bool CanCreateChildrenForItem(DataSource.Item item)
    {

        // Only the root and hubs are blocked; project folders may receive children.
        return  !IsItemRoot(item) &&
                !IsItemHub(item);
    }

    private void MakeImmutableFolderImmutable(DataSource.Item item)
    {
        if (IsImmutableFolder(item))
        {
            // Projects keep create permission so files can be added under them. The root and hubs
            // cannot create anything.
            item.CanCreate = IsItemProject(item);
            item.CanDelete = false;
            item.CanMove = false;
            item.CanRename = false;
        }
    }
}
