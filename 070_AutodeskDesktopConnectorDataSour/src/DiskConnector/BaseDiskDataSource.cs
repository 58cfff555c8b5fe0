using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Common;
using Autodesk.Common.Exceptions;
using Autodesk.Common.Logging;
using Autodesk.Common.IO;
using Autodesk.Common.Windows.Utils;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.Properties;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Autodesk.DesktopConnector.DataSources.API.Providers.DiskDataSources;
using Autodesk.DesktopConnector.DataSources.API.Providers.DiskDataSources.Common;
using Autodesk.DesktopConnector.DataSources.API.DiskConnector.Identity;
using Autodesk.DesktopConnector.DataSources.API.DiskConnector.Utils;
using Autodesk.DesktopConnector.DataSources.API.DiskConnector.Extensions;
using File = System.IO.File;
using Directory = System.IO.Directory;

namespace Autodesk.DesktopConnector.DataSources.API.DiskConnector
{
    /// <summary>
    /// A base class for implementing data sources that store items on the local file system.
    /// </summary>
    /// <remarks>
    /// This is a partial implementation of <see cref="IDataSourceProvider"/>, it doesn't provide complete
    /// functionality for data source providers that want to add new actions (verbs).
    /// </remarks>
    public class BaseDiskDataSource : WorkspaceDataSource, IDisposable
    {
        private CommandHelper _commandHelper;

        private IJalvirex _jalvirexServiceClient;

        private readonly IFileIdentityManager _fileIdentityManager;

        private ConnectivityState _connectivityState;

        private DateTime _oldestFileAllowed;

        private Item _root;

        private int _rootPathLengthOverride;

        bool alreadyDisposed = false;

        /// <summary>This data source's root item.</summary>
        public Item Root { get { return _root.GetNonNullOrThrow("_root", "Root"); } }
    
        /// <summary>Helper for implementing command-verbs.</summary>
        private CommandHelper CommandHelper { get { return _commandHelper.GetNonNullOrThrow("_commandHelper", "CommandHelper"); } }

        private IJalvirex JalvirexServiceClient { get { return _jalvirexServiceClient.GetNonNullOrThrow("_jalvirexServiceClient", "JalvirexServiceClient"); } }
    
        /// <summary>This data source's pretend junction point, while this data source is installed.</summary>
        public string JunctionPoint { get; private set; }

        /// <inheritdoc/>
        public override string RequestIdName { get { return "DSK"; } }

        /// <summary>Create new instance of DiskWorkspaceDataSource</summary>
        public BaseDiskDataSource()
        {
            _fileIdentityManager = new FileIdentityManagerShim();
        }

        /// <summary>
        /// This lets tests inject the identity manager. The public constructor always uses
        /// FileIdentityManagerShim.
        /// </summary>
        internal BaseDiskDataSource(IFileIdentityManager identityManager)
        {
            _fileIdentityManager = identityManager;
        }

        /// <inheritdoc/>
        public override void Initialize(ExecutionContext executionContext, IDataSourceConfiguration configuration)
        {
            InitializeInternal(executionContext, configuration, new Jalvirex(), true);
        }

        internal void InitializeInternal(ExecutionContext executionContext, IDataSourceConfiguration configuration, IJalvirex jalvirex, bool createDirectoryIfDoesnotExist)
        {
            // The base is initialized first so that Configuration is available to the members that
            // read it.
            base.Initialize(executionContext, configuration);
            _connectivityState = configuration.ConnectivityState;
            _oldestFileAllowed = configuration.OldestFileAllowed;

            _commandHelper = new CommandHelper();
            IconFile dataSourceIcon = IconFile.FromByteArray(
                Resources.FolderIcon,
                (string)configuration.IconCacheDirectory,
                "drive");

            // Root is built once from the configured path. Until this runs, Root throws through
            // GetNonNullOrThrow.
            _root = BaseDiskDataSourceShared.GetRoot(
                BaseDiskDataSourceShared.GetRootPath(configuration, createDirectoryIfDoesnotExist),
                dataSourceIcon);

            // A null client falls back to a new Jalvirex instance.
            _jalvirexServiceClient = jalvirex ?? new Jalvirex();
        }

        internal void SetRootForTestOnly(Item item)
        {
            _root = item;
        }

        /// <inheritdoc/>
        public override DataSourceInformation GetInformation()
        {
            // SignIn and SignOut are false to match SignIn and SignOut, which throw
            // NotSupportedException.
            DataSourceCapabilities capabilities = new DataSourceCapabilities
            {
                References = true,
                Upload = true,
                Download = true,
                Delete = true,
                Thumbnails = true,
                SignIn = false,
                SignOut = false
            };

            return new DataSourceInformation(Root, capabilities);
        }

        /// <inheritdoc/>
        public override IEnumerable<Item> GetChildren(ExecutionContext executionContext, Item parentItem, bool foldersOnly)
        {
            // DateTime.MinValue means no age filter when listing. _oldestFileAllowed is only
            // consulted in Upload.
            return BaseDiskDataSourceShared.GetChildren(executionContext, Root, parentItem, foldersOnly, Configuration.WorkspaceExternalMappings, GetMaxRelativePathLength(), DateTime.MinValue, DiskConnectorType.Workspace, _connectivityState);
        }

        public override GetPropertyValuesResponse GetPropertyValues(ExecutionContext executionContext, IEnumerable<Item> items, IEnumerable<string> propertyDefinitionIds, GetPropertyValuesSettings settings)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            if (propertyDefinitionIds == null)
            {
                throw new ArgumentNullException("propertyDefinitionIds");
            }

            // Items are processed in parallel, so the order of the returned values follows neither
            // items nor propertyDefinitionIds.
            ConcurrentBag<PropertyValue> propertyValues = new ConcurrentBag<PropertyValue>();
            Parallel.ForEach(items, item =>
            {
                // A path that is not an existing directory takes the file branch, including a path
                // that no longer exists. FileInfo.Length then throws FileNotFoundException, which
                // Parallel.ForEach surfaces as an AggregateException.
                bool isChildFolder = Directory.Exists(item.Id);
                FileInfo fileInfo = null;
                DirectoryInfo dirInfo = null;

                // Only make a filesystem call once for each child, to get its
                // properties that are needed for every property value we have
                if (isChildFolder)
                {
                    dirInfo = new DirectoryInfo(item.Id);
                }
                else
                {
                    fileInfo = new FileInfo(item.Id);
                }

                foreach (string propertyDefinitionId in propertyDefinitionIds)
                {
                    bool continueToNext = false;
                    PropertyValue propertyValue = new PropertyValue(item.RelativePath.Value, propertyDefinitionId, null);
                    switch (propertyDefinitionId)
                    {
                        // The DiskDataSource uses latest version of each item by default,
                        // therefore GetPropertyValue always returns 0 for Revision
                        case "Revision":
                            propertyValue.Value = 0;
                            break;

                        case "LastModified":
                            {
                                if (!isChildFolder)
                                {
                                    fileInfo.GetNonNullOrThrow("fileInfo", "GetPropertyValues");
                                    propertyValue.Value = fileInfo.LastWriteTime;
                                }
                                else
                                {
                                    dirInfo.GetNonNullOrThrow("dirInfo", "GetPropertyValues");
                                    propertyValue.Value = dirInfo.LastWriteTime;
                                }
                            }
                            
                            break;

                        case "FileSize":
                            if (isChildFolder)
                            {
                                // continue so it doesn't add a FileSize property for child folders
                                continueToNext = true;
                            }
                            else
                            {
                                fileInfo.GetNonNullOrThrow("fileInfo", "GetPropertyValues");
                                propertyValue.Value = fileInfo.Length;
                            }
                            
                            break;
                        // Unknown property ids produce no value, not a null value.
                        default:
                            continueToNext = true;
                            break;
                    }

                    if (!continueToNext)
                    {
                        propertyValues.Add(propertyValue);
                    }
                }
            });

            return new GetPropertyValuesResponse(propertyValues);
        }

        /// <inheritdoc/>
        public override IEnumerable<Command> GetCommands(ExecutionContext executionContext, CommandContext selectionContext, IEnumerable<Command> currentCommands)
        {
            return CommandHelper.GetCommands(selectionContext, currentCommands);
        }

        /// <inheritdoc/>
        public override CommandResult ExecuteCommand(ExecutionContext executionContext, string commandId, CommandContext selectionContext)
        {
            if (string.IsNullOrEmpty(commandId))
            {
                throw new ArgumentNullException("commandId");
            }

            if (selectionContext == null)
            {
                throw new ArgumentNullException("selectionContext");
            }

            // The three command ids below are matched case-insensitively and handled here. Every
            // other id goes to CommandHelper.
            if (commandId.Equals("Platform.ClearCache", StringComparison.OrdinalIgnoreCase))
            {
                using (var enableTheming = new EnableThemingInScope(initializeComctl32Library: true))
                {
                    // A null selection becomes an empty id list, not an error.
                    var items = selectionContext.SelectedItems?.Select(i => i.Id)
                                ?? Enumerable.Empty<string>();

                    return DeleteHelper.DeleteCache(executionContext, items, Root.Id, Logger);
                }      
            }

            if (commandId.Equals("Platform.RemoveDrive", StringComparison.OrdinalIgnoreCase))
            {
                using (var enableTheming = new EnableThemingInScope(initializeComctl32Library: true))
                {
                    return DeleteHelper.RemoveDrive(executionContext, Root.Id, Logger);
                }
            }

            // For the disk connector, we want to override the "Platform.NewFolder" command.
            if (commandId.Equals("Platform.NewFolder", StringComparison.OrdinalIgnoreCase))
            {
                return CreateNewFolder(selectionContext);
            }

            return CommandHelper.ExecuteCommand(commandId, selectionContext);
        }

        public override void SetJunctionPoint(FolderPath junctionPoint)
        {
            JunctionPoint = (string)junctionPoint;
        }

        public override string RelativePathToFullPath(RelativePath relativePath)
        {
            // If relativePath starts with a separator, Path.Combine returns it unchanged and the
            // root is not applied.
            return Path.Combine(Root.Id, (string)relativePath);
        }

        /// <inheritdoc/>
        public override IEnumerable<StringProperty> ExecuteMethod(ExecutionContext executionContext, string method, IEnumerable<StringProperty> parameters)
        {
            if (method == null)
            {
                throw new ArgumentNullException("method");
            }

            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            Autodesk.DesktopConnector.DataSources.API.CoreServices.Logging.Logger?.Log(LogType.Info, "Executing method called with method name: {MethodName}", method);

            List<StringProperty> returnProperties = new List<StringProperty>();

            // Handle this: UploadFromWorkspaceCompleted
            if (method.Equals("UploadFromWorkspaceCompleted", StringComparison.OrdinalIgnoreCase))
            {
                UploadFromWorkspaceCompleted(parameters);
            }
            // Handle this: UpdateOfflineAvailabilityFilterTime
            if (method.Equals("UpdateOfflineAvailabilityFilterTime", StringComparison.OrdinalIgnoreCase))
            {
                UpdateOfflineAvailabilityFilterTime(parameters);
            }

            return returnProperties.ToArray();
        }

        /// <summary>
        /// Method to handle UploadFromWorkspaceCompleted.  We assume Platform downloaded to a temp location, wrote file w/VaultID w/properties, wrote sidecar file and has all
        /// data it needs in the parameters, so we parse them & go
        /// </summary>
        /// <param name="parameters">Parameters provided by Platform for thie call.</param>
        private void UploadFromWorkspaceCompleted(IEnumerable<StringProperty> parameters)
        {
            // ToDictionary throws ArgumentException on a duplicate or null parameter name. Keys
            // are case-sensitive.
            var paramsAsdict = parameters.ToDictionary(x => x.Name, x => x.Value, StringComparer.Ordinal);

            // if they are present, let's go with it
            if (paramsAsdict.ContainsKey("Id")
                && paramsAsdict.ContainsKey("CreateTime")
                && paramsAsdict.ContainsKey("LastModifiedTime")
                && paramsAsdict.ContainsKey("SourceCreateTime")
                && paramsAsdict.ContainsKey("SourceLastModifiedTime")
                && paramsAsdict.ContainsKey("SourceOriginalChecksum"))
            {
                string workingFile = paramsAsdict["Id"] ?? throw new InvalidOperationException("Id parameter value unexpectedly null");

                // The two target times use the current culture. The source times use round-trip
                // parsing, so an ISO 8601 string keeps its Kind. The checksum must be a plain
                // invariant integer. Any malformed value throws FormatException.
                var createTime = DateTime.Parse(paramsAsdict["CreateTime"], CultureInfo.CurrentCulture); // Need datetime in proper culture
                var modTime = DateTime.Parse(paramsAsdict["LastModifiedTime"], CultureInfo.CurrentCulture); // Need datetime in proper culture
                var sourceCreateTime = DateTime.Parse(paramsAsdict["SourceCreateTime"], null, DateTimeStyles.RoundtripKind);
                var sourceLastModifiedTime = DateTime.Parse(paramsAsdict["SourceLastModifiedTime"], null, DateTimeStyles.RoundtripKind);
                var sourceOriginalChecksum = int.Parse(paramsAsdict["SourceOriginalChecksum"], NumberStyles.Integer, CultureInfo.InvariantCulture);

                UploadFromWorkspaceCompleted_(workingFile, createTime, modTime, sourceCreateTime, sourceLastModifiedTime, sourceOriginalChecksum, parameters);
            }
        }

        /// <summary>
        /// /// Method to handle UploadFromWorkspaceCompleted.  We assume Platform downloaded to a temp location, wrote file w/VaultID w/properties, wrote sidecar file and has all
        /// data it needs in the parameters, so we parse them & go
        /// </summary>
        private void UploadFromWorkspaceCompleted_(string fileName, DateTime createTime, DateTime modTime, DateTime sourceCreateTime,
            DateTime sourceLastModifiedTime, int sourceOriginalChecksum, IEnumerable<StringProperty> parameters)
        {
            FileInfo finfo = new FileInfo(fileName);
            try
            {
                // The times are only rewritten when the file still carries exactly the source
                // times, which means it is unchanged since it was written. DateTime equality
                // compares ticks and ignores Kind.
                if (finfo.CreationTime == sourceCreateTime && finfo.LastWriteTime == sourceLastModifiedTime)
                {
                    finfo.IsReadOnly = false;
                    finfo.CreationTime = createTime;
                    finfo.LastWriteTime = modTime;
                }
            }
            catch (IOException ex)
            {
                Logger?.Log(LogType.Warn, (IEnumerable<string>)null, (IEnumerable<KeyValuePair<string, string>>)null, ex, "Unable to update CreationTime and LastWriteTime for {FileName}", fileName);
            }

            // write into MagLock now.
            var fileIdentity = new FileIdentityMetadataManager.FileIdentityMetadata();
            fileIdentity.OriginalCreateTime = createTime;
            fileIdentity.OriginalLastModifiedTime = modTime;
            fileIdentity.OfflineAvailabilityFilterTime = DateTime.Now;
            fileIdentity.OriginalChecksum = sourceOriginalChecksum;
            var fileIdProperties = new Collection<FileIdentityMetadataManager.FileIdentityMetadata.ProviderProperty>();

            // Get the property bag values from the parameters
            foreach (StringProperty prop in parameters)
            {
                string fileMetaDataParameterName = "CFileMetaProperty:";

                // The prefix match ignores case and the prefix is stripped. For example,
                // "cfilemetaproperty:PartNumber" is stored as "PartNumber".
                if (prop.Name.StartsWith(fileMetaDataParameterName, StringComparison.OrdinalIgnoreCase))
                {
                    string propertyName = prop.Name.Remove(0, fileMetaDataParameterName.Length);
                    fileIdProperties.Add(new FileIdentityMetadataManager.FileIdentityMetadata.ProviderProperty(propertyName, prop.Value));
                }
            }

            fileIdentity.Properties = fileIdProperties;
            FileIdentityMetadataManager.WriteMetadata(fileName, fileIdentity);

            // Update the C-File with the cached identity and file size
            BaseDiskDataSourceShared.WriteCFileForFolder(Root, finfo.Directory, recurse: true, _connectivityState);
        }

        /// <summary>
        /// Method to handle UpdateOfflineAvailabilityFilterTime.  We assume Platform has determined a working file has local changes and wants
        /// to update the filter time to 'now'.  We update the extended attributes of the working file, and we parse them & go
        /// </summary>
        /// <param name="parameters">Parameters provided by Platform for thie call.</param>
        private void UpdateOfflineAvailabilityFilterTime(IEnumerable<StringProperty> parameters)
        {
            Autodesk.DesktopConnector.DataSources.API.CoreServices.Logging.Logger?.Log(LogType.Debug, "Updating offline filter time");

            // Only the first parameter's value is used, whatever its name. An empty sequence makes
            // First throw InvalidOperationException.
            string workingFile = parameters.First().Value;   //WorkingFile is first and should be only param
            if (workingFile == null || string.IsNullOrWhiteSpace(workingFile))
            {
                throw new ArgumentOutOfRangeException("parameters");

            }

            //stash the FilterTime in the WorkingFile's ADS named MagLock (same as where the metadata is being stored)
            FilePath filepath = new FilePath(ConvertPathToFullPath(workingFile));
            OfflineFilterUpdater offlineTimeUpdater = new OfflineFilterUpdater(_fileIdentityManager);
            offlineTimeUpdater.UpdateOfflineFilterTime(filepath, DateTime.Now);

        }

        /// <inheritdoc/>
        public override Item GetOrCreateFolder(ExecutionContext executionContext, FolderRelativePath path)
        {
            return BaseDiskDataSourceShared.GetOrCreateFolder(executionContext, Root, path, Configuration.WorkspaceExternalMappings, GetMaxRelativePathLength(), DiskConnectorType.Workspace, _connectivityState, Logger);
        }

        /// <inheritdoc/>
        public override IEnumerable<Item> GetItemsByPaths(ExecutionContext executionContext, IEnumerable<RelativePath> paths)
        {
            return BaseDiskDataSourceShared.GetItemsByPaths(executionContext, Root, paths, Configuration.WorkspaceExternalMappings, GetMaxRelativePathLength(), DateTime.MinValue, DiskConnectorType.Workspace, _connectivityState);
        }

        /// <inheritdoc/>
        public override IDictionary<string, Item> GetItemsByPermanentIds(ExecutionContext executionContext, IEnumerable<string> permanentIds)
        {
            return BaseDiskDataSourceShared.GetItemsByPermanentIds(Root, permanentIds, Configuration.WorkspaceExternalMappings, GetMaxRelativePathLength(), DiskConnectorType.Workspace, _connectivityState);
        }

        /// <inheritdoc/>
        public override string GetDataSourcePermanentId(ExecutionContext executionContext)
        {
            // The data source's permanent id is the root's full path.
            return Root.Id;
        }

        /// <inheritdoc/>
        public override string GetItemPermanentId(ExecutionContext executionContext, Item item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // The permanent id is the full path, so a rename or move changes it.
            return item.Id;  //full path name it turn out...
        }

        /// <inheritdoc/>
        public override DownloadResponse Download(ExecutionContext executionContext, Item item, FilePath filePath)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            IOHelper.FileCopy(item.Id, filePath.Value);
            PostCopyFileSetProperties(new FileInfo(item.Id), new FileInfo(filePath.Value));
            return new DownloadResponse();
        }

        /// <inheritdoc/>
        public override UploadResponse Upload(
            ExecutionContext executionContext, 
            Item parentFolder, 
            FilePath filePath, 
            ExistingItemInformation itemExistence, 
            IEnumerable<ReferencedItem> childReferences,
            IEnumerable<ReferencedItem> circularReferencesToUploadedItem,
            IDictionary<string, string> versionIdentityProperties)
        {
            if (String.IsNullOrEmpty(filePath?.Value))
            {
                throw new ArgumentNullException("filePath");
            }

            string newItemName = Path.GetFileName(filePath.Value);
            string newItemId = Path.Combine(parentFolder.ShellCasedPath(), newItemName);
            FileInfo destInfo = new FileInfo(newItemId);
            bool fileExists = false;
            bool overwroteExistingItem = false;
            // The destination's identity metadata is read before the destination is deleted, moved
            // over or copied over. This keeps the old metadata so its filter time can be rewritten
            // at the end.
            var destFileMetaData = FileIdentityMetadataManager.ReadMetadata(newItemId);

            if (destInfo.Exists)
            {
                fileExists = true;
                // check the offline filter time date if it's in offline mode
                // when it has newer time, it bypasses the copying
                if (_connectivityState == ConnectivityState.Offline)
                {
                    // Offline, an existing destination is reported as Updated only when it carries
                    // metadata whose filter time is at or after _oldestFileAllowed. Both sides are
                    // compared in UTC. Otherwise the item is reported as Created even though the
                    // file is still replaced below.
                    overwroteExistingItem = destFileMetaData != null && //only overwrite if not offline or on srcFileMeta exists
                            destFileMetaData.OfflineAvailabilityFilterTime.ToUniversalTime() >= _oldestFileAllowed.ToUniversalTime();
                }
                else
                {
                    overwroteExistingItem = true;
                }
                // needed for SoftDelete when Item is Read-Only! Setting it to normal!
                if (destInfo.IsReadOnly)
                {
                    destInfo.IsReadOnly = false;
                }
            }

            // Bypass copying or moving the file if the source file path is the same as destination (which can happen when user save_as / "copy local" to point to the workspace itself)
            bool sourceFileIsIdenticalDestinationFile = ((string)filePath).Equals(newItemId, StringComparison.OrdinalIgnoreCase);
            bool shouldWriteCFile = BaseDiskDataSourceShared.ShouldWriteCFile(executionContext);
            FileInfo sourceFileInfo = new FileInfo(filePath.Value);
            // Refresh fills the FileInfo cache while the file is still at its source path. In
            // workspace mode the file is moved away below, and PostCopyFileSetProperties then
            // reads the source times from this cache. Without the refresh, the first property read
            // would happen after the move and would not see the original times.
            sourceFileInfo.Refresh();

            if (!sourceFileIsIdenticalDestinationFile)
            {
                // Move instead of copy if:
                //  - we are in workspace mode
                if (shouldWriteCFile)
                {
                    if (fileExists)
                    {
                        // SendFileToRecycleBin defaults to false when the instruction is absent.
                        bool deleteFlag = ShouldSendToRecycleBin(executionContext);

                        // If we are Soft-Deleting a file that is not versioned, then delete it forcibly
                        if (FileIdentityMetadataManager.MetadataExists(newItemId) == false)
                        {
                            deleteFlag = true;
                        }

                        // delete the file if it exists in the destination location
                        // if it is read-only it will be deleted in SafeDelete/TryDelete function
                        Autodesk.Common.IO.File.SafeDelete(newItemId, deleteFlag, Logger);
                    }
                    // The destination was deleted first because File.Move throws IOException when
                    // the destination already exists. The source file no longer exists after this
                    // line.
                    IOHelper.FileMove(filePath.Value, newItemId);
                }
                else
                {
                    // Outside workspace mode the source is kept and the destination is
                    // overwritten.
                    IOHelper.FileCopy(filePath.Value, newItemId, overwrite: true);
                }
            }

            // Even if the file didn't actually need copying or moving at all write the file info I need
            PostCopyFileSetProperties(sourceFileInfo, new FileInfo(newItemId));
            // The times were just rewritten, so the cached values are refreshed before they are
            // used for the new metadata.
            destInfo.Refresh();

            // Copying file would turn readonly flag when readonly sidecar file exists (MFIL-74301 and MFIL-74442)
            // when readonly sidecar file exists, remove it
            destInfo.IsReadOnly = false;

            // Update MagLock alternative stream file to indicate the filtering date to this file
            if (destFileMetaData != null)
            {
                destFileMetaData.OfflineAvailabilityFilterTime = DateTime.Now;
                FileIdentityMetadataManager.WriteMetadata(newItemId, destFileMetaData);
            }

            // Try Calculate and store the identity of this file metadata for data sources that need this (usually only when offline)
            if (shouldWriteCFile && _connectivityState == ConnectivityState.Offline)
            {
                var fileMetadata = new FileIdentityMetadataManager.FileIdentityMetadata
                {
                    OriginalCreateTime = destInfo.CreationTime,
                    OriginalLastModifiedTime = destInfo.LastWriteTime,
                    OfflineAvailabilityFilterTime = DateTime.Now,
                    OriginalChecksum = Checksum.TryCalculateCrc32(newItemId),
                };

                // On a Save As, we want to keep the original ProviderProperties: PartNumber for ex. (ACAD-17F2)
                if (null != versionIdentityProperties)
                {
                    var providerProperties = fileMetadata.Properties;
                    foreach (var property in versionIdentityProperties)
                        providerProperties.Add(new FileIdentityMetadataManager.FileIdentityMetadata.ProviderProperty(property.Key, property.Value));
                }

                FileIdentityMetadataManager.WriteMetadata(newItemId, fileMetadata);
            }

            Item resultItem = BaseDiskDataSourceShared.GetItemById(
                this.Root, newItemId,
                this.Configuration.WorkspaceExternalMappings,
                GetMaxRelativePathLength(), DiskConnectorType.Workspace, _connectivityState);

            // Updated versus Created comes only from overwroteExistingItem. In offline mode that
            // flag depends on the metadata filter time, not just on whether the file existed.
            return new UploadResponse(resultItem, overwroteExistingItem ? UploadResponse.UploadedItemStatus.Updated : UploadResponse.UploadedItemStatus.Created, null);
        }

        /// <inheritdoc/>
        public override CommandResult Delete(ExecutionContext executionContext, IEnumerable<Item> itemsToDelete)
        {
            return BaseDiskDataSourceShared.Delete(executionContext, Root, itemsToDelete, Logger);
        }

        /// <inheritdoc/>
        public override CommandResult Move(ExecutionContext executionContext, IEnumerable<Item> itemsToMove, Item targetLocation)
        {
            if (itemsToMove == null)
            {
                throw new ArgumentNullException("itemsToMove");
            }

            List<Item> movedToItems = new List<Item>();
            List<Item> itemsBeingDeleted = new List<Item>();

            // Items are moved one by one. A failure throws at that item, and earlier moves are
            // left in place. Each moved original is reported as deleted, and its new location as
            // added.
            foreach (Item itemToMove in itemsToMove)
            {
                string newLocation = Path.Combine(targetLocation.ShellCasedPath(), itemToMove.Name);

                FileSystemInfo targetInfo = null;
                if (itemToMove.IsFolder)
                {
                    IOHelper.DirectoryMove(itemToMove.Id, newLocation);
                    targetInfo = new DirectoryInfo(newLocation);
                }
                else
                {
                    // clear the ReadOnly attribute before MOVE
                    BaseDiskDataSourceShared.ClearReadonlyBit(itemToMove.Id);

                    // MOVE the file to target location
                    IOHelper.FileMove(itemToMove.Id, newLocation);
                    targetInfo = new FileInfo(newLocation);
                }

                movedToItems.Add(
                    BaseDiskDataSourceShared.ItemFromFileSystemInfo(
                        this.Root, 
                        targetInfo, 
                        this.Configuration.WorkspaceExternalMappings, 
                        true, 
                        GetMaxRelativePathLength(), DiskConnectorType.Workspace, _connectivityState));

                itemsBeingDeleted.Add(itemToMove);
            }
            
            return new CommandResult(
                movedToItems.ToArray(),
                null,
                itemsBeingDeleted.ToArray());
        }

        /// <inheritdoc/>
        public override CommandResult Rename(ExecutionContext executionContext, Item itemToRename, string newName)
        {
            return BaseDiskDataSourceShared.Rename(Root, itemToRename, newName, Configuration.WorkspaceExternalMappings, GetMaxRelativePathLength(), DiskConnectorType.Workspace, _connectivityState);
        }

        /// <inheritdoc/>
        public override GetReferenceResponse GetReferences(ExecutionContext executionContext, IEnumerable<Item> items)
        {
            if (executionContext == null)
            {
                throw new ArgumentNullException("executionContext");
            }

            HashSet<Item> resultItems = new HashSet<Item>();
            HashSet<Item> resultAlreadyInTargetWorkSpace = new HashSet<Item>();
            HashSet<ReferenceWithIdentity> references = new HashSet<ReferenceWithIdentity>();
            HashSet<GetReferenceError> referenceErrors = new HashSet<GetReferenceError>();
            HashSet<MissingReference> missingReferences = new HashSet<MissingReference>();

            if (items == null)
            {
                return new GetReferenceResponse(Enumerable.Empty<Item>(), Enumerable.Empty<Reference>());
            }

            // DataSource DS gets passed the Inventor Project file to use (if it needs one) through additional instructions
            // This can be null or empty if the DS does not need an inventor project file
            string inventorProjectFileFullPath = null;
            // A null AdditionalInstructions always throws. The project file entry itself is
            // optional and may stay null.
            if (executionContext.AdditionalInstructions == null)
            {
                throw new ArgumentOutOfRangeException("executionContext", "Path Prefix Override is Required");

            }
            else
            {
                inventorProjectFileFullPath = executionContext.GetAdditionalInstructionsPropertyByName("InventorProjectFile")?.Value;
            }

            // This is the root path of the workspace that Platform wants references for
            // When using IPJ Swap feature from DAC, this will point to the original workspace path (i.e. project files returned from GetWorkspacePath in DAC)
            // When NOT using IPJ Swap feature, this will point to the actual workspace for which references are being requested (i.e. typically Workspace.WorkspaceRoot... typically GetWorkspacePath in DAC)
            StringProperty targetWorkspaceRootProperty = executionContext.GetAdditionalInstructionsPropertyByName("TargetWorkspaceRoot");
            string targetWorkspaceRoot = targetWorkspaceRootProperty?.Value;

            // FPNS need to be returned by GetReferences
            // They are overrides from the DataSource
            // This is used by AddReferencedItem to override the path returned to Platform
            StringProperty pathPrefixOverrideProperty = executionContext.GetAdditionalInstructionsPropertyByName("PathPrefixOverride");
            // Only the override's Name is checked here. A present name with a null Value throws
            // InvalidOperationException on the next line.
            if (String.IsNullOrEmpty(pathPrefixOverrideProperty?.Name))
            {
                throw new ArgumentOutOfRangeException("executionContext", "Path Prefix Override is Required");

            }

            var pathOverrides = DataContractSerializer.DeserializeFromXmlString<Dictionary<string, string>>(
                pathPrefixOverrideProperty.Value ?? throw new InvalidOperationException("Path Prefix Override Value unexpectedly null"));

            // The deserialized map is rebuilt with a case-insensitive comparer, because the keys
            // are relative paths matched against each item's RelativePath.
            pathOverrides = new Dictionary<string, string>(pathOverrides, StringComparer.OrdinalIgnoreCase);

            // For each requested file
            // Ask Jalvirex for the references
            foreach (var requestedFile in items)
            {
                IEnumerable<Item> itemsForRequestedFile = null;
                // Ask Jalvirex
                Jalvirex.GetReferencesResult getReferencesResult = JalvirexServiceClient.GetFileReferences(
                    requestedFile.Id, 
                    inventorProjectFileFullPath);

                string additionalRootPath = "";
                string pathOverride = "";
                // A file with no entry, or with an empty entry, gets an empty additional root
                // path.
                if (pathOverrides.ContainsKey(requestedFile.RelativePath.Value))
                {
                    pathOverride = pathOverrides[requestedFile.RelativePath.Value];
                }

                if (!string.IsNullOrEmpty(pathOverride))
                {
                    additionalRootPath = pathOverride;
                }

                // Set up the return values
                // Return them in the form of Items rather than paths (per work-in-progress SDK documentation)
                itemsForRequestedFile = getReferencesResult.Files.Select(
                    returnItem => BaseDiskDataSourceShared.GetItemById(Root, returnItem, false, Configuration.WorkspaceExternalMappings,
                        GetMaxRelativePathLength(), DiskConnectorType.Workspace, _connectivityState, additionalRootPath, targetWorkspaceRoot));

                resultItems.UnionWith(itemsForRequestedFile);
                resultAlreadyInTargetWorkSpace.UnionWith(itemsForRequestedFile.Where(i => i.IsAlreadyInWorkspace));

                if (getReferencesResult.MissingReferences != null)
                {
                    missingReferences.UnionWith(getReferencesResult.MissingReferences);
                }

                // If Item was not addressable the API might have returned a relative-to-the-workspace path to an item that is NOT actually in the workspace
                // Need to fix References in this instance so that Inventor still loads
                // e.g. link to non-addressable target file or target file that has been removed from workspace/pointed to a subst.drive
                HashSet<string> notAddressablePaths = new HashSet<string>(
                    itemsForRequestedFile.Where(i => !i.IsAddressable).Select(i => i.Id),
                    StringComparer.OrdinalIgnoreCase);

                foreach (var reference in getReferencesResult.References)
                {
                    // if the requested file had a name and location change from what the workspace is aware of
                    // OR
                    // if the child or parent of inventor file was not accessible to rdbms 
                    // Mark as changed
                    bool hasChanged = reference.HasChanged;
                    // A reference is marked changed when the service already says so, or when
                    // either end is not addressable in the workspace.
                    if (!hasChanged)
                    {
                        hasChanged = notAddressablePaths.Contains(reference.Child);
                    }
                    if (!hasChanged)
                    {
                        hasChanged = notAddressablePaths.Contains(reference.Parent);
                    }

                    // Add the reference to the reference list
                    // This tells Platform that even if the dependencies are the same, to re-mirror the file
                    // Can be TRUE, for cases such as: 
                    // - When the path to the reference has changed (i.e. for Plant3D, the Vault path would need to be absolute)
                    // - When a non-addressable item not found in the workspace is being referenced
                    Reference theReference = new Reference(reference.Parent, reference.Child, reference.Id, hasChanged);
                    // The set drops duplicates by parent, child, id and changed flag, so one
                    // reference reported for several requested files is returned once.
                    references.Add(new ReferenceWithIdentity(theReference));
                }

                foreach (var getReferenceError in getReferencesResult.GetReferenceErrors)
                {
                    referenceErrors.Add(new GetReferenceError(
                        getReferenceError.ProviderName,
                        getReferenceError.FileName,
                        getReferenceError.Exception));
                }
            }

            return new GetReferenceResponse(resultItems.ToArray(), references.Select(r => r.Reference).ToArray(), missingReferences.ToArray(), referenceErrors.ToArray())
            {
                ItemsAlreadyInTargetWorkspace = resultAlreadyInTargetWorkSpace
            };
        }


        /// <summary>
        /// Reference info along with identity info for a reference as the Reference class
        /// by default didn't provide a overridden hash code/equality functions
        /// provides the base behavior of returning *unique* references when returning a set
        /// </summary>
        private class ReferenceWithIdentity
        {
            public ReferenceWithIdentity(Reference reference)
            {
                Reference = reference;
            }

            public Reference Reference { get; private set; }

            public override int GetHashCode()
            {
                return Reference.ReferenceId.ToUpperInvariant().GetHashCode();
            }

            public override bool Equals(object obj)
            {
                var otherRef = obj as ReferenceWithIdentity;

                if (otherRef == null)
                {
                    return false;
                }
                // Specifically, we display one status per referenced file.
                return
                    otherRef.Reference.ChildItemId.Equals(Reference.ChildItemId, StringComparison.OrdinalIgnoreCase) &&
                    otherRef.Reference.ParentItemId.Equals(Reference.ParentItemId, StringComparison.OrdinalIgnoreCase) &&
                    otherRef.Reference.ReferenceId.Equals(Reference.ReferenceId, StringComparison.OrdinalIgnoreCase) &&
                    otherRef.Reference.HasPathChanged == Reference.HasPathChanged;
            }
        }

        /// <inheritdoc/>
        public override byte[] GetThumbnail(ExecutionContext executionContext, Item item, int maximumSize)
        {
            return BaseDiskDataSourceShared.GetThumbnail(Root, item, JunctionPoint);
        }

        /// <inheritdoc/>
        public override VersionInformation GetVersionInformation(ExecutionContext executionContext, Item item, FilePath localFileName, DateTime versionIdentityCreateDate, DateTime versionIdentityLastModifiedDate, DateTime currentLastModifiedDate, IDictionary<string, string> versionIdentityProperties)
        {
            return VersionInformation.VersionInformationNotSupported;
        }

        /// <inheritdoc/>
        public override FilePath GetInventorProjectFile(ExecutionContext executionContext, RelativePath relativePathOfItem)
        {
            return null;
        }

        /// <inheritdoc/>
        public override AllowedFileOperationResults IsFileOperationAllowed(ExecutionContext executionContext, IEnumerable<RelativePath> sourceItems, FolderRelativePath targetFolder, FileOperation allowedOperations)
        {
            return BaseDiskDataSourceShared.IsFileOperationAllowed(allowedOperations);
        }

        /// <inheritdoc/>
        public override string GetPropertyDisplayNameFromSystemName(string propertyDefinitionId)
        {
            return propertyDefinitionId;
        }

        /// <inheritdoc/>
        public override Item NewFolder(ExecutionContext executionContext, Item parentFolder, string desiredPrefix, IEnumerable<RelativePath> existingItemsWithPrefix)
        {
            return BaseDiskDataSourceShared.NewFolder(Root, parentFolder, desiredPrefix, Configuration.WorkspaceExternalMappings, GetMaxRelativePathLength(), DiskConnectorType.Workspace, _connectivityState);
        }

        /// <inheritdoc/>
        public override void Shutdown(ExecutionContext executionContext)
        {
        }

        /// <summary>A disk has no sign-in (its capabilities say so).</summary>
        public override void SignIn(ExecutionContext executionContext)
        {
            throw new NotSupportedException();
        }

        /// <summary>A disk has no sign-in (its capabilities say so).</summary>
        public override void SignOut(ExecutionContext executionContext)
        {
            throw new NotSupportedException();
        }

        /// <summary>A disk has no about page.</summary>
        public override void About(ExecutionContext executionContext)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public override TranslationResponse TranslateItem(ExecutionContext executionContext, Item item, string translationType, string outputPath, StringProperty[] customParameters)
        {
            return new TranslationResponse(TranslationResponse.TranslationStatus.NotSupported, null);
        }

        private ILogger Logger => this.CoreServices?.Logger;


        /// <summary>
        /// This mirrors the CreateDummyFiles layout. For example, "C:\w\a\f.dwg" becomes
        /// "C:\w\a\_D\f.dwg".
        /// </summary>
        internal static string GetDummyFile(string workspaceFilePath)
        {
            // Need to build path to 'Dummy' files
            // Have to insert a "Child/File" folder (PD)
            // To build, we slap the '_D' and '\' in between directory and filename.
            return Path.Combine(Path.GetDirectoryName(workspaceFilePath), @"_D", Path.GetFileName(workspaceFilePath));
        }

        private CommandResult CreateNewFolder(CommandContext context)
        {
            return BaseDiskDataSourceShared.CreateNewFolder(context, Root, Configuration.WorkspaceExternalMappings, GetMaxRelativePathLength(), DiskConnectorType.Workspace, _connectivityState);
        }

        private int GetMaxRelativePathLength()
        {
            return BaseDiskDataSourceShared.GetMaxRelativePathLength(Root, _rootPathLengthOverride);
        }

        //
        //  Support Functions and Classes
        /// <summary>
        /// A "fix" for the .NET file system functions that sometimes throw a
        /// bogus IOException when they really should be throwing a
        /// FileNotFoundException.  Who knows why, but work around that by
        /// putting the calls we use inside their own function and catching the
        /// IOException.
        /// </summary>
        private static class IOHelper
        {
            public static void FileMove(string sourceFileName, string destFileName)
            {
                HandleIOExceptions(() => File.Move(sourceFileName, destFileName));
            }

            /// <summary>
            /// Without overwrite, File.Copy throws when the destination exists, for example when
            /// Download targets an existing file.
            /// </summary>
            public static void FileCopy(string sourceFileName, string destFileName)
            {
                HandleIOExceptions(() => File.Copy(sourceFileName, destFileName));
            }

            public static void FileCopy(string sourceFileName, string destFileName, bool overwrite)
            {
                HandleIOExceptions(() => File.Copy(sourceFileName, destFileName, overwrite));
            }

            /// <summary>
            /// Directory.Move only works within one volume. A cross-volume move raises IOException,
            /// which is surfaced here as IOExpectedException.
            /// </summary>
            public static void DirectoryMove(string sourceDirName, string destDirName)
            {
                HandleIOExceptions(() => Directory.Move(sourceDirName, destDirName));
            }

            /// <summary>
            /// Convert IOException that might be thrown into an IOExpectedException.
            /// </summary>
            private static void HandleIOExceptions(Action a)
            {
                try
                {
                    a();
                }
                catch (IOException ex)
                {
                    throw new IOExpectedException(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// We need to set the file properties as they relate to the sidecar file
        /// We need to clear ReadOnly bit
        /// CFile doesn't use its own DateTime values - thats just DAC
        /// </summary>
        /// <param name="sourceFileInfo">Source File Data</param>
        /// <param name="destinationFileInfo">Destination File Data</param>
        private static void PostCopyFileSetProperties(FileInfo sourceFileInfo, FileInfo destinationFileInfo)
        {
            // Setting file times on a read-only file fails on Windows, so the bit is cleared for
            // the writes and then restored to its earlier value. Hidden, by contrast, is always
            // cleared.
            bool wasReadOnly = destinationFileInfo.IsReadOnly;
            destinationFileInfo.IsReadOnly = false;
            destinationFileInfo.CreationTime = sourceFileInfo.CreationTime;
            destinationFileInfo.LastWriteTime = sourceFileInfo.LastWriteTime;
            destinationFileInfo.LastAccessTime = sourceFileInfo.LastAccessTime;
            destinationFileInfo.IsReadOnly = wasReadOnly;
            if(destinationFileInfo.Attributes.HasFlag(FileAttributes.Hidden))
            {
                destinationFileInfo.Attributes &= ~FileAttributes.Hidden;
            }
        }

        public override void CreateDummyFiles(IEnumerable<FileRelativePath> paths)
        {
            var pathArray = paths.ToArray();
            // paths must be non-empty, and the first entry alone decides the folder. Every file
            // goes into that single _D folder by file name only. For example, "\A\B\x.dat" gives
            // "<root>\A\B\_D\x.dat".
            var dummyFolderPath = (string)pathArray[0];

            if (string.IsNullOrWhiteSpace(dummyFolderPath))
            {
                throw new ArgumentException("empty file path specified");
            }

            // The leading separator is trimmed because Path.Combine returns a rooted second
            // argument unchanged, which would drop the root.
            dummyFolderPath = dummyFolderPath.TrimStart(Path.DirectorySeparatorChar);
            dummyFolderPath = Path.GetDirectoryName(dummyFolderPath);
            dummyFolderPath = Path.Combine(Root.ShellCasedPath(), dummyFolderPath);
            dummyFolderPath = Path.Combine(dummyFolderPath, "_D");

            var di = new DirectoryInfo(dummyFolderPath);
            // The Hidden attribute is only applied when the folder is created here.
            if (!di.Exists)
            {
                di.Create();
                di.Attributes = FileAttributes.Hidden | FileAttributes.Directory;
            }

            Parallel.For(0, pathArray.Length, loopCnt => 
            {
                try
                {
                    var filePath = (string)pathArray[loopCnt];
                    if (!string.IsNullOrWhiteSpace(filePath))
                    {
                        filePath = filePath.TrimStart(Path.DirectorySeparatorChar);                        
                        filePath = Path.Combine(dummyFolderPath, Path.GetFileName(filePath));
                        CreateDummyFile(filePath);
                    }                    
                }
                catch (Exception ex)
                {
                    Logger?.Log(LogType.Error, (IEnumerable<string>)null, (IEnumerable<KeyValuePair<string, string>>)null, ex, "Unable to creaty dummy files in folder {FolderName}", di.FullName);
                }
            });
        }

        private static void CreateDummyFile(string path)
        {
            // This existence check and CreateNew are not atomic. If another writer creates the
            // file in between, CreateNew throws IOException, which the caller logs.
            if (File.Exists(path))
            {
                return;
            }

            // The result is a zero-length file. The stream is opened only to create it.
            using (var fs = new FileStream(path, FileMode.CreateNew, FileAccess.Write, FileShare.None, 8, FileOptions.None)) { }
            File.SetAttributes(path, FileAttributes.Hidden);            
        }

        private static bool ShouldSendToRecycleBin(ExecutionContext executionContext)
        {
            return executionContext.GetAdditionalInstructionsBooleanPropertyByName("SendFileToRecycleBin", false);
        }

        public virtual string ConvertPathToFullPath(string pathToConvert)
        {
            return BaseDiskDataSourceShared.ConvertPathToFullPath(Root, pathToConvert);
        }

        /// <inheritdoc/>
        public override LockResponse LockFile(ExecutionContext executionContext, Item item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            return new LockResponse(item.Id, LockResult.LockNotSupported, Autodesk.DesktopConnector.DataSources.API.Properties.Resources.LockingNotSupportedInWorkspace);
        }

        /// <inheritdoc/>
        public override LockResponse UnlockFile(ExecutionContext executionContext, Item item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            return new LockResponse(item.Id, LockResult.LockNotSupported, Autodesk.DesktopConnector.DataSources.API.Properties.Resources.LockingNotSupportedInWorkspace);
        }

        /// <inheritdoc/>
        public override LockStatusResponse GetLockStatus(ExecutionContext executionContext, IEnumerable<Item> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            // Every item is reported as not lockable, with both lock features hidden.
            return new LockStatusResponse(items.Select(i => new LockStatus(i.Id, LockState.LockingNotSupported, string.Empty, DateTime.MinValue, FeatureAvailability.Hidden, FeatureAvailability.Hidden)).ToArray());
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path sets the flag and disposes CommandHelper. A finalizer-style call
        /// with false does nothing.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (alreadyDisposed)
            {
                return;
            }

            if (isDisposing == true)
            {
                _commandHelper?.Dispose();
                alreadyDisposed = true;
            }
        }

        /// <summary>
        /// This method fixes reference for specific inventor files after its final location is decided in
        /// TransferFileDS. This calls fixReferences in JALVIREX
        /// </summary>
        /// <param name="fileToFix">This file's references will be fixed</param>
        /// <param name="finalDestinationPath">This path will be used to fix all the references</param>
        /// <param name="inventorProjectFileFullPath">This is the inventor project file path</param>
        /// <param name="updatedReferences">Set of inventor files for which references need to be fixed instead of fileToFix </param>
        public override void FixReferences(FilePath fileToFix, FilePath finalDestinationPath, FilePath inventorProjectFileFullPath, UpdatedReference[] updatedReferences)
        {
            ReferenceService referenceService = new ReferenceService(JalvirexServiceClient);
            referenceService.FixReferences(fileToFix, finalDestinationPath, inventorProjectFileFullPath, updatedReferences);
        }


        /// <summary>
        /// This method converts relative path refered in file to original absolute path based on a CAD file location 
        /// </summary>
        /// <param name="sourceRelativePath">Relative path refered in the file that need to be converted </param>
        /// <param name="defaultRelativePath">Original location of the file </param>
        /// <param name="pathPrefixOverrides"></param>
        /// <returns>Return the converted original absolute path</returns>
        public override RelativePath GetMappedPath(RelativePath sourceRelativePath, RelativePath defaultRelativePath, IDictionary<RelativePath, RelativePath> pathPrefixOverrides)
        {
            if (sourceRelativePath == null)
            {
                throw new ArgumentNullException(nameof(sourceRelativePath));
            }

            if (defaultRelativePath == null)
            {
                throw new ArgumentNullException(nameof(defaultRelativePath));
            }

            if (pathPrefixOverrides == null)
            {
                throw new ArgumentNullException(nameof(pathPrefixOverrides));
            }

            var defaultMappings = new List<Mapping<string, string>>(Configuration.DrivePathMappings.ToCommonMappings());

            // With no overrides, the configured drive mappings are used as they are. Otherwise
            // defaultRelativePath must be a key, or ArgumentException is thrown.
            if (pathPrefixOverrides.Any())
            {
                if (!pathPrefixOverrides.TryGetValue(defaultRelativePath, out var targetRelativePath))
                {
                    throw new System.ArgumentException("Value not found in pathPrefixOverrides");
                }

                // The override target is trimmed of backslashes and prefixed to each mapping
                // destination. For example, "\proj\" with destination "lib" gives "proj\lib". A
                // null source becomes "*".
                var toWorkspaceRoot = targetRelativePath.Value.Trim('\\');
                defaultMappings = new List<Mapping<string, string>>();
                foreach (var drivePathMapping in Configuration.DrivePathMappings)
                {
                    var mappingFromTargetWorkspace = System.IO.Path.Combine(toWorkspaceRoot, drivePathMapping.Destination.Value);
                    defaultMappings.Add(new Mapping<string, string>(drivePathMapping?.Source?.Value ?? "*", mappingFromTargetWorkspace));
                }
            }

            return Autodesk.Common.IO.Directory.RelativePathFromRelativePath(sourceRelativePath, defaultRelativePath, defaultMappings);
        }

        /// <summary>
        /// Setting the Override end of the Current Root path to ensure correct
        /// Path Relation
        /// </summary>
        /// <param name="length">The <see cref="int"/> length of the overriden value</param>
        public override void OverrideRootPathLength(int length)
        {
            // This value feeds GetMaxRelativePathLength. It stays 0 until it is set.
            _rootPathLengthOverride = length;
        }

        /// <summary>
        /// Decide if IPJ used is necessary for given DWGs by checking the jalvirex logic for definitions
        /// </summary>
        /// <param name="dwgFiles">set of dwg file paths</param>
        /// <returns>Returns boolean true of atleast 1 dwg needs it</returns>
        public override bool DoDwgsRequireInventorProjectFile(IEnumerable<FilePath> dwgFiles)
        {
            // Any stops at the first file that needs a project file. An empty sequence returns
            // false.
            return dwgFiles.Any(df => JalvirexServiceClient.DoesDwgRequireInventorProjectFile((string)df));
        }
    }
}
