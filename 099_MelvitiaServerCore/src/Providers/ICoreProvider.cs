using Autodesk.Common.Exceptions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Server.Core.Configuration;
using Item = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item;
using ILogger = Autodesk.Common.Logging.ILogger;
using IIcon = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IIcon;

namespace Melvitia.Server.Core.Providers
{
    using System.AddIn.Hosting;
    using System.IO;
    using Melvitia.Common.Contracts.FileSystem.Common;
    using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
    using RelativePath = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath;
    using PropertyDefinition = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.PropertyDefinition;
	
	/// <summary>
	/// Interface for CoreProviders so that we can test them. These methods are what we expose to consumers of
	/// the providers.
	/// </summary>
	internal interface ICoreProvider : IDisposable
    {
        /// <summary>
        /// Gets all available properties
        /// </summary>
        /// <param name="executionContext">The current executon context</param>
        /// <param name="propertyHelper">Helper to create system defined properties</param>
        /// <returns>All PropertyDefinitions</returns>
        IEnumerable<PropertyDefinition> GetAvailableProperties(CoreExecutionContext executionContext, IPropertyHelper propertyHelper);

        /// <summary>
        /// Gets a set of PropertyDefinitions which indicates the currently active (displayed) properties
        /// </summary>
        /// <returns>PropertyDefinitions</returns>
        IEnumerable<PropertyDefinition> GetDefaultActiveProperties(CoreExecutionContext executionContext, IPropertyHelper propertyHelper);

        /// <summary>
        /// Gets a set of PropertyDefinitions which indicates the properties that should be shown in the item tooltip
        /// </summary>
        /// <returns>PropertyDefinitions</returns>
        IEnumerable<PropertyDefinition> GetTooltipProperties(CoreExecutionContext executionContext, IPropertyHelper propertyHelper);

        /// <summary>
        /// Gets a set of PropertyDefinitions which indicates the properties that should be shown in the Details panel.
        /// </summary>
        /// <returns>PropertyDefinitions</returns>
        IEnumerable<PropertyDefinition> GetDetailsPanelProperties(CoreExecutionContext executionContext, IPropertyHelper propertyHelper);

        /// <summary>
        /// A unique id of this DataSourceProvider.
        /// </summary>
        Guid Id { get; }
 
        /// <summary>
        /// The unique id of the DataSourceProvider type.
        /// </summary>
        string DataSourceType { get; }

        /// <summary>
        /// Type of file system this drive provider supports
        /// </summary>
	    VirtualFileSystemType VirtualFileSystemType{get;}

        /// <summary>
        /// The non-unique user-provided name of this DataSourceProvider.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Shuts down the Core provider.  You should call this when you are done with the provider.
        /// </summary>
        /// <param name="executionContext">The current executon context.</param>
        /// <param name="sessionEnding">True if user's session is logging off</param>
        void Shutdown(CoreExecutionContext executionContext, bool sessionEnding = false);

        /// <summary>
        /// Moves the user out of this drive.
        /// </summary>
        void BounceOutOfDrive();

        /// <summary>
        /// Gets the underlying AddInProcess.
        /// </summary>
        AddInProcess Process { get; }

        /// <summary>
        /// If this is a DCProvider attached to a workspace, that workspace.  If there
        /// is no workspace, this value will be null.
        /// </summary>
        ICoreProvider Workspace { get; set; }

        /// <summary>
        /// Our abstract reference to the workspace (if any) e.g. which drive is the
        /// workspace from.
        /// </summary>
        ICoreProvider WorkspaceFor { get; set; }

        /// <summary>
        /// All of the bridges that this provider exposes.  This list also
        /// contains dynamically-created bridges which are dynamically attached
        /// to a cloud file for that file's transfer between clouds.
        /// </summary>
        IEnumerable<IDataSourceBridge> Bridges { get; }

        /// <summary>
        /// Selects the appropriate bridge
        /// </summary>
        /// <param name="executionContext">The current executon context.</param>
        /// <param name="destination">The destination provider.</param>
        /// <param name="bridgeOperation">The type of operation.</param>
        SelectedBridgeWithProviderInformation SelectBridge(CoreExecutionContext executionContext, ICoreProvider destination, BridgeOperation bridgeOperation);

        /// <summary>
        /// Returns the root item of this drive data source as a CoreItem.
        /// </summary>
        CoreItem Root { get; }

        /// <summary>
        /// Gets the icon associated with this drive.
        /// </summary>
        IIcon Icon { get; }

        /// <summary>
        /// The name of the AddIn, as defined in its .addin manifest
        /// </summary>
        string AddInName { get; }

        /// <summary>
        /// The version of the AddIn, as defined in its .addin manifest
        /// </summary>
        string AddInVersion { get; }

        /// <summary>
        /// Local timestamp when this instance was last leased by DS
        /// </summary>
        DateTime LastGetOrCreateInstance { get; set; }

        /// <summary>
        /// Interactive interface
        /// </summary>
        IInteractive InteractiveHandler { get; set; }

		/// <summary>
		/// Facilities
		/// </summary>
		IFacilities Facilities { get; }
		
		/// <summary>
		/// Logging
		/// </summary>
		ILogger Logger { get; }
		
		/// <summary>
		/// Gets the data source instance for this provider. The data source instance holds all configuration properties.
		/// </summary>
		IDataSourceInstance ConfigurationInstance { get; }
		
		/// <summary>
		/// Capabilities
		/// </summary>
		Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.DataSourceCapabilities Capabilities { get; }
		
		/// <summary>
		/// Create a logger merging the existing core logger with one from the execution context.
		/// </summary>
		/// <param name="executionContext">The executino context that might have a logger</param>
		/// <returns>The logger</returns>
		ILogger MergeLogger(CoreExecutionContext executionContext);
		
		/// <summary>
		/// Return the requested properties for this item.  Implementers of this
		/// should cache that list because this can be called many times as e.g.
		/// item children are returned.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="propertyHelper">Helper to generate system defined properties</param>
		PropertyDefinition[] GetProperties(CoreExecutionContext executionContext, IPropertyHelper propertyHelper);

		/// <summary>
		/// Used to get the child items of a parent item of this data source.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="parentItem">The parent Item, or null if we're looking for the root level child items.</param>
		/// <param name="containerOnly">True if we want containers only, false if we want all.</param>
		/// <returns>The array of Items that represent all the children of the passed ID.</returns>
		IEnumerable<CoreItem> GetChildren(CoreExecutionContext executionContext, CoreItem parentItem, bool containerOnly);

		/// <summary>
		/// Used to get the child items of a parent item directly from the main provider.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="parentItem">The parent provider item.</param>
		/// <param name="containerOnly">True if we want containers only, false if we want all.</param>
		/// <returns>The provider items that are children of the parent item.</returns>
		Item[] GetMainProviderChildren(CoreExecutionContext executionContext, Item parentItem, bool containerOnly);
		
		/// <summary>
		/// Used to get the GetPropertyResponse object of a set of items of this DriveDataSource.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="coreItems">The list of items to get the property response for.</param>
		/// <param name="propertyDefinitionIds">The Ids of the properties requested for the items.</param>
		/// <param name="settings">Optional GetProperty settings containing requested before and after update date.</param>
		/// <param name="propertyHelper">Helper to generate system defined properties</param>
		/// <returns>the GetPropertyResponse object including the requested PropertySetDictionary.</returns>
		GetPropertyResponse GetPropertiesForItems(CoreExecutionContext executionContext, IEnumerable<CoreItem> coreItems, Identifier[] propertyDefinitionIds, GetPropertySettings settings, IPropertyHelper propertyHelper);

		/// <summary>
		/// Used to get a set of permanent ids given a set of items
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="itemIds">The set of permanent ids to identify items</param>
		/// <returns>A set of all requested permanent ids that could be found in this datasource with the corresponding items.</returns>
		IEnumerable<KeyValuePair<string, CoreItem>> GetItemsByPermanentIds(CoreExecutionContext executionContext, IEnumerable<string> itemIds);

		/// <summary>
		/// Gets a permanent global unique ID which represents the provider itself.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		string GetProviderPermanentId(CoreExecutionContext executionContext);
	
		/// <summary>
		/// Gets the item id for a provider item.
		/// The item ID must be permanent, globally unique (within this provider type),
		/// and remain the same even when the item is renamed or moved. This method
		/// is used to identify if a target item which will be operated on is perhaps
		/// the source item of the operation (i.e. in a rename/move).
		/// If the item does not support this feature, return an empty string here.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="item">The requested item.</param>
		/// <returns>The permanent global unique ID, if supported by this provider.</returns>
		string GetItemPermanentId(CoreExecutionContext executionContext, CoreItem item);

		/// <summary>
		/// Gets the item from the data.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="data">Additional data, for example encrypted protocol data.</param>
		/// <returns>The response containing the item.</returns>
		ItemDataResponse GetItemFromData(CoreExecutionContext executionContext, string data);

		/// <summary>
		/// Gets all possible other actions that can take place from this datasource, given a context.
		/// This is an advanced feature.  Most things can be done with bridges.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="context">The active context to determine commands for.</param>
		/// <param name="existingCommands">The list of commands that have already been generated.</param>
		Command[] GetCommands(CoreExecutionContext executionContext, CoreCommandContext context, IEnumerable<Command> existingCommands);

		/// <summary>
		/// Gets the commands of the main provider for a provider command context.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="context">The provider command context.</param>
		/// <param name="currentCommands">The list of commands that have already been generated.</param>
		Command[] GetCommandsInternal(CoreExecutionContext executionContext, CommandContext context, IEnumerable<Command> currentCommands);

		/// <summary>
		/// Gets all root node commands for the DS Tree UI
		/// </summary>
		/// <param name="executionContext"> The calling execution context</param>
		/// <param name="context">Command context</param>
		/// <param name="existingCommands">commands initiated from the bridges</param>
		Command[] GetRootNodeCommands(CoreExecutionContext executionContext, CoreCommandContext context, IEnumerable<Command> existingCommands);

		/// <summary>
		/// Executes a command given a command context.
		/// This is an advanced feature.  Most things can be done with bridges.
		/// </summary>
		///<param name="executionContext">The current execution context.</param>
		/// <param name="commandId">The ID of the command as it was defined in GetCommands.</param>
		/// <param name="context">The active context to determine commands for.</param>
		CoreCommandResult ExecuteCommand(CoreExecutionContext executionContext, string commandId, CoreCommandContext context);

		/// <summary>
		/// Executes a command of the main provider given a provider command context.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="commandId">The ID of the command.</param>
		/// <param name="commandContext">The provider command context.</param>
		CommandResult ExecuteCommandInternal(CoreExecutionContext executionContext, string commandId, CommandContext commandContext);

		/// <summary>
		/// Create placeholder file(s) in this drive data source.  These files will
		/// never really get populated with actual file contents and will be deleted
		/// some (unknown) time in the future.  This is useful for creating a workspace
		/// which has `dummy files' of actual files the customer wants in the workspace.
		/// Hopefully, the customer will sync them in advance of needing the files for
		/// real.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="paths">The list of relative paths to create, e.g. Folder/ANSI.ipt</param>
		void WorkspaceCreateDummyFiles(CoreExecutionContext executionContext, RelativePath[] paths);
		
		/// <summary>
		/// Overrides the length of the workspace root path.
		/// </summary>
		void WorkspaceOverrideRootPathLength(CoreExecutionContext executionContext, int length);

		/// <summary>
		/// Sets a path to be used for the workspace's junction point -- this overrides
		/// the normal convention-based location, which is where users would expect to
		/// find the junction point in an overridden workspace path directory.
		/// </summary>
		void WorkspaceSetJunctionPoint(CoreExecutionContext executionContext, string junctionPoint);

		/// <summary>
		/// Returns a RelativePath through the following process which avoids
		/// potential collisions by comparing to existing files in the workspace;
		/// this guarantees that an new path will be unique and not clobber an
		/// existing file
		///
		/// 1) try the original proposed relative path
		///    (it's unique - use it)
		/// 3) try after stripping off the most-specific parent folder
		///    (the stripped path is unique -- use it)
		///    (the default folder would mirror the remote repo -
		///     eg folder IDs that mirror the search or project folder IDs)
		/// 4) fall back to the new default location and determine a unique file name.
		///    this is likely to happen with e.g. fusion complex design files, whose files
		///    will collide with each other if those files it uploads later dereference
		///    unrelated files with colliding file paths.
		/// </summary>
		RelativePath WorkspaceGetMappedPath(CoreExecutionContext executionContext, RelativePath sourceRelativePath, RelativePath defaultRelativePath, RelativePathToRelativePath[] pathPrefixOverrides);

		/// <summary>
		/// Required for any  workspace datasource.
		/// Set the file reference in the fileToFix to the new file path(finalDestinationPath).
		///
		/// This is called after the changes have been made to the fileToFix and
		/// before the changes are committed to the local clone.
		///
		/// This will be called from the to-location and not from the from-location cache.
		/// The inventorProjectFilePath parameter is provided in case it is required to perform the work.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="fileToFix">The path to the file within the workspace</param>
		/// <param name="finalDestinationPath">New file path to use for the references in the fileToFix, relative path to the workspace root folder and after perosinal workspace mapping used.</param>
		/// <param name="inventorProjectFileFullPath">The full path of the Inventor Project file where the fileToFix is located</param>
		/// <param name="updatedReferences">The references that should be updated in the fileToUpload.</param>
		void WorkspaceFixReferences(CoreExecutionContext executionContext, string fileToFix, string finalDestinationPath,
			string inventorProjectFileFullPath, UpdatedReference[] updatedReferences);

		/// <summary>
		/// Returns the absolute path for the path that is relative to the workspace root folder.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="relativePath">Path is without the workspace root.</param>
		string WorkspaceRelativePathToFullPath(CoreExecutionContext executionContext, string relativePath);

		/// <summary>
		/// Sends a file or folder from one provider or memory to another provider.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="commandContext">The current command context.</param>
		/// <param name="commandContextdestinationProvider">The destination provider.</param>
		/// <param name="itemsToSend">The items to be moved over.</param>
		/// <param name="options">SendTo options.</param>
		CoreSendToResult SendToProvider(CoreExecutionContext executionContext, CoreCommandContext commandContext, ICoreProvider commandContextdestinationProvider, IEnumerable<CoreItem> itemsToSend, CoreSendToOptions options);

		/// <summary>
		/// Returns the full path to the .ipj file to use for the given path and whether or not to synchronize the project file in any way.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="pathOfLocationToGetProjectFileFor">Path of the location to get Project file location for. When synchronizing the project file this is also the destination of the syncronize.</param>
		/// <param name="sourceFileExtensions">The extensions of files that the project file will be used for. Can be used in the future when project file creation becomes more dynamic based on files.</param>
		/// <param name="syncProjectFile">Determines if the project file should be synchronized with what's in the cloud.</param>
		string GetInventorProjectFile(CoreExecutionContext executionContext, Autodesk.Common.IO.RelativePath pathOfLocationToGetProjectFileFor, IEnumerable<string> sourceFileExtensions, bool syncProjectFile);

		/// <summary>
		/// Returns the full path to the .ipj file to use for the given files.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="pathOfLocationToGetProjectFileFor">Path of the location to get Project file location for.</param>
		string GetInventorProjectFileForFilesInThisFolder(CoreExecutionContext executionContext, Autodesk.Common.IO.RelativePath pathOfLocationToGetProjectFileFor);
	
		/// <summary>
		/// Downloads an item from this data source to somewhere else.
		/// </summary>
		/// <param name="executionContext">The current execution context</param>
		/// <param name="itemToDownload">The item to download</param>
		/// <param name="path">The destination path to which to download the item.  If the item is a file, this includes the target file name.</param>
		DownloadResponse Download(CoreExecutionContext executionContext, CoreItem itemToDownload, string path);

		/// <summary>
		/// Uploads an item from from somewhere to this data source. This is a drive to disk operation. Return iNothing.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="container">The container into which to upload the item.</param>
		/// <param name="path">The source path from which to upload the item.  If the item is a file, this includes the file name (extenion too -- good to do <name>.<ext>).</param>
		/// <param name="children">The children references of the item being uploaded, if needed.</param>
		/// <param name="circularReferencesToUploadedItem">Represents circular references to the item being uploaded. This could be the upload file with references to files that reference it.</param>
		/// <param name="properties">The properties for the item, if applicable</param>
		CoreCommandResult Upload(CoreExecutionContext executionContext, CoreItem container, string path, ReferencedItem[] children, ReferencedItem[] circularReferencesToUploadedItem, KeyValuePair[] properties);

		/// <summary>
		/// Uploads an item from from somewhere to this data source. This is a drive to cloud operation. Return what the cloud provider responded with if a folder or file has been renamed by the cloud provider when uploading.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="container">The container into which to upload the item.</param> 
		/// <param name="path">The source path from which to upload the item.  If the item is a file, this includes the file name (extenion too -- good to do <name>.<ext>).</param>
		/// <param name="itemExistence">Information about whether the item already exists in the same container to be uploaded into</param>
		/// <param name="children">The children references of the item being uploaded, if needed. This is used when using the Inventor Project File</param>
		/// <param name="circularReferencesToUploadedItem">Represents circular references to the item being uploaded. This could be the upload file with references to files that reference it.</param>
		/// <param name="properties">The properties for the item, if applicable.</param>
		UploadResponse UploadToMainProvider(CoreExecutionContext executionContext, CoreItem container, string path, ExistingItemInformation itemExistence, ReferencedItem[] children, ReferencedItem[] circularReferencesToUploadedItem, KeyValuePair[] properties);

		/// <summary>
		/// Deletes items in this data source.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="itemsToDelete">The list of items to delete.  They may have to be e.g. IACJoinedItems.</param>
		CoreCommandResult Delete(CoreExecutionContext executionContext, IEnumerable<Item> itemsToDelete);

		/// <summary>
		/// Moves items within this data source.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="itemsToMove">The list of items to move.  They may have to be e.g. IACJoinedItems.</param>
		/// <param name="targetLocation">The target location.</param>
		CoreCommandResult Move(CoreExecutionContext executionContext, IEnumerable<Item> itemsToMove, Item targetLocation);

		/// <summary>
		/// Renames an item within this data source.
		/// </summary>
		///<param name="executionContext">The current execution context.</param>
		/// <param name="itemToRename">The item to rename.  It may have to be e.g. an IACJoinedItem.</param>
		/// <param name="newName">The new name, unqualified, e.g. I1.iam.</param>
		///<param name="allowOpenFileOverride">Whether or not to take importance of actual file locks of the item to be renamed into account</param>
		CoreCommandResult Rename(CoreExecutionContext executionContext, Item itemToRename, string newName, bool allowOpenFileOverride = false);

		/// <summary>
		/// Determines whether the paths can be moved to the target location using the provided provider. Warnings can be returned e.g. if the paths are somewhere they should not be.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="sourceItems">The paths that this command will be applied to.</param>
		/// <param name="targetFolder">The target location of where the signature will be applied.</param>
		/// <param name="allowedOperations">The types of file operations to check if they are allowed on the given paths on the drive. Allows us to do several checks at once.</param>
		AllowedFileOperationResults IsFileOperationAllowed(CoreExecutionContext executionContext, IEnumerable<Autodesk.Common.IO.RelativePath> sourceItems, Autodesk.Common.IO.RelativePath targetFolder, FileOperations allowedOperations);
		
		/// <summary>
		/// Gets or creates a folder in this data source.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="path">The path of the folder to be returned.</param>
		CoreItem GetOrCreateFolder(CoreExecutionContext executionContext, string path);

		/// <summary>
		/// Gets or creates a folder in this data source. This used only by Core.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="relativePath">The path of the folder to be returned.</param>
		Item GetOrCreateFolderInternal(CoreExecutionContext executionContext, string relativePath);

		/// <summary>
		/// Returns a unique new item for a given prefix, e.g. Sheet -> Sheet1, or Sheet2, etc.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="desiredPrefix">The desired prefix to give the new item.</param>
		/// <param name="parentFolder">The parent folder in which to create the new folder.</param>
		/// <param name="existingItemsWithPrefix">The list of existing items.</param>
		Item NewFolder(CoreExecutionContext executionContext, Item parentFolder, string desiredPrefix, RelativePath[] existingItemsWithPrefix);

		/// <summary>
		/// This method allows you to call an extension method not natively exposed by
		/// the interface.  The DataSourceProvider will wire you up to the proper
		/// implementation in the AddIn.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="method">The method name to call.</param>
		/// <param name="parameters">The parameters to pass to the method.</param>
		KeyValuePair[] ExecuteMethod(CoreExecutionContext executionContext, string method, KeyValuePair[] parameters);

		/// <summary>
		/// Gets the version information for the item being downloaded to a particular location on disk.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="item">The version being downloaded.</param>
		/// <param name="localFileName">The full path to the location on disk of the item that was downloaded.</param>
		/// <param name="createDate">The file creation date of the item that was downloaded.</param>
		/// <param name="originalLastModifiedDate">The last modified date of the item originally downloaded (i.e. when the version was first downloaded).</param>
		/// <param name="currentLastModifiedDate">The current last modified date of the item downloaded (i.e. when the version is downloaded again to e.g. merge changes).</param>
		/// <param name="propertiesFromDownload">The properties passed from the DownloadResponse (allows getting changeordernum, oldlocalfullname, etc).</param>
		VersionInformation GetVersionInformation(CoreExecutionContext executionContext, Item item, string localFileName, DateTime createDate, DateTime originalLastModifiedDate, DateTime currentLastModifiedDate, KeyValuePair[] propertiesFromDownload);

		/// <summary>
		/// Gets a thumbnail for the given core item.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="item">The core item for which to get the thumbnail.</param>
		/// <param name="maximumSizeInPixels">The maximum thumbnail size in pixels.</param>
		CoreThumbnail GetThumbnail(CoreExecutionContext executionContext, CoreItem item, uint maximumSizeInPixels);
		
		/// <summary>
		/// Creates a unique directory for the given action.
		/// We need a way to create a unique path on some data sources, this method provides a way to create a unqiue path
		/// on all data sources.
		/// </summary>
		string CreateOperationDirectory();

		/// <summary>
		/// Returns whether this drive is a visible drive or not
		/// </summary>
		bool Visible { get; }
	
		/// <summary>
		/// Downloads the items to a local operation directory on the computer.
		/// </summary>
		/// <param name="executionContext">The current execution context</param>
		/// <param name="itemsToDownload">The items to download</param>
		/// <param name="operationWorkingDirectory">The directory where we want to download the items to.</param>
		/// <param name="progressMonitor">A monitor that can be used to interact with the users progress dialog.</param>
		ConcurrentDictionary<string, CoreProvider.CoreItemAndFile> DownloadItems(CoreExecutionContext executionContext, IEnumerable<Item> itemsToDownload, string operationWorkingDirectory, CoreProvider.CoreProgressMonitor progressMonitor);

		/// <summary>
		/// Retrieves the INTERNAL PROVIDER item (i.e. not the MELVITIA CORE item)
		/// </summary>
		/// <param name="executionContext">The current context</param>
		/// <param name="coreItem">The CORE item for which to identify the provider item</param>
		Item GetMatchingProviderItem(CoreExecutionContext executionContext, CoreItem coreItem);

		/// <summary>
		/// Gets the core items for the paths provided via an internal cache
		/// </summary>
		IDictionary<string, CoreItem> GetItemsByPaths(CoreExecutionContext executionContext, IEnumerable<string> paths);

		/// <summary>
		/// Gets the core items for the paths provided via an internal cache
		/// </summary>
		Item[] GetItemsByPaths(CoreExecutionContext executionContext, RelativePath[] paths);

		/// <summary>
		/// Stores away coreitems in an internal cache for use in case relative paths are used
		/// </summary>
		void UpdateItemsByPathCache(CoreExecutionContext executionContext, IEnumerable<Item> items);

		/// <summary>
		/// Creates a temporary disk provider with the given name.
		/// </summary>
		/// <param name="context">The current execution context.</param>
		/// <param name="root">The root path for the datasource.</param>
		/// <param name="workspaceIdToMirror">The content center we want to download from, or Guid.Empty to not download any.</param>
		/// <param name="finalDestinationRelativePath">The final destination relative path.</param>
		ICoreProvider CreateTemporaryDiskProvider(CoreExecutionContext context, string root, Guid workspaceIdToMirror, Autodesk.Common.IO.RelativePath finalDestinationRelativePath);

		/// <summary>
		/// Logs a user out with single sign-on server.
		/// </summary>
		/// <param name="executionContext">The currenct execution context.</param>
		void SignOut(CoreExecutionContext executionContext);

		/// <summary>
		/// Logs a user in with single sign-on server.
		/// </summary>
		/// <param name="executionContext">The currenct execution context.</param>
		void SignIn(CoreExecutionContext executionContext);

		/// <summary>
		/// Notifies a data source of SSO login status change
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="isLoggedIn">True if logged in, false if logged out.</param>
		void SingleSignOnLoginStatusChanged(CoreExecutionContext executionContext, bool isLoggedIn);

		/// <summary>
		/// Shows the about info for this provider.
		/// </summary>
		/// <param name="executionContext">The currenct execution context.</param>
		void About(CoreExecutionContext executionContext);

		/// <summary>
		/// Remove the workspace files and folders.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		CommandStatus RemoveDriveFilesAndFolders(CoreExecutionContext executionContext);

		/// <summary>
		/// Returns path overrides for priod to subsequent paths. e.g. above has <c:\work\VaultProject\Designs, c:\work\Vault Project\Designs\Assemblies\Sub-Assemblies>.
		/// Overriding the path prefix for the second path (what we put as the key) should override +AssemblySubAssemblies> makes it nest in the Designs (what we put as the value), with attempt at correct casing
		/// </summary>
		/// <param name="itemPaths"> relative item paths as relative paths ( relative to workspace root).</param>
		IDictionary<RelativePath, RelativePath> GetOverridePathPrefixForRelatedData(CoreExecutionContext executionContext, IEnumerable<RelativePath> itemPaths);

		/// <summary>
		/// Get the local datasource specific Display name from a system generate property name.
		/// </summary>
		/// <param name="systemName">The system name of the property to get the Display name for. For Custom properties this should be the full qualified name as systemname.</param>
		/// <returns>The display name for the property.</returns>
		string GetPropertyDisplayNameFromSystemName(CoreExecutionContext executionContext, string systemName);

		/// <summary>
		/// Updates the offline state of the cache item in the workspace, so that it can go offline.
		/// </summary>
		/// <param name="itemPath"> relative item paths as relative paths ( relative to workspace root).</param>
		void UpdateOfflineFilterTime(CoreExecutionContext executionContext, RelativePath itemPath);

		/// <summary>
		/// Determine if the datasource is the offline datasource
		/// </summary>
		/// <returns>
		/// True if the datasource is the offline datasource
		/// </returns>
		bool IsOfflineDriveDataSource();

		/// <summary>
		/// Determines if the data source is in a workspace folder
		/// </summary>
		/// <returns>
		/// True if the data source is in a workspace
		/// </returns>
		bool IsWorkspaceDataSource();

		/// <summary>
		/// Compute local and cloud changes and its consequences for offline processing in this drive.
		/// This can be used when online to confirm a user-intitiated call to go offline. The result can be passed to the go-offline method so we do not need a second calculation.
		/// </summary>
		/// <param name="executionContext">Current execution context</param>
		/// <returns>Container with as list of items to download on going offline as well as information about pending changes that will be lost.</returns>
		OfflineComputedChanges OfflineProviderComputeChangesWhileOffline(CoreExecutionContext executionContext);

		/// <summary>
		/// Retrieves references for provided file revisions.
		/// This call can also be re-issued on already known versions as references can change
		/// </summary>
		GetReferenceResponse GetReferences(CoreExecutionContext executionContext, Item[] items, SsoRequirement ssoRequirement);

		///<summary>
		/// Generates a translation for an item, for instance a visualization on a cloud provider, or format conversion on either memory datasource or cloud.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="item">The item to generate a translation for.</param>
		/// <param name="translationType">The type of translation to generate.</param>
		/// <param name="outputPath">The ouput path for the translation if applicable.</param>
		/// <param name="customParameters">Optional parameters, the supported set may vary for a given data source.</param>
		///<returns>Translation in form of a file path, a http resource, or other. It is the responsibility of the caller to provide access or clean up translations.</returns>
		TranslationResponse TranslateItem(CoreExecutionContext executionContext, CoreItem item, string translationType, string outputPath, IEnumerable<KeyValuePair> customParameters);

		/// <summary>
		/// Gets file network bandwidth chunk size and file size threshold from DataSource Production KVs for next deeper level dependents
		/// </summary>
		/// <param name="executionContext">Execution context</param>
		/// <param name="fileSizesInNextLevel">Array of file sizes to get XpressUploadFileSizeThreshold</param>
		UploadSettings GetUploadSettings(CoreExecutionContext executionContext, long[] fileSizesInNextLevel);

		/// <summary>
		/// Create an empty folder structure for the given list of relative folders.
		/// </summary>
		/// <param name="coreExecutionContext">Execution context</param>
		/// <param name="relativePathOfEmptyFoldersToCopy">Relative paths of empty folders to be created</param>
		CoreCommandResult CreateEmptyFolders(CoreExecutionContext coreExecutionContext, IEnumerable<string> relativePathOfEmptyFoldersToCopy);

		/// <summary>
		/// Locks an item, preventing upload and deletion until the item is unlocked.
		/// </summary>
		LockResponse LockFile(CoreExecutionContext executionContext, CoreItem item);

		/// <summary>
		/// Unlocks an item on a datasource.
		/// </summary>
		LockResponse UnlockFile(CoreExecutionContext executionContext, CoreItem item);

		/// <summary>
		/// Returns the lock status of items, map from relative path to status
		/// </summary>
		IEnumerable<LockStatus> GetLockStatus(CoreExecutionContext executionContext, IEnumerable<CoreItem> items);

		/// <summary>
		/// Throws an exception if the path to the item is too long.
		/// This method is deprecated, use GetFullPathInWorkspace() instead and then do a FileExists() operation before throwing an exception.
		/// </summary>
		/// <param name="item">The item for which to test the path length (putting the path to our local cache into the workspace),
		/// and to throw a PathTooLong exception if the path is too long and can't fit into our local cache.</param>
		void ThrowIfPathTooLong(CoreItem item);

		/// <summary>
		/// Returns the full path of the item that will be cached in the workspace.
		/// This method is deprecated, use GetFullPathInWorkspaceFromRelativepath(item.RelativePath) instead.
		/// </summary>
		/// <param name="item">The item for which to get the full path that it will be cached to in the local workspace.</param>
		string GetFullPathInWorkspace(CoreItem item);

		/// <summary>
		/// Returns the full path of the item that will be cached in the workspace.
		/// </summary>
		/// <param name="relativePath">The relative path for which to get the full path that it will be cached to in the local workspace.</param>
		string GetFullPathInWorkspaceFromRelativePath(string relativePath);

		/// <summary>
		/// Determine whether the local state is cached locally. Updates the state over what was known from last download.
		/// </summary>
		/// <param name="executionContext">Current execution context</param>
		/// <param name="item">Fully loaded item. Item may not be stored in, i.e. upload.</param>
		/// <returns>True if the item could be loaded. Items cannot be uploaded.</returns>
		bool IsLocalStateCached(CoreExecutionContext executionContext, CoreItem item);

		/// <summary>
		/// Determine the local state for the items provided. The items provided may have come from SearchFolders or SearchItems, or information may be retrieved from the underlying data source.
		/// May consult a local cache of items that were found earlier and possibly updated by a local update during shell interaction.
		/// <para>cachedItems = providerInstance.GetCachedChildren(executionContext, parentFolder, true/*contaiers only*/)</para>
		/// <para>cachedItems = providerInstance.SearchItems(executionContext, new VersionsFromIdsSearch(versionIds), true/*fullyUpdatedOnly*/, report)</para>
		/// </summary>
		/// <param name="executionContext">Current execution context</param>
		/// <param name="items">Items to retrieve state for. The items are not fully loaded and may not remain within the source - e.g. upload files.
		/// The items will be sufficient to retrieve an item state through GetCachedChildren or GetGetReferences</param>
		/// <returns>States for all items</returns>
		IEnumerable<CoreItemLocalState> GetLocalState(CoreExecutionContext executionContext, IEnumerable<CoreItem> items);
    }
	
	/// <summary>
	/// Interface used to by the provider repairer to repair the provider (including persisting newly created datasource provider).
	/// </summary>
	internal interface ICoreProviderRepair
	{
		/// <summary>
		/// Repair the provider with a new datasource provider and add-in process.
		/// </summary>
		/// <param name="newDriveDataSource">The new datasource provider to repair the provider with.</param>
		/// <param name="newAddinProcess">The new add-in process to repair the provider with.</param>
		/// <param name="newCoreServices">The new core services to use in repair process</param>
		void Repair(IDriveDataSource newDriveDataSource, AddInProcess newAddinProcess, CoreServices newCoreServices);
	}
}
