/*
 * Serves an offline drive straight from the local workspace folder. Online-only operations such as
 * locking, download, sign-in, references and translation are answered as unsupported, empty or
 * offline. Initialize sets the root item, so it must run before anything that reads Root. Every
 * path-based call after that goes to BaseDiskDataSourceShared with the offline connector type and
 * connectivity state. ComputeChangesWhileOffline walks the root folder tree and checks each
 * visible file, and each visible folder with no visible content, against stored identity metadata
 * to list what is new or changed. Folders made by NewFolder go into a concurrent map, so
 * GetItemsByPaths marks them renamable until Rename consumes the entry.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Autodesk.Common;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.DiskConnector;
using Autodesk.DesktopConnector.DataSources.API.DiskConnector.Identity;
using Autodesk.DesktopConnector.DataSources.API.Properties;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Autodesk.DesktopConnector.DataSources.API.Providers.DiskDataSources.Common;
using Directory = System.IO.Directory;
using File = System.IO.File;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DiskDataSources.Offline
{
    public class OfflineDataSource : DriveDataSource.DriveDataSource, IDisposable
    {
        /// <summary>
        /// Handed to BaseDiskDataSourceShared.GetThumbnail together with the root item.
        /// </summary>
        private string _junctionPoint = string.Empty;
        private CommandHelper _commandHelper;
        /// <summary>
        /// Passed with Root to BaseDiskDataSourceShared.GetMaxRelativePathLength, which every
        /// path-based call asks for its length limit.
        /// </summary>
        private int _rootPathLengthOverride;
        /// <summary>
        /// Identity store that CalculateVersion compares local files against, in both the offline
        /// change scan and GetVersionInformation.
        /// </summary>
        private IFileIdentityManager _metadataManager;
        /// <summary>
        /// Set by Initialize or SetRootForTestOnly. Its Id is the full root folder path: the change
        /// scan starts there, and GetRelativePathFromFullPath strips it off.
        /// </summary>
        private Item _root;

        public Item Root
        {
            get { return ExceptionUtils.GetNonNullOrThrow(_root, "_root", "Root"); }
        }

        public override string RequestIdName
        {
            get { return "OL"; }
        }

        // List of items that are renamed in offline mode which is allowed. This is needed to make sure client side items are immediately updated to RenameState
        // corresponding to the rename operation.
        private ConcurrentDictionary<RelativePath, RelativePath> _allowableRenames;
        public OfflineDataSource()
        {
            _metadataManager = new FileIdentityManagerShim();
            _allowableRenames = new ConcurrentDictionary<RelativePath, RelativePath>();
        }
        /// <summary>
        /// Cutoff date passed to GetChildren and GetItemsByPaths. It stays DateTime.MinValue until
        /// InitializeOfflineMode sets it.
        /// </summary>
        public DateTime OldestFileAllowed { get; private set; }
        /// <summary>
        /// Stores only the cutoff date; the root location comes from the configuration given to
        /// Initialize.
        /// </summary>
        public virtual void InitializeOfflineMode(DateTime oldestFileAllowed, FilePath workspaceLocation)
        {
            OldestFileAllowed = oldestFileAllowed;
        }

        /// <summary>
        /// Locking cannot work offline, so after the null check the item gets a LockNotSupported
        /// answer without any disk access.
        /// </summary>
        public override LockResponse LockFile(ExecutionContext executionContext, Item item)
        {
            if (item == null) throw new ArgumentNullException("item");

            return new LockResponse(item.Id, LockResult.LockNotSupported, Resources.LockingNotSupportedOffline);
        }

        public override LockResponse UnlockFile(ExecutionContext executionContext, Item item)
        {
            if (item == null) throw new ArgumentNullException("item");

            return new LockResponse(item.Id, LockResult.LockNotSupported, Resources.LockingNotSupportedOffline);
        }

        public override LockStatusResponse GetLockStatus(ExecutionContext executionContext, IEnumerable<Item> items)
        {
            if (items == null) throw new ArgumentNullException("items");

            // Builds one status per input item, with locking features hidden and no lock date.
            // ToArray enumerates the items exactly once.
            return new LockStatusResponse(items.Select(i => new LockStatus(i.Id, LockState.LockingNotSupported, string.Empty, DateTime.MinValue, FeatureAvailability.Hidden, FeatureAvailability.Hidden)).ToArray());
        }

        /// <summary>
        /// Collects failures per path in a list instead of throwing, so one unreadable file or
        /// folder does not stop the rest of the scan.
        /// </summary>
        internal OfflineComputedChanges ComputeChangesWhileOffline(ExecutionContext context)
        {
            var rootFolder = Root.Id;
            List<RelativePath> relativeFilesPaths = new List<RelativePath>();
            List<RelativePath> relativeFoldersPaths = new List<RelativePath>();
            List<OfflineComputedChangeError> exceptions = new List<OfflineComputedChangeError>();

            ComputeOfflineChangesRecursively(rootFolder, ref relativeFilesPaths, ref relativeFoldersPaths, ref exceptions);

            return new OfflineComputedChanges(relativeFilesPaths, relativeFoldersPaths, exceptions);
        }

        /// <summary>
        /// Fills the shared lists in place while walking down the tree. The first try block handles
        /// the files and empty subfolders of this folder, and the second descends into subfolders.
        /// The two are separate, so a failure while checking this folder still lets the recursion
        /// go on.
        /// </summary>
        private void ComputeOfflineChangesRecursively(string rootFolder, ref List<RelativePath> relativeFilesPaths, ref List<RelativePath> relativeFoldersPaths, ref List<OfflineComputedChangeError> exceptions)
        {
            // Manage exceptions on files
            try
            {
                // The "*.*" pattern matches every file directly in this folder; subfolders are
                // handled by the recursion below.
                var files = Directory.GetFiles(rootFolder, "*.*");
                foreach (var file in files)
                {
                    var attributes = File.GetAttributes(file);
                    // Hidden files are skipped entirely and never reported, even if they changed.
                    if ((attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
                    {
                        try
                        {
                            var versionInformation = OfflineVersionInformationCalculator.CalculateVersion(_metadataManager, new FilePath(file), File.GetLastWriteTimeUtc(file));
                            // Only files with no identity match (new) or a modified latest version
                            // count as offline changes; every other result is ignored.
                            if (versionInformation == VersionInformation.NoMatch || versionInformation == VersionInformation.ModifiedLatestVersion)
                            {
                                relativeFilesPaths.Add(GetRelativePathFromFullPath(file));
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one file is recorded against its relative path and the
                            // loop moves on to the next file.
                            exceptions.Add(new OfflineComputedChangeError(GetRelativePathFromFullPath(file), ex));
                        }
                    }
                }
                var folderInfo = new DirectoryInfo(rootFolder);
                // A subfolder qualifies only if it is not hidden and has no visible files and no
                // visible subfolders. For example, a folder holding only a hidden file qualifies,
                // but one with a visible file does not. Folders with visible content are not
                // checked here; their contents are checked when the recursion reaches them.
                foreach (var folder in folderInfo.GetDirectories().Where(folder =>
                {
                    if (!folder.Attributes.HasFlag(FileAttributes.Hidden))
                    {
                        if (!folder.GetFiles().Any(file => !file.Attributes.HasFlag(FileAttributes.Hidden)))
                        {
                            if (!folder.GetDirectories().Any(subFolder => !subFolder.Attributes.HasFlag(FileAttributes.Hidden)))
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }).Select(folder => folder.FullName).ToArray())
                {
                    try
                    {
                        // Unlike files, a folder is reported only when it has no identity match,
                        // so only newly created empty folders appear.
                        if (OfflineVersionInformationCalculator.CalculateVersion(_metadataManager, new FolderPath(folder), File.GetLastWriteTimeUtc(folder)) == VersionInformation.NoMatch)
                        {
                            relativeFoldersPaths.Add(GetRelativePathFromFullPath(folder));
                        }
                    }
                    catch (Exception ex)
                    {
                        exceptions.Add(new OfflineComputedChangeError(GetRelativePathFromFullPath(folder), ex));
                    }
                }
            }
            catch (Exception ex)
            {
                // If listing or filtering this folder fails, the error is recorded against the
                // folder itself.
                exceptions.Add(new OfflineComputedChangeError(GetRelativePathFromFullPath(rootFolder), ex));
            }

            //Recurse for enumerating sub folders
            try
            {
                // Recursion runs even when the block above failed, so one bad folder does not hide
                // changes in its subfolders.
                var folders = Directory.GetDirectories(rootFolder);
                foreach (var folder in folders)
                {
                    var folderName = new DirectoryInfo(folder).Name;
                    // Subfolders named _D or _C, in any letter case, are not descended into.
                    if (!folderName.Equals("_D", StringComparison.OrdinalIgnoreCase) &&
                        !folderName.Equals("_C", StringComparison.OrdinalIgnoreCase))
                    {
                        ComputeOfflineChangesRecursively(folder, ref relativeFilesPaths, ref relativeFoldersPaths, ref exceptions);
                    }
                }
            }
            catch (Exception ex)
            {
                exceptions.Add(new OfflineComputedChangeError(GetRelativePathFromFullPath(rootFolder), ex));
            }            
        }

        /// <summary>
        /// Assumes fullPath begins with Root.Id and cuts that many characters off the front. For
        /// example, a root of C:\W and a full path of C:\W\a\b.dwg give \a\b.dwg, and the root
        /// itself gives an empty path. A path shorter than Root.Id makes String.Remove throw.
        /// </summary>
        private RelativePath GetRelativePathFromFullPath(string fullPath)
        {
            return new RelativePath(fullPath.Remove(0, Root.Id.Length));
        }

        /// <summary>
        /// The base setup runs first. Then the command helper is created, the root item is built
        /// from the configured workspace location, and the offline icons are set up.
        /// </summary>
        public override void Initialize(ExecutionContext executionContext, IDataSourceConfiguration configuration)
        {
            base.Initialize(executionContext, configuration);

            _commandHelper = new CommandHelper();

            // Builds the root's icon from the embedded folder icon bytes, cached in the configured
            // icon cache directory.
            var icon = IconFile.FromByteArray(Resources.FolderIcon, configuration.IconCacheDirectory, "drive");
            _root = BaseDiskDataSourceShared.GetRoot(configuration.WorkspaceLocation, icon);

            // init offline icons
            OfflineIcons.Initialize(configuration);
        }

        //only for testing!!!!
        internal void SetRootForTestOnly(Item item)
        {
            // Lets tests supply a root item without running Initialize.
            _root = item;
        }

        public override DataSourceInformation GetInformation()
        {
            // SignIn and SignOut are reported as unavailable, in line with the overrides below
            // that throw NotSupportedException.
            var capabilities = new DataSourceCapabilities()
            {
                References = true,
                Upload = true,
                Download = true,
                Delete = false,
                Thumbnails = true,
                SignIn = false,
                SignOut = false
            };

            return new DataSourceInformation(Root, capabilities);
        }

        /// <summary>
        /// Passes OldestFileAllowed and the offline connector type and state so the shared helper
        /// builds items the same way as other disk sources.
        /// </summary>
        public override IEnumerable<Item> GetChildren(ExecutionContext executionContext, Item parentItem, bool foldersOnly)
        {
            // get all the files/folders from disk - as item types will be known the connector the list will be minimal
            return BaseDiskDataSourceShared.GetChildren(executionContext, Root, parentItem, foldersOnly, Configuration.WorkspaceExternalMappings,
                GetMaxRelativePathLength(), OldestFileAllowed, DiskConnectorType.Offline, ConnectivityState.Offline);
        }

        /// <summary>
        /// No property values are available offline, so the response is always empty.
        /// </summary>
        public override GetPropertyValuesResponse GetPropertyValues(ExecutionContext executionContext, IEnumerable<Item> items, IEnumerable<string> propertyDefinitionIds, GetPropertyValuesSettings settings)
        {
            return new GetPropertyValuesResponse(Enumerable.Empty<PropertyValue>());
        }

        public override IEnumerable<Command> GetCommands(ExecutionContext executionContext, CommandContext selectionContext, IEnumerable<Command> currentCommands)
        {
            // For now the plug-in does not use commands or states for anything.
            return currentCommands;
        }

        /// <summary>
        /// Reports success without acting on the command.
        /// </summary>
        public override CommandResult ExecuteCommand(ExecutionContext executionContext, string commandId, CommandContext selectionContext)
        {
            return new CommandResult(CommandResult.CommandStatus.Success);
        }
        /// <summary>
        /// Creates any missing folders along the path through the shared helper. The logger may be
        /// null if CoreServices is not set.
        /// </summary>
        public override Item GetOrCreateFolder(ExecutionContext executionContext, FolderRelativePath path)
        {
            return BaseDiskDataSourceShared.GetOrCreateFolder
            (
                executionContext,
                Root,
                path,
                Configuration.WorkspaceExternalMappings,
                GetMaxRelativePathLength(),
                DiskConnectorType.Offline,
                ConnectivityState.Offline,
                Logger
            );
        }

        /// <summary>
        /// Looks items up through the shared helper, then sets CanRename on any returned item whose
        /// relative path is still in _allowableRenames.
        /// </summary>
        public override IEnumerable<Item> GetItemsByPaths(ExecutionContext executionContext, IEnumerable<RelativePath> paths)
        {
            Item[] items = BaseDiskDataSourceShared.GetItemsByPaths(executionContext,
                Root,
                paths,
                Configuration.WorkspaceExternalMappings,
                GetMaxRelativePathLength(),
                OldestFileAllowed,
                DiskConnectorType.Offline,
                ConnectivityState.Offline);
            // Check if there's any allowed renames we need to take account for, we check here to avoid additional processing to iterate through the items
            if (!_allowableRenames.Any())
            {
                return items;
            }

            foreach (var item in items)
            {
                if (_allowableRenames.ContainsKey(item.RelativePath))
                {
                    item.CanRename = true;
                }
            }

            return items;
        }

        /// <summary>
        /// No permanent ids exist offline; both this method and GetDataSourcePermanentId return an
        /// empty string.
        /// </summary>
        public override string GetItemPermanentId(ExecutionContext executionContext, Item item)
        {
            return string.Empty;
        }

        public override string GetDataSourcePermanentId(ExecutionContext executionContext)
        {
            return string.Empty;
        }

        /// <summary>
        /// Callers receive null rather than an empty dictionary and must handle it.
        /// </summary>
        public override IDictionary<string, Item> GetItemsByPermanentIds(ExecutionContext executionContext, IEnumerable<string> permanentIds)
        {
            // not supported
            return null;
        }

        /// <summary>
        /// Download has no offline meaning, so it throws; Move, ExecuteMethod, SignIn, SignOut and
        /// About do the same.
        /// </summary>
        public override DownloadResponse Download(ExecutionContext executionContext, Item item, FilePath filePath)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns a default response without reading the file or contacting any service.
        /// </summary>
        public override UploadResponse Upload(ExecutionContext executionContext, Item parentFolder, FilePath filePath,
            ExistingItemInformation itemExistence, IEnumerable<ReferencedItem> childReferences, IEnumerable<ReferencedItem> circularReferencesToUploadedItem, IDictionary<string, string> versionIdentityProperties)
        {
            return new UploadResponse();
        }

        /// <summary>
        /// Deletion goes to the shared disk helper under the root, with this source's logger.
        /// </summary>
        public override CommandResult Delete(ExecutionContext executionContext, IEnumerable<Item> itemsToDelete)
        {
            return BaseDiskDataSourceShared.Delete(executionContext, Root, itemsToDelete, Logger);
        }

        public override CommandResult Move(ExecutionContext executionContext, IEnumerable<Item> itemsToMove, Item targetLocation)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The rename runs first. Then the old path's entry, if any, is removed whatever the
        /// result, and the new path is not added. A folder from NewFolder therefore gets its extra
        /// rename allowance only once.
        /// </summary>
        public override CommandResult Rename(ExecutionContext executionContext, Item itemToRename, string newName)
        {
            var result = BaseDiskDataSourceShared.Rename(Root, itemToRename, newName, Configuration.WorkspaceExternalMappings, GetMaxRelativePathLength(), DiskConnectorType.Offline, ConnectivityState.Offline);
            if (_allowableRenames.ContainsKey(itemToRename.RelativePath))
            {
                RelativePath oldValue;
                _allowableRenames.TryRemove(itemToRename.RelativePath, out oldValue);
            }
            return result;
        }

        /// <summary>
        /// Offline there is nothing to report, so every list in the response is empty.
        /// </summary>
        public override GetReferenceResponse GetReferences(ExecutionContext executionContext, IEnumerable<Item> items)
        {
            return new GetReferenceResponse(Enumerable.Empty<Item>(), Enumerable.Empty<Reference>(),
                Enumerable.Empty<MissingReference>(), Enumerable.Empty<GetReferenceError>());
        }

        public override IEnumerable<StringProperty> ExecuteMethod(ExecutionContext executionContext, string method, IEnumerable<StringProperty> parameters)
        {
            throw new NotSupportedException();
        }

        public override byte[] GetThumbnail(ExecutionContext executionContext, Item item, int maximumSize)
        {
            return BaseDiskDataSourceShared.GetThumbnail(Root, item, _junctionPoint);
        }

        /// <summary>
        /// Ignores the passed identity dates and properties. It reads the file's current last-write
        /// time from disk and compares it with the stored identity metadata.
        /// </summary>
        public override VersionInformation GetVersionInformation(ExecutionContext executionContext, Item item, FilePath localFileName,
                                                                 DateTime versionIdentityCreateDate, DateTime versionIdentityLastModifiedDate,
                                                                 DateTime currentLastModifiedDate, IDictionary<string, string> versionIdentityProperties)
        {
            var lastWrite = File.GetLastWriteTimeUtc(localFileName.Value);
            return OfflineVersionInformationCalculator.CalculateVersion(_metadataManager, localFileName, lastWrite);
        }

        public override void SignIn(ExecutionContext executionContext)
        {
            throw new NotSupportedException();
        }

        public override void SignOut(ExecutionContext executionContext)
        {
            throw new NotSupportedException();
        }

        public override void About(ExecutionContext executionContext)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns null; callers must handle a missing project file.
        /// </summary>
        public override FilePath GetInventorProjectFile(ExecutionContext executionContext, RelativePath relativePathOfItem)
        {
            return null;
        }

        /// <summary>
        /// Reports that no file operation is allowed, whatever the items or target.
        /// </summary>
        public override AllowedFileOperationResults IsFileOperationAllowed(ExecutionContext executionContext, IEnumerable<RelativePath> sourceItems, FolderRelativePath targetFolder, FileOperation allowedOperations)
        {
            return new AllowedFileOperationResults(FileOperation.None);
        }

        /// <summary>
        /// Offline there is no property catalogue, so the system name is used as the display name.
        /// </summary>
        public override string GetPropertyDisplayNameFromSystemName(string propertyDefinitionId)
        {
            return propertyDefinitionId;
        }

        /// <summary>
        /// The new folder is marked renamable at once, and its path is recorded so later
        /// GetItemsByPaths results for that path also allow renaming. TryAdd keeps an existing
        /// entry if the path is already present.
        /// </summary>
        public override Item NewFolder(ExecutionContext executionContext, Item parentFolder, string desiredPrefix, IEnumerable<RelativePath> existingItemsWithPrefix)
        {
            var folder = BaseDiskDataSourceShared.NewFolder(Root, parentFolder, desiredPrefix, Configuration.WorkspaceExternalMappings, GetMaxRelativePathLength(), DiskConnectorType.Offline, ConnectivityState.Offline);
            folder.CanRename = true;
            _allowableRenames.TryAdd(folder.RelativePath, folder.RelativePath);
            return folder;
        }

        /// <summary>
        /// Nothing is released here; the command helper is released in Dispose.
        /// </summary>
        public override void Shutdown(ExecutionContext executionContext)
        {
        }

        public override TranslationResponse TranslateItem(ExecutionContext executionContext, Item item, string translationType, string outputPath, StringProperty[] customParameters)
        {
            // Every translation request is answered with the DriveOffline status and no result.
            return new TranslationResponse(TranslationResponse.TranslationStatus.DriveOffline, null);
        }

        /// <summary>
        /// Null when CoreServices is not set, because of the null-conditional access.
        /// </summary>
        private ILogger Logger
        {
            get { return CoreServices?.Logger; }
        }

        /// <summary>
        /// Recomputed on every call from the current root and the override field.
        /// </summary>
        private int GetMaxRelativePathLength()
        {
            return BaseDiskDataSourceShared.GetMaxRelativePathLength(Root, _rootPathLengthOverride);
        }

        #region IDisposable implementation

        /// <summary>
        /// Set only on the disposing path, so the helper is released once however often Dispose is
        /// called.
        /// </summary>
        private bool alreadyDisposed = false;
        public void Dispose()
        {
            Dispose(true);
            // Since we've already performed the cleanup work for this
            // object, we need not perform cleanup work upon GC finalization.
            GC.SuppressFinalize(this);
           
        }

        /// <summary>
        /// Releases the command helper, which exists only after Initialize. A call with isDisposing
        /// false does nothing and leaves the flag unset.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            // If we've already done disposal work... no more work.
            if (alreadyDisposed) return;
            if (isDisposing)
            {
                if (_commandHelper != null)
                {
                    _commandHelper.Dispose();
                }
                alreadyDisposed = true;
            }
        }

        #endregion
    }
}
