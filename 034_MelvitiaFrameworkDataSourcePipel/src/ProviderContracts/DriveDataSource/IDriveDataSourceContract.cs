using System.AddIn.Contract;
using System.AddIn.Pipeline;
using Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>
    /// Contrtact for the drive data source providers.
    /// </summary>
    [AddInContract]
    public interface IDriveDataSourceContract : IContract
    {
        /// <summary>
        /// Called immediately after the provider instance is created. Use this to query and/or initialize the provider.
        /// </summary>
        /// <returns>The DataSourceInformation object describing the provider.</returns>
        DataSourceInformation GetInformation();

        /// <summary>
        /// Initializes the DriveDataSource Add-In.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="initializationInformation">Information about the drive and related properties.</param>
        void Initialize(ExecutionContext executionContext, ProviderInitializationInformation initializationInformation);

        /// <summary>
        /// Gets the children of the passed in parent item.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="parentItem">Get the children of this item. If null, it is a request for the root items.</param>
        /// <param name="containerOnly">Send only children which can contain other children.</param>
        /// <returns>Returns the children of the parentItem based on the passed in arguments. If null, no items are returned.</returns>
        ItemContract[] GetChildren(ExecutionContext executionContext, ItemContract parentItem, bool containerOnly);

        /// <summary>
        /// Gets the properties for a set of items.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="items">The items whose properties are requested.</param>
        /// <param name="propertyDefinitionIds">The IDs of the properties being requested for.</param>
        /// <param name="settings">Contains the properties settings for the request.</param>
        /// <returns>The properties for the passed in items.</returns>
        GetPropertyResponse GetPropertiesForItems(ExecutionContext executionContext, ItemContract[] items, Identifier[] propertyDefinitionIds, GetPropertySettings settings);

        /// <summary>
        /// Gets the item from the data which was obtained through Drag and Drop.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="data">Data from which the item is constructed.</param>
        /// <returns>Response containing the item constructed from the data or the supported state of the data specified.</returns>
        ItemDataResponse GetItemFromData(ExecutionContext executionContext, string data);

        /// <summary>
        /// Gets the list of commands that are supported in the current context.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="context">Describes the context for the command, including the items that are selected, the parent folder, etc.</param>
        /// <param name="currentCommands">The current list of commands available.</param>
        /// <returns>The list of commands supported in the given context.</returns>
        Command[] GetCommands(ExecutionContext executionContext, CommandContext context, Command[] currentCommands);

        /// <summary>
        /// Executes a provider command associated with the passed in commandId.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="commandId">The command id corresponding to the commands.</param>
        /// <param name="context">The context of the command to be executed.</param>
        /// <returns>Result of command execution.</returns>
        CommandResult ExecuteCommand(ExecutionContext executionContext, string commandId, CommandContext context);

        /// <summary>
        /// Gets the new or existing folder object for the passed in path.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="path">The workspace relative path of the folder to be created.</param>
        /// <returns>The folder object for the passed in path.</returns>
        ItemContract GetOrCreateFolder(ExecutionContext executionContext, FolderRelativePath path);

        /// <summary>
        /// Gets the items corresponding to the paths passed in.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="paths">The paths for which the items are requested.</param>
        /// <returns>The items corresponding to the passed in paths.</returns>
        ItemContract[] GetItemsByPaths(ExecutionContext executionContext, RelativePath[] paths);

        /// <summary>
        /// Gets the items corresponding to the passed in permanent ids.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="itemIds">The item ids for which the items are to be obtained.</param>
        /// <returns>The items corresponding to the passed in item ids.</returns>
        IdentifierAndItemKeyValuePair[] GetItemsByPermanentIds(ExecutionContext executionContext, Identifier[] itemIds);

        /// <summary>
        /// Gets the permanent id of the drive. This method may be called from any thread.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <returns>The provider id of the current provider.</returns>
        string GetProviderPermanentId(ExecutionContext executionContext);

        /// <summary>
        /// Gets the permanent id of the passed in iten. This method may be called from any thread.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="item">The item whose permanent id is obtained.</param>
        /// <returns>The permanent id of the passed in item.</returns>
        string GetItemPermanentId(ExecutionContext executionContext, ItemContract item);

        /// <summary>
        /// Called to download the item to the location specified.
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="item">The item to be downloaded.</param>
        /// <param name="filePath">The path where the item should be downloaded to.</param>
        /// <returns>The response for the download request, which should contains the downloaded file, and its associated array of files. </returns>
        /// </summary>
        DownloadResponse Download(ExecutionContext executionContext, ItemContract item, FilePath filePath);

        /// <summary>
        /// Called to upload the item to the specified container.
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="container">The item to which the file should be uploaded.</param>
        /// <param name="filePath">The path of the file being uploaded.</param>
        /// <param name="itemExistence">Contains information on whether the item to be uploaded already exists at the destination or not.
        /// The provider can use this information to perform any optimizations necessary prior to uploading the item.</param>
        /// <param name="children">The array of items that should be uploaded as a set. Based on the value returned by the UploadSettings related API,
        /// these might have already been uploaded.</param>
        /// <param name="circularReferencesToUploadedItem">The array of items that cannot be uploaded as a part of the current upload set since the file referes to it.
        /// This is typically the case when there are circular references where the two files refer to each other.</param>
        /// <param name="properties">Additional properties from the core, these are not specified by the provider.</param>
        /// <returns>The response for the upload request, which should contain the uploaded item, and a list of files which will be uploaded later.</returns>
        /// </summary>
        UploadResponse Upload(ExecutionContext executionContext, ItemContract container, FilePath filePath, ExistingItemInformation itemExistence, ReferencedItem[] children, ReferencedItem[] circularReferencesToUploadedItem, KeyValuePair[] properties);

        /// <summary>
        /// Deletes items.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="itemsToDelete">Items to delete.</param>
        /// <returns>The result of delete operation.</returns>
        CommandResult Delete(ExecutionContext executionContext, ItemContract[] itemsToDelete);

        /// <summary>
        /// Moves items to the target location.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="itemsToMove">Items to move.</param>
        /// <param name="targetLocation">The target location.</param>
        /// <returns>The result of move operation.</returns>
        CommandResult Move(ExecutionContext executionContext, ItemContract[] itemsToMove, ItemContract targetLocation);

        /// <summary>
        /// Renames an item.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="itemToRename">Items to rename.</param>
        /// <param name="newName">New name of the item.</param>
        /// <returns>The result of rename operation.</returns>
        CommandResult Rename(ExecutionContext executionContext, ItemContract itemToRename, string newName);

        /// <summary>
        /// Returns a list of items which reference each item in the query list
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="items">Items to retrieve where-used records for.</param>
        /// <returns>List of where-used records</returns>
        GetReferenceResponse GetReferences(ExecutionContext executionContext, ItemContract[] items);

        /// <summary>
        /// Executes the specified Method and returns a KeyValueList of items to the Add-In Repository
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="method">Method to be executed</param>
        /// <param name="parameters">Only provider specific parameters</param>
        /// <returns>KeyValueList of items to be returned to the Add-In Repository</returns>
        KeyValuePair[] ExecuteMethod(ExecutionContext executionContext, string method, KeyValuePair[] parameters);

        /// <summary>
        /// Gets the thumbnail for the item's preview image.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="item">The item for which the preview image is needed.</param>
        /// <param name="maximumSize">The maximum size of the thumbnail.</param>
        /// <returns>The thumbnail image bytes.</returns>
        byte[] GetThumbnail(ExecutionContext executionContext, ItemContract item, int maximumSize);

        /// <summary>
        /// Gets the version information.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="item">The item to get version information from.</param>
        /// <param name="localFileName">The name of the local file.</param>
        /// <param name="versionIdentityCreateDate">The create date from the version identity.</param>
        /// <param name="versionIdentityLastModifiedDate">The last modified date from the version identity.</param>
        /// <param name="currentLastModifiedDate">The current last modified date.</param>
        /// <param name="versionIdentityProperties">The version identity properties.</param>
        /// <returns>The version information.</returns>
        VersionInformation GetVersionInformation(ExecutionContext executionContext, ItemContract item, FilePath localFileName, DateTime versionIdentityCreateDate, DateTime versionIdentityLastModifiedDate, DateTime currentLastModifiedDate, KeyValuePair[] versionIdentityProperties);

        /// <summary>
        /// Provides notification for a Sign-Out (Logout) operation
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        void SignOut(ExecutionContext executionContext);

        /// <summary>
        /// Provides notification for a Sign-In (Login) operation
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        void SignIn(ExecutionContext executionContext);

        /// <summary>
        /// Notifies the provider when the Single Sign-On (SSO) status has changed.
        /// </summary>
        /// <param name="isLoggedIn">Whether or not the user is logged into SSO.</param>
        void SingleSignOnLoginStatusChanged(bool isLoggedIn);

        /// <summary>
        /// Displays the about window for the Add-In
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        void About(ExecutionContext executionContext);
        
        /// <summary>
        /// Gets the Inventor project file that this file should be associated with.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="relativePathOfItem">The item to find the Inventor project file.</param>
        /// <returns>Full path and name of Inventor project file.</returns>
        string GetInventorProjectFile(ExecutionContext executionContext, RelativePath relativePathOfItem);

        /// <summary>
        /// Provider can override the path prefixes for related data.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="path">The array of workspace relative paths for which the prefixes are requested.</param>
        /// <returns>The array of new path prefixes for the given list of paths.</returns>
        KeyValuePair[] GetOverridePathPrefixForRelatedData(ExecutionContext executionContext, RelativePath[] path);

        /// <summary>
        /// Determines which file operations are allowed when moving the source items to the target folder.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="sourceItems">Items to move.</param>
        /// <param name="targetFolder">Folder to move source items to.</param>
        /// <param name="allowedOperations">The allowed file operations.</param>
        /// <returns>Results of file operations (for each)</returns>
        AllowedFileOperationResults IsFileOperationAllowed(ExecutionContext executionContext, RelativePath[] sourceItems, FolderRelativePath targetFolder, FileOperations allowedOperations);

        /// <summary>
        /// Gets the display name of property from its system name
        /// </summary>
        /// <param name="systemName">Provider's system name</param>
        /// <returns>Display name</returns>
        string GetPropertyDisplayNameFromSystemName(string systemName);

        /// <summary>
        /// Creates a new folder with the passed in parent folder and other properties.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="parentFolder">The parent folder.</param>
        /// <param name="desiredPrefix">The desired prefix</param>
        /// <param name="existingItemsWithPrefix">If any items have the desired prefix this will return those relative paths</param>
        /// <returns>New / existing folder item depending on if the folder already exists at the indicated location.</returns>
        ItemContract NewFolder(ExecutionContext executionContext, ItemContract parentFolder, string desiredPrefix, RelativePath[] existingItemsWithPrefix);

        /// <summary>
        /// Called when the Add-In instance is shut down.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        void Shutdown(ExecutionContext executionContext);

        /// <summary>
        /// Requests that a specific item be transformed from one type to another.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="item">The content bundle to translate</param>
        /// <param name="translationType">The type of translation to perform</param>
        /// <param name="outputPath">The desired path of the item on disk</param>
        /// <param name="customParameters">List of custom parameters</param>
        /// <returns>A filename that stores the result</returns>
        TranslationResponse TranslateItem(ExecutionContext executionContext, ItemContract item, string translationType, string outputPath, KeyValuePair[] customParameters);

        /// <summary>
        /// Returns the upload settings
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="fileSizesInNextLevel">All the file sizes available in the list of items being uploaded in the next level</param>
        /// <returns>
        /// The upload settings used by the core in order to optimize uploading large number of items to the provider.
        /// </returns>
        UploadSettings GetUploadSettings(ExecutionContext executionContext, long[] fileSizesInNextLevel);

        /// <summary>
        /// Request to lock the item being edited in the drive data source.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="item">File which needs to be locked.</param>
        /// <returns>Result of the lock operation.</returns>
        LockResponse LockFile(ExecutionContext executionContext, ItemContract item);

        /// <summary>
        /// Request to unlock a file.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="item">File which needs to be unlocked.</param>
        /// <returns>Result of the unlock operation.</returns>
        LockResponse UnlockFile(ExecutionContext executionContext, ItemContract item);

        /// <summary>
        /// Gets the lock status of the collection of items.
        /// </summary>
        /// <param name="executionContext">Context in which the Add-In is being executed.</param>
        /// <param name="items">Files which needs status information.</param>
        /// <returns>Lock status of the requested files.</returns>
        LockStatusResponse GetLockStatus(ExecutionContext executionContext, ItemContract[] items);
    }
}
