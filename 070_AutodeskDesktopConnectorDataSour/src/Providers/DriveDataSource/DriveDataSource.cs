using Autodesk.Common;
using Autodesk.Common.Globalize;
using Autodesk.Common.IO;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.CoreServices;
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>Class declaration for drive data source</summary>
    public abstract class DriveDataSource
    {
        /// <summary> Gets the data source request identifier name </summary>
        public abstract string RequestIdName { get; }

        /// <summary>
        /// Culture resources are set up before any derived constructor runs.
        /// </summary>
        protected DriveDataSource()
        {
            AssemblyCultureSingleton.Initialize();
        }

        /// <summary>Get capabilities of the DataSource as well as information about the datasource instance, such as display name and path to icon.
        /// </summary>
        /// <returns>
        /// an instance of the DataSourceInformation struct.
        /// </returns>
        public abstract DataSourceInformation GetInformation();

        /// <summary>Enumerates items starting from the parentItem</summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="foldersOnly"> If true, only return folder items, or return files and folders</param>
        /// <param name="parentItem">The parent of the child items to return</param>
        /// <returns>An array structure of items.</returns>
        public abstract System.Collections.Generic.IEnumerable<Item> GetChildren(ExecutionContext executionContext, Item parentItem, bool foldersOnly);

        /// <summary>Gets property values for the given property ids for the specified items</summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="items">Items for which to retrieve property values</param>
        /// <param name="propertyDefinitionIds">The ids of the properties for which to retrieve values</param>
        /// <param name="settings">
        /// Settings for the get property values request.
        /// Whether the enquiry is requested by default or from user, or from a background process
        /// Whether the current filesystem state is needed
        /// </param>
        /// <returns>
        /// A structure that contains the values of the requested properties
        /// </returns>
        public abstract GetPropertyValuesResponse GetPropertyValues(ExecutionContext executionContext, IEnumerable<Item> items, IEnumerable<string> propertyDefinitionIds, GetPropertyValuesSettings settings);

        /// <summary>Gets commands for a given selection</summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="selectionContext">Selection</param>
        /// <param name="currentCommands">Current commands</param>
        /// <returns>
        /// Array of commands valid for this set of items.
        /// </returns>
        public abstract IEnumerable<Command> GetCommands(ExecutionContext executionContext, CommandContext selectionContext, IEnumerable<Command> currentCommands);

        /// <summary>Executes a command</summary>
        /// <param name="executionContext">executionContext
        /// </param>
        /// <param name="commandId">The command identifier (unique for each object type - ie Item, Drive, Datasource).</param>
        /// <param name="selectionContext">selectionContext</param>
        /// <returns>
        /// The items affected by the result of the command, a parameter which specifies if the changes can be handled locally, and a CommandStatus result.
        /// </returns>
        public abstract CommandResult ExecuteCommand(ExecutionContext executionContext, string commandId, CommandContext selectionContext);

        /// <summary>Get or create the folder identified by the path</summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="path">path to get or create</param>
        /// <returns>the folder item</returns>
        public abstract Item GetOrCreateFolder(ExecutionContext executionContext, FolderRelativePath path);

        /// <summary>
        /// Returns items for the specified paths.
        /// If an item does not exist, the returned item should be null.
        /// The returned array should have the same length as the input array and in the same order as it.
        /// </summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="paths">The relative paths the items to be returned</param>
        /// <returns>the item collection</returns>
        public abstract IEnumerable<Item> GetItemsByPaths(ExecutionContext executionContext, IEnumerable<RelativePath> paths);

        /// <summary>
        /// Returns items with the specified permanentIds.
        /// </summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="permanentIds">An enumerable list of the permanent Ids of the items to get</param>
        /// <returns>An IDictionary that is keyed off of PermanentId</returns>
        public abstract IDictionary<string, Item> GetItemsByPermanentIds(ExecutionContext executionContext, IEnumerable<string> permanentIds);

        /// <summary>Gets the permanent id of an item which is the delegate from workspace externalId</summary>
        /// <param name="executionContext">Execution context</param>
        /// <returns>The permanent id</returns>
        public abstract string GetDataSourcePermanentId(ExecutionContext executionContext);

        /// <summary>
        /// Gets the permanent id of an item which the delegate from workspace externalId will request for external Id mapping.
        /// permanent id of an item should be a constant id for this item during this data source session.
        /// </summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="item">item will be used to get permanent Id</param>
        /// <returns>The permanent id</returns>
        public abstract string GetItemPermanentId(ExecutionContext executionContext, Item item);

        /// <summary>
        /// Downloads content (possibly asynchronously).
        /// </summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="item">an item to get the file to a local path</param>
        /// <param name="filePath">the path to download contents to</param>
        /// <returns>a structure containing the version Identity (given to this data source by the repository) if included by item.</returns>
        public abstract DownloadResponse Download(ExecutionContext executionContext, Item item, FilePath filePath);

        /// <summary>
        /// Uploads content (possibly asynchronously).
        /// </summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="parentFolder">parent folder to upload a local file</param>
        /// <param name="filePath">the path to upload contents from</param>
        /// <param name="itemExistence">an struct with the name of the item to be created and informating indicating whether an item with the same name already exists in the data source.</param>
        /// <param name="childReferences">a list of references to files externally referenced from the uploaded file.</param>
        /// <param name="circularReferencesToUploadedItem">a list of reference items pointing to the uploaded file if the commond causes circular references.</param>
        /// <param name="versionIdentityProperties">Properties supplied by the repository to uniquely identify the version of the downloaded file</param>
        /// <returns>an UploadResponse struct with the possibly renamed uploaded item.</returns>
        public abstract UploadResponse Upload(ExecutionContext executionContext, Item parentFolder, FilePath filePath, ExistingItemInformation itemExistence, IEnumerable<ReferencedItem> childReferences, IEnumerable<ReferencedItem> circularReferencesToUploadedItem, IDictionary<string, string> versionIdentityProperties);

        /// <summary>
        /// Deletes specified items
        /// </summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="itemsToDelete">An array of items to delete</param>
        /// <returns>
        /// List of deleted items, a parameter which specifies if the changes can be deleted locally, and a CommandStatus result.
        /// </returns>
        public abstract CommandResult Delete(ExecutionContext executionContext, IEnumerable<Item> itemsToDelete);

        /// <summary>
        /// Moves specified Items
        /// </summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="itemsToMove">Items to be moved</param>
        /// <param name="targetLocation">Target location to move items to</param>
        /// <returns>a CommandResult structure or null if not supported</returns>
        public abstract CommandResult Move(ExecutionContext executionContext, IEnumerable<Item> itemsToMove, Item targetLocation);

        /// <summary>
        /// Rename specified Item
        /// </summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="itemToRename">The item to be renamed</param>
        /// <param name="newName">The item should be renamed to</param>
        /// <returns>a CommandResult structure with the renamed item.</returns>
        public abstract CommandResult Rename(ExecutionContext executionContext, Item itemToRename, string newName);
        /// <summary>
        /// Gets references to other files to be included with the specified files
        /// </summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="items">The items for which to get references</param>
        /// <returns>a structure that contains information about the related files</returns>
        public abstract GetReferenceResponse GetReferences(ExecutionContext executionContext, IEnumerable<Item> items);

        /// <summary>Called by the DesktopConnector to get an thumbnail image for the specified item</summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="item">The item for which to return the thumbnail image (PNG file bytes) for</param>
        /// <param name="maximumSize">The maximum x/y size of the thumbnail</param>
        /// <returns>An array of bytes containing the PNG file for the thumbnail image.</returns>
        /// <remarks>Must be called after Initialize.</remarks>
        public abstract byte[] GetThumbnail(ExecutionContext executionContext, Item item, int maximumSize);

        /// <summary>
        /// Gets the information about whether a version corresponding to the specified properties is available in the data source.
        /// </summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="item">the item for which to find the version</param>
        /// <param name="localFileName">path to downloaded file</param>
        /// <param name="versionIdentityCreateDate">Create date of the version supplied by the repository, you can ignore it if it doesn't apply to your DataSource</param>
        /// <param name="versionIdentityLastModifiedDate">Last-Modified date of the version supplied by the repository, you can ignore it if it doesn't apply to your DataSource</param>
        /// <param name="currentLastModifiedDate">Last-Modified date of the file on disk, you can ignore it if it doesn't apply to your DataSource</param>
        /// <param name="versionIdentityProperties">Properties supplied by the repository to uniquely identify the version of the downloaded file</param>
        /// <returns>a structure that contains information about whether the version is available</returns>
        public abstract VersionInformation GetVersionInformation(ExecutionContext executionContext, Item item, FilePath localFileName, DateTime versionIdentityCreateDate, DateTime versionIdentityLastModifiedDate, DateTime currentLastModifiedDate, IDictionary<string, string> versionIdentityProperties);

        /// <summary>Signs out the user from the current DataSource account</summary>
        /// <param name="executionContext">Execution context</param>
        public abstract void SignOut(Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext executionContext);

        /// <summary>Signs in the user from the current environment</summary>
        /// <param name="executionContext">Execution context</param>
        public abstract void SignIn(Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext executionContext);

        /// <summary>Called when the About action is selected by the user</summary>
        /// <param name="executionContext">Execution context</param>
        public abstract void About(Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext executionContext);

        /// <summary>
        /// The base just calls the method; overrides can wrap each API call, for example for
        /// tracing using the handshake values. apiMethodName and the context are unused here.
        /// </summary>
        public virtual T ExecuteApiMethodWrapper<T>(Func<T> apiMethod, string apiMethodName, ExecutionContext executionContext, IDictionary<string, string> openTracingHandshake)
        {
            return apiMethod();
        }

        public void ExecuteApiMethodWrapper(Action apiMethod, string apiMethodName, ExecutionContext executionContext, IDictionary<string, string> openTracingHandshake)
        {
            // Wraps the action as a Func returning a dummy true, so overriding the generic wrapper
            // covers void calls too.
            ExecuteApiMethodWrapper(() => { apiMethod(); return true; }, apiMethodName, executionContext, openTracingHandshake);
        }

        /// <summary>
        /// Gets an item from data
        /// </summary>
        /// <param name="data">data of the dragged files</param>
        /// <param name="executionContext">Execution context</param>
        /// <returns>
        /// The item gets from the data
        /// </returns>
        public virtual GetItemFromDataResponse GetItemFromData(ExecutionContext executionContext, string data)
        {
            // The default says no drag data format is supported; override to accept dropped data.
            return new GetItemFromDataResponse(GetItemFromDataResponse.DataFormatStatus.NotSupported);
        }

        /// <summary>Executes a method</summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="method">The method that should be executed</param>
        /// <param name="parameters">The parameters for the method</param>
        /// <returns>
        /// An enumerable of StringProperties, the first one will be the result of the method
        /// Returning a null/empty IEnumerable means no results.
        /// </returns>
        public virtual IEnumerable<StringProperty> ExecuteMethod(ExecutionContext executionContext, string method, IEnumerable<StringProperty> parameters)
        {
            // Empty means no results; the first entry, when present, is the method result.
            return Enumerable.Empty<StringProperty>();
        }

        /// <summary>A mapping from relative paths pointing to an extracted file (such as a Fabrication Parts file) to an override path prefix string.</summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="path">relative path pointing to Fabrication file(s)</param>
        /// <returns>
        /// A dictionary containing the prefix of the replacement path, relative to the Fabrication file, if items are extracted to another directory than the Fabrication file exists
        /// </returns>
        public virtual IDictionary<RelativePath, string> GetOverridePathPrefixForRelatedData(ExecutionContext executionContext, IEnumerable<RelativePath> path)
        {
            // Empty means no override prefix for any of the paths.
            return new Dictionary<RelativePath, string>();
        }

        /// <summary>Under the upload directory in the data source, return the absolute path to the .ipj file for the specified file.</summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="relativePathOfItem">relative path of the item being uploaded</param>
        /// <returns>
        /// the path to the .ipj file
        /// </returns>
        public abstract FilePath GetInventorProjectFile(ExecutionContext executionContext, RelativePath relativePathOfItem);

        /// <summary>
        /// Checks whether specified file operation - copy, move are allowed on the Proj files.
        /// </summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="sourceItems">list of source item paths for file operation</param>
        /// <param name="targetFolder">path to the destination folder</param>
        /// <param name="allowedOperations">list of file operations allowed</param>
        /// <returns>
        /// returns the results of the file operation
        /// </returns>
        public abstract AllowedFileOperationResults IsFileOperationAllowed(ExecutionContext executionContext, IEnumerable<RelativePath> sourceItems, FolderRelativePath targetFolder, FileOperation allowedOperations);

        /// <summary>
        /// Gets the Display Name associated with the given property
        /// </summary>
        /// <param name="propertyDefinitionId">Value of the property</param>
        /// <returns>The display name corresponding to the property</returns>
        public abstract string GetPropertyDisplayNameFromSystemName(string propertyDefinitionId);

        /// <summary>Get UploadSettings for the DataSource</summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="fileSizesInNextLevel">File sizes in bytes</param>
        /// <returns>
        /// UploadSettings instance
        /// </returns>
        public virtual UploadSettings GetUploadSettings(ExecutionContext executionContext, long[] fileSizesInNextLevel)
        {
            // Default upload settings with 3 as the first argument and no second value; the file
            // sizes are ignored.
            return new UploadSettings(3, null);
        }

        /// <summary>Creates a new folder before the rename operation for the new folder creation</summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="parentFolder">parent folder in which the new folder is to be created</param>
        /// <param name="desiredPrefix">desired prefix of the folder</param>
        /// <param name="existingItemsWithPrefix">items with the same prefix that already exist in the parent folder</param>
        /// <returns>
        /// The item created ready for renaming.
        /// </returns>
        public abstract Item NewFolder(ExecutionContext executionContext, Item parentFolder, string desiredPrefix, IEnumerable<RelativePath> existingItemsWithPrefix);

        /// <summary>Called by the DesktopConnector when the DataSource driver shuts down, providing an opportunity for the driver to release held resources.</summary>
        /// <param name="executionContext">Execution context</param>
        /// <remarks>
        /// Must be called after Initialize.
        /// This method is also called when the Desktop Connector is terminated (normally, or abnormally).
        /// </remarks>
        public abstract void Shutdown(Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext executionContext);

        /// <summary>Called by the DesktopConnector to request that the data source translate the item</summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="item">The item to translate</param>
        /// <param name="translationType">The type of translation that should be used</param>
        /// <param name="outputPath">The local path where the translation should be stored</param>
        /// <param name="customParameters">Array of StringProperty with string values identifying custom parameters for translation request. For example, output format, resolution for documents tranformation</param>
        /// <returns>A structure indicating the result of the request</returns>
        public abstract TranslationResponse TranslateItem(ExecutionContext executionContext, Item item, string translationType, string outputPath, StringProperty[] customParameters);

        /// <summary>
        /// Null until Initialize runs; only Initialize sets it.
        /// </summary>
        public IDataSourceConfiguration Configuration { get; private set; }

        /// <summary>Lock the specified file</summary>
        public abstract LockResponse LockFile(ExecutionContext executionContext, Item item);

        /// <summary>Unlock the specified file</summary>
        public abstract LockResponse UnlockFile(ExecutionContext executionContext, Item item);

        /// <summary>Get the lock status for the specified file or folder</summary>
        public abstract LockStatusResponse GetLockStatus(ExecutionContext executionContext, IEnumerable<Item> items);

        /// <summary>Called by the DesktopConnector to initialize the DataSource.</summary>
        /// <param name="executionContext">Execution context</param>
        /// <param name="configuration">Initialization data.</param>
        public virtual void Initialize(Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext executionContext, IDataSourceConfiguration configuration)
        {
            // Checked before anything is stored, so a failed call leaves both properties
            // unchanged.
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            // Overrides should call the base so CoreServices and Configuration are set before use.
            this.CoreServices = configuration.CoreServices;
            this.Configuration = configuration;
        }

        /// <summary>
        /// The CoreServices provided by IDS to the DataSource to use.
        /// </summary>
        /// <remarks>
        /// The CoreService should only be used after it has been passed in by calling <see cref="Initialize(ExecutionContext, IDataSourceConfiguration)"/>
        /// </remarks>
        public CoreServices.ICoreServices CoreServices { get; private set; }
    }
}
