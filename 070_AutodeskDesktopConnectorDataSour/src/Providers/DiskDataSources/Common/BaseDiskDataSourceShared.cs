/*
 * Maps the folders and files under one configured root directory to Item objects and performs
 * folder creation, lookup, rename, delete and thumbnail work on them. Callers get the root with
 * GetRootPath and GetRoot and the relative-path budget from GetMaxRelativePathLength. They then
 * pass the root Item, the external mappings, that budget, the connector type and the connectivity
 * state into the other helpers, which build items through ItemFactory or GetItemById. Per-call
 * switches come from boolean additional instructions on the ExecutionContext. For Offline
 * connectors, file results are also filtered by identity metadata read through
 * FileIdentityMetadataManager.
 */
namespace Autodesk.DesktopConnector.DataSources.API.Providers.DiskDataSources.Common
{
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Autodesk.Common.IO;
    using Autodesk.Common.Logging;
    using Autodesk.Common.Windows.Imaging;
    using Autodesk.DesktopConnector.DataSources.API.Common;
    using Autodesk.DesktopConnector.DataSources.API.DiskConnector;
    using Autodesk.DesktopConnector.DataSources.API.DiskConnector.CreateFolder;
    using Autodesk.DesktopConnector.DataSources.API.DiskConnector.Extensions;
    using Autodesk.DesktopConnector.DataSources.API.DiskConnector.Identity;
    using Autodesk.DesktopConnector.DataSources.API.Properties;
    using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
    using ConversionExtensionMethods = Autodesk.DesktopConnector.DataSources.API.Common.ConversionExtensionMethods;
    using Directory = System.IO.Directory;
    using File = System.IO.File;

    /// <summary>
    /// Stateless helpers whose only static fields are path constants, so no call order is needed
    /// beyond first building the root Item.
    /// </summary>
    internal static class BaseDiskDataSourceShared
    {
        /// <summary>
        /// Ceiling for a full on-disk path; GetMaxRelativePathLength subtracts the root's length
        /// from it to get what is left for relative paths.
        /// </summary>
        private const int _maxDiskPathLength = 244;

        /// <summary>
        /// A single backslash, used by ConvertPathToFullPath to detect a leading separator and,
        /// doubled, a long-path prefix.
        /// </summary>
        private static string PathBackslash = "\\";

        /// <summary>
        /// Returns the configured root path, creating the directory only when it is missing and the
        /// caller asks for it; otherwise the path is returned even if nothing exists on disk.
        /// </summary>
        internal static FolderPath GetRootPath(IDataSourceConfiguration configuration, bool createRootPathIfNotExists)
        {
            var rootPath = new FolderPath(configuration.RootPath);
            if (!Directory.Exists(rootPath.Value) && createRootPathIfNotExists)
            {
                Directory.CreateDirectory(rootPath.Value);
            }

            return rootPath;
        }

        /// <summary>
        /// Builds the Item that stands for the root folder; its ShellCasePath state entry holds the
        /// path with its original casing, which ShellCasedPath reads back for the root.
        /// </summary>
        internal static Item GetRoot(FolderPath rootPathExpanded, IconFile icon)
        {
            var stateOfAll = new List<StringProperty>();
            stateOfAll.Add(new StringProperty("ShellCasePath", rootPathExpanded.Value));
            var rootNormalized = rootPathExpanded.Value;
            // Id and display name are both the root path as given, with no upper-casing as
            // GetItemById applies to folders; the relative path is empty and both timestamps are
            // the current local time.
            return new Item(rootNormalized, rootPathExpanded.Value, new RelativePath(string.Empty), DateTime.Now, DateTime.Now, true)
            {
                IconFile = icon,
                State = stateOfAll,
            };
        }

        /// <summary>
        /// Budget for relative paths below the root. With no override and a root Id of 13
        /// characters the result is 244 - 13 = 231; a positive override of 20 gives 224 whatever
        /// the root's length, and zero or a negative override falls back to the root Id length.
        /// </summary>
        public static int GetMaxRelativePathLength(Item root, int rootPathLengthOverride)
        {
            if (rootPathLengthOverride > 0)
            {
                return _maxDiskPathLength - rootPathLengthOverride;
            }

            return _maxDiskPathLength - root.Id.Length;
        }

        /// <summary>
        /// Visibility rule shared by listing and path lookup: System entries are always dropped,
        /// and Hidden entries are dropped unless the IncludeHidden instruction is true.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We don't want our property access to fail on unusual error conditions.")]
        private static bool ShouldShowFileSystemEntity(ExecutionContext executionContext, FileSystemInfo item)
        {
            FileAttributes attributes = item.Attributes;
            if (attributes.HasFlag(FileAttributes.System))
            {
                return false;
            }

            if (!ShouldIncludeHidden(executionContext) && attributes.HasFlag(FileAttributes.Hidden))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lists the visible children of parentItem, with folders first and then files, both in the
        /// order the file system returns them; containerOnly limits the result to folders.
        /// </summary>
        internal static Item[] GetChildren(ExecutionContext executionContext, Item root, Item parentItem, bool containerOnly, IEnumerable<ExternalMapping> driveMappings, int maxRelativePathLength, DateTime oldestFileAllowed, DiskConnectorType driveType, ConnectivityState connectivityState)
        {
            // Existence is checked on the Id, but the listing below uses the shell-cased path, so
            // both must name the same directory; a missing parent gives an empty array rather than
            // an exception.
            if (!Directory.Exists(parentItem.Id))
            {
                return Array.Empty<Item>();
            }

            var parentPath = parentItem.ShellCasedPath();
            // The folder query is deferred, so directories are enumerated and Items built only
            // when ToArray or Concat runs below.
            var subFolders = Directory.GetDirectories(parentPath)
                                      .Select(path => new DirectoryInfo(path))
                                      .Where(directoryInfo => ShouldShowFileSystemEntity(executionContext, directoryInfo))
                                      .Select(directoryInfo => ItemFromDirectoryInfo(root, directoryInfo, driveMappings, maxRelativePathLength, driveType, connectivityState));
            if (containerOnly)
            {
                // we only want the sub-folders
                return subFolders
                    .ToArray();
            }

            // Files pass the same visibility rule; FileIsAccessible lets every file through, so
            // any date filtering happens in the loop below.
            var files = Directory.GetFiles(parentPath)
                                 .Select(fileName => new FileInfo(fileName))
                                 .Where(fileInfo => ShouldShowFileSystemEntity(executionContext, fileInfo))
                                 .Where(fileInfo => FileIsAccessible(fileInfo, oldestFileAllowed))
                                 .Select(fileInfo => fileInfo);
            var files2 = new List<Item>();
            foreach (var file in files)
            {
                // Only Offline connectors filter files by identity metadata; other connector types
                // take every visible file.
                if (driveType == DiskConnectorType.Offline)
                {
                    //  If our oldest date filter prevents us from seeing the file, skip it...
                    var data = FileIdentityMetadataManager.ReadMetadata(file.FullName);
                    // Files with no metadata are left out. Otherwise the UTC times are compared,
                    // so a file whose OfflineAvailabilityFilterTime is one hour earlier than
                    // oldestFileAllowed is skipped, and one that is equal or later is kept.
                    if (data == null)
                    {
                        continue;
                    }

                    //  Note: We intentionally don't check for max file size because this is where we persist the state of existing offline files!
                    if (data.OfflineAvailabilityFilterTime.ToUniversalTime() < oldestFileAllowed.ToUniversalTime())
                    {
                        continue;
                    }
                }

                // File names from the directory listing are passed as trusted for casing (true),
                // unlike the lookups by id or path, which pass false.
                files2.Add(ItemFromFileSystemInfo(root, file, driveMappings, true, maxRelativePathLength, driveType, connectivityState));
            }

            // Concatenation keeps folders ahead of files in the result.
            return subFolders
                .Concat(files2)
                .ToArray();
        }

        /// <summary>
        /// Accepts every file; both parameters are ignored.
        /// </summary>
        private static bool FileIsAccessible(FileInfo fileInfo, DateTime oldestFileAllowed)
        {
            //  We no longer apply any filters on any of our connectors, as the logic for Offline Production 
            //  needs to ensure that we're ALWAYS able to see our cached items as offline state....
            return true;
        }

        /// <summary>
        /// Creates a folder with the localized default name inside the current folder, or inside
        /// the root when there is no current folder.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We are returning a good result, even on failure cases.")]
        internal static CommandResult CreateNewFolder(CommandContext context, Item root, IEnumerable<ExternalMapping> driveMappings, int maxRelativePathLength, DiskConnectorType diskType, ConnectivityState connectivityState)
        {
            // Utilities.CreateNewFolder picks the final name; a null return is reported as plain
            // success with no item.
            var newFolderInfo = Utilities.CreateNewFolder(GetParentFolderPath(context, root), Resources.DefaultNewFolderName);
            return GetCreateNewFolderResult(root, newFolderInfo, driveMappings, maxRelativePathLength, diskType, connectivityState);
        }

        /// <summary>
        /// Writes identity metadata for a folder and, when recurse is set, for each parent up to
        /// but not including the root. For root C:\R and folder C:\R\a\b it writes b, then a, then
        /// stops at C:\R because that path equals the root.
        /// </summary>
        internal static void WriteCFileForFolder(Item root, DirectoryInfo directoryInfo, bool recurse, ConnectivityState connectivityState)
        {
            //  Work up the chain to the root path, virtually creating anything that's missing...
            if (directoryInfo == null)
            {
                return;
            }

            // Nothing is written while offline, so an offline call leaves no metadata for the
            // whole chain.
            if (connectivityState == ConnectivityState.Offline)
            {
                return;
            }

            // Folders outside the root (by a case-insensitive prefix test) and the root itself are
            // never given metadata; this also ends the upward walk.
            if (!directoryInfo.FullName.StartsWith(root.Id, StringComparison.OrdinalIgnoreCase) || directoryInfo.FullName.Equals(root.Id, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            var metadata = new FileIdentityMetadataManager.FileIdentityMetadata();

            metadata.OriginalCreateTime = directoryInfo.CreationTime;
            metadata.OriginalLastModifiedTime = directoryInfo.LastWriteTime;

            // Metadata keeps the folder's creation and last-write times as the original times.
            var success = FileIdentityMetadataManager.WriteMetadata(directoryInfo.FullName, metadata, true);

            // Both flags are bool, so the non-short-circuit & gives the same result as &&; the
            // walk stops at the first failed write.
            if (recurse & success)
            {
                WriteCFileForFolder(root, directoryInfo.Parent, recurse, connectivityState);
            }
        }

        /// <summary>
        /// Shell-cased path of the current folder, falling back to the root's when there is no
        /// current folder or its path is null or empty.
        /// </summary>
        private static string GetParentFolderPath(CommandContext context, Item root)
        {
            var parentFolderPath = context.CurrentFolder?.ShellCasedPath();
            if (string.IsNullOrEmpty(parentFolderPath))
            {
                parentFolderPath = root.ShellCasedPath();
            }

            return parentFolderPath;
        }

        /// <summary>
        /// Wraps a newly created folder as the single added item of a CommandResult; a null folder
        /// gives a bare Success result.
        /// </summary>
        private static CommandResult GetCreateNewFolderResult(Item root, DirectoryInfo newFolderInfo, IEnumerable<ExternalMapping> driveMappings, int maxRelativePathLength, DiskConnectorType diskType, ConnectivityState connectivityState)
        {
            if (newFolderInfo != null)
            {
                var item = ItemFromDirectoryInfo(root, newFolderInfo, driveMappings, maxRelativePathLength, diskType, connectivityState);
                return new CommandResult(new Item[] { item }, null, null);
            }
            else
            {
                return new CommandResult(CommandResult.CommandStatus.Success);
            }
        }

        /// <summary>
        /// Resolves a root-relative folder path, creates any missing levels, optionally writes
        /// metadata up the chain, and returns the folder's Item or null when it still does not
        /// exist.
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2141:TransparentMethodsMustNotSatisfyLinkDemandsFxCopRule", Justification = "<Pending>")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1500:CurlyBracketsForMultiLineStatementsMustNotShareLine", Justification = "We are going to remove this function soon, no reason to fix it now")]
        internal static Item GetOrCreateFolder(
            ExecutionContext executionContext,
            Item root,
            FolderRelativePath path,
            IEnumerable<ExternalMapping> driveMappings,
            int maxRelativePathLength,
            DiskConnectorType driveType,
            ConnectivityState connectivityState,
            ILogger logger)
        {
            // Only a null Value is rejected here; an empty Value resolves to the root itself
            // through ConvertPathToFullPath.
            if (path.Value == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            var dir = ConvertPathToFullPath(root, path.Value);
            var topLevelFolderCreated = string.Empty;

            if (dir != null)
            {
                // Gets the relative path of the first level that had to be created, or an empty
                // string when the whole path already existed.
                topLevelFolderCreated = CreateDirectoryEx(root, dir, logger);

                // Metadata is written only when the WriteCFile instruction is true, and never for
                // the root, which WriteCFileForFolder would skip anyway.
                if (ShouldWriteCFile(executionContext) && !dir.Equals(root.Id, StringComparison.OrdinalIgnoreCase))
                {
                    WriteCFileForFolder(root, new DirectoryInfo(dir), true, connectivityState);
                }

                if (Directory.Exists(dir))
                {
                    // GetItemById throws when the path is missing, which is why it is called only
                    // after the existence check.
                    var item = GetItemById(root, dir, driveMappings, maxRelativePathLength, driveType, connectivityState);
                    if (!string.IsNullOrWhiteSpace(topLevelFolderCreated))
                    {
                        // The new state entry is appended to a copy of the item's state, so any
                        // existing entries such as ShellCasePath are kept.
                        var stateOfItem = item.State != null ? item.State.ToList() : new List<StringProperty>();
                        stateOfItem.Add(new StringProperty("TopLevelFolderCreated", topLevelFolderCreated));
                        item.State = stateOfItem.ToArray();
                    }

                    return item;
                }
            }

            // Log placeholder so the debug line still names something when the path is null.
            var invalidOrNullDir = dir ?? "<null>";

            logger?.Log(LogType.Debug, "BaseDiskDataSourceShared.GetOrCreateFolder: Directory unexpectedly does not exist {FullPath}", invalidOrNullDir);
            return null;
        }

        /// <summary>
        /// True when the WriteCFile additional instruction is set; GetOrCreateFolder uses it to
        /// decide whether to write folder metadata.
        /// </summary>
        internal static bool ShouldWriteCFile(ExecutionContext executionContext)
        {
            return executionContext.GetAdditionalInstructionsBooleanPropertyByName("WriteCFile");
        }

        /// <summary>
        /// True when the IncludeHidden additional instruction is set; read by the visibility rule.
        /// </summary>
        private static bool ShouldIncludeHidden(ExecutionContext executionContext)
        {
            return executionContext.GetAdditionalInstructionsBooleanPropertyByName("IncludeHidden");
        }

        /// <summary>
        /// Throwing variant: a path that is neither a directory nor an existing file raises
        /// FileNotFoundException.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Intentional pass item properties.")]
        internal static Item GetItemById(Item root, string itemId, IEnumerable<ExternalMapping> driveMappings, int maxRelativePathLength, DiskConnectorType driveType, ConnectivityState connectivityState)
        {
            return GetItemById(root, itemId, true, driveMappings, maxRelativePathLength, driveType, connectivityState);
        }

        /// <summary>
        /// Builds an Item for a full path: directories are built here, and files, or missing paths
        /// when throwIfMissing is false, go through ItemFactory.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "These error messages are intended to be displayed to the user as is when they happen.")]
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "root", Justification = "Intentional pass in properties of item.")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This is a false positive since it uses an instance member in the new localization version.")]
        internal static Item GetItemById(Item root, string itemId, bool throwIfMissing, IEnumerable<ExternalMapping> externalMappings, int maxRelativePathLength, DiskConnectorType driveType, ConnectivityState connectivityState, string additionalRootPath = "", string targetWorkspaceRootPath = "")
        {
            if (Directory.Exists(itemId))
            {
                var dirInfo = new DirectoryInfo(itemId);
                bool usingB0 = false;
                var driveMappings = externalMappings?.ToCommonMappings();
                // RelativePathFromFullPath sets usingB0 through its out parameter, and the item is
                // marked not addressable when it is true.
                var relativePath = Autodesk.Common.IO.Directory.RelativePathFromFullPath(root.Id, dirInfo.FullName, driveMappings, new RelativePath(additionalRootPath), out usingB0, maxRelativePathLength);
                bool isAddressable = !usingB0;
                var stateOfItem = new List<StringProperty>();
                stateOfItem.Add(new StringProperty("ShellCasePath", dirInfo.FullName));
                // Folder Ids are upper-cased full paths, so lookups on Id compare
                // case-insensitively; the ShellCasePath state keeps the real casing for display
                // and disk access.
                return new Item(dirInfo.FullName.ToUpperInvariant(), dirInfo.Name, new RelativePath(relativePath), dirInfo.LastWriteTime, dirInfo.CreationTime, true)
                {
                    IsAddressable = isAddressable,
                    State = stateOfItem
                };
            }
            else if (!FileUtil.FileExists(itemId))
            {
                /*
                Usually, FileNotFoundException is thrown when I/O operations for file fails.
                More specifically, FileNotFoundException is thrown when the file is not found on disk.
                Drive connector ConvertIdentityItemsToPath method that uses this method is usually driven from the IDSDK1.8.1.
                Also additional copy data source (Autodesk.DesktopConnector.DataSources.Provider.FileSystem in Connector.Core) use items' identity.
                Dekstop Connector Passive mode (IDSDK1.8.1) fails with these two cases.
                For workaround, DesktopConnector will always get FileNotFoundException with GetItemById in drive connector.
                */
                if (throwIfMissing)
                {
                    // With throwIfMissing false, execution falls through and a missing path is
                    // still turned into a file Item built from a FileInfo that does not exist.
                    throw new FileNotFoundException(Resources.ItemMissingForDataSource, itemId);
                }
            }

            // Reached for existing files and, in the non-throwing mode, for missing paths; casing
            // of the name is not trusted here.
            var fileInfo = new FileInfo(itemId);
            return ItemFromFileSystemInfo(root, fileInfo, externalMappings, false, maxRelativePathLength, driveType, connectivityState, additionalRootPath, targetWorkspaceRootPath);
        }

        /// <summary>
        /// Creates every missing level of fullPath in one call and returns the relative path of the
        /// first level that was missing. For C:\R\a\b with only C:\R present, the segments give
        /// C:\, C:\R and then C:\R\a, which is missing, so that relative path is returned and the
        /// loop stops.
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2141:TransparentMethodsMustNotSatisfyLinkDemandsFxCopRule", Justification = "<Pending>")]
        private static string CreateDirectoryEx(Item root, string fullPath, ILogger logger)
        {
            // Whitespace or empty paths are rejected before splitting.
            if (string.IsNullOrWhiteSpace(fullPath))
            {
                throw new ArgumentNullException(nameof(fullPath));
            }

            var directoryNewlyCreated = string.Empty;
            // A trailing backslash is removed first so the split does not yield an empty last
            // segment.
            var driveLetterRootedRelativePaths = fullPath.TrimEnd('\\').Split('\\');
            var incrementalPath = string.Empty;

            foreach (var relativeSegment in driveLetterRootedRelativePaths)
            {
                incrementalPath = Path.Combine(incrementalPath, relativeSegment);
                // Path.Combine("C:", "R") would give the drive-relative "C:R", so the drive
                // segment gets a backslash to keep later combinations rooted.
                if (incrementalPath.EndsWith(":", StringComparison.OrdinalIgnoreCase))
                {
                    incrementalPath += @"\";
                }

                // Only the first missing level matters: Directory.CreateDirectory builds all
                // remaining levels of fullPath at once, so the loop can stop.
                if (!Directory.Exists(incrementalPath))
                {
                    directoryNewlyCreated = Autodesk.Common.IO.Directory.RelativePathFromFullPath(root.Id, incrementalPath);
                    logger?.Log(LogType.Debug, "CreateDirectoryEx: Creating directory {FullPath}", fullPath);
                    Directory.CreateDirectory(fullPath);
                    break;
                }
                else
                {
                    logger?.Log(LogType.Debug, "CreateDirectoryEx: Directory already exists {FullPath}", fullPath);
                }
            }

            return directoryNewlyCreated;
        }

        /// <summary>
        /// Turns a root-relative path into a full path under the root's shell-cased path; a path
        /// that starts with a double backslash is returned unchanged.
        /// </summary>
        internal static string ConvertPathToFullPath(Item root, string pathToConvert)
        {
            //If pathToConvert is a long path, return the long path.
            if (pathToConvert.StartsWith(PathBackslash + PathBackslash, StringComparison.CurrentCulture))
            {
                return pathToConvert;
            }

            // A single leading separator is stripped because Path.Combine returns a rooted second
            // argument on its own; "\a\b" becomes "a\b" and then root\a\b.
            if (pathToConvert.StartsWith(PathBackslash, StringComparison.CurrentCulture))
            {
                pathToConvert = pathToConvert.Substring(1);
            }

            return Path.Combine(root.ShellCasedPath(), pathToConvert);
        }

        /// <summary>
        /// Resolves many root-relative paths in parallel and returns Items only for visible entries
        /// that exist; the order of the result does not follow the order of paths.
        /// </summary>
        internal static Item[] GetItemsByPaths(ExecutionContext executionContext, Item root, IEnumerable<RelativePath> paths, IEnumerable<ExternalMapping> externalMappings, int maxRelativePathLength, DateTime oldestFileAllowed, DiskConnectorType driveType, ConnectivityState connectivityState)
        {
            //  Note: This returns all paths that actually exist as files and folders on disk.
            var results = new ConcurrentStack<Item>();

            // When AdjustForCFile is true, every returned item is converted through
            // IdentityHelper.CreateIdentityItem.
            bool computeIdentity = executionContext.GetAdditionalInstructionsBooleanPropertyByName("AdjustForCFile");

            // Each path is handled on its own thread-pool task; ConcurrentStack makes the
            // concurrent pushes safe.
            Parallel.ForEach(paths, path =>
            {
                var localPath = ConvertPathToFullPath(root, path.Value);

                try
                {
                    var fileInfo = new FileInfo(localPath);
                    if (fileInfo.Exists && ShouldShowFileSystemEntity(executionContext, fileInfo))
                    {
                        // Like GetChildren, Offline connectors drop files with missing metadata or
                        // with an availability time earlier than oldestFileAllowed in UTC; folders
                        // are not filtered this way.
                        if ((driveType == DiskConnectorType.Offline))
                        {
                            //  If our oldest date filter prevents us from seeing the file, skip it...
                            var data = FileIdentityMetadataManager.ReadMetadata(fileInfo.FullName);
                            if (data == null || data.OfflineAvailabilityFilterTime.ToUniversalTime() < oldestFileAllowed.ToUniversalTime())
                            {
                                return;
                            }
                        }

                        var fileItem = ItemFromFileSystemInfo(root, fileInfo, externalMappings, false, maxRelativePathLength, driveType, connectivityState);
                        if (computeIdentity)
                        {
                            fileItem = IdentityHelper.CreateIdentityItem(fileItem, fileInfo);
                        }

                        results.Push(fileItem);
                    }

                    // The folder check runs even after a file match, so each path is tested as
                    // both a file and a folder.
                    var dirInfo = new DirectoryInfo(localPath);
                    if (dirInfo.Exists && ShouldShowFileSystemEntity(executionContext, dirInfo))
                    {
                        var folderItem = ItemFromFileSystemInfo(root, dirInfo, externalMappings, false, maxRelativePathLength, driveType, connectivityState);
                        if (computeIdentity)
                        {
                            folderItem = IdentityHelper.CreateIdentityItem(folderItem, dirInfo);
                        }

                        results.Push(folderItem);
                    }
                }
                catch (Exception ex) when (ex is ArgumentException || ex is IOException || ex is NotSupportedException || ex is UnauthorizedAccessException)
                {
                }

                //We don't want any exceptions as they impact how the Connector handles a potentially malformed path.
                //Notably non-existence of the path should still be treated as a good condition and a valid path that should not have to be offered up as an alternative path
            });

            return results.ToArray();
        }

        /// <summary>
        /// Looks up full-path ids without throwing and returns them keyed by the ids given; null or
        /// empty input gives null rather than an empty dictionary.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Returning null is a valid option.")]
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "root", Justification = "Intentional pass in item properties.")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This is a false positive since it uses an instance member in the new localization version.")]
        internal static IDictionary<string, Item> GetItemsByPermanentIds(Item root, IEnumerable<string> itemIds, IEnumerable<ExternalMapping> externalMappings, int maxRelativePathLength, DiskConnectorType driveType, ConnectivityState connectivityState)
        {
            if (itemIds == null || !itemIds.Any())
            {
                return null;
            }

            // Keys compare case-insensitively, so ids differing only in case collapse to one entry
            // and the last one wins.
            var results = new Dictionary<string, Item>(StringComparer.OrdinalIgnoreCase);
            foreach (var itemId in itemIds)
            {
                // The non-throwing lookup can return an item for a missing path, so the
                // FileUtil.FileExists check on the item's Id decides what is kept.
                var item = GetItemById(root, itemId, false, externalMappings, maxRelativePathLength, driveType, connectivityState);
                if (item != null && FileUtil.FileExists(item.Id))
                {
                    results[itemId] = item;
                }
            }

            return results;
        }

        /// <summary>
        /// Returns large-size thumbnail bytes for an item, located by combining its relative path
        /// with the junction point when one is given, or else with the root Id.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "item", Justification = "Intentional require inner item properties.")]
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "root", Justification = "Intentional require inner item properties.")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This is a false positive since it uses an instance member in the new localization version.")]
        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "I don't see what we gain by localizing this.")]
        internal static byte[] GetThumbnail(Item root, Item item, string junctionPoint)
        {
            // The exception names item, though it is the item's Id that is null.
            if (item.Id == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            return ThumbnailAndIconUtilities.GetThumbnailAsBytes(Path.Combine(junctionPoint ?? root.Id, item.RelativePath.Value), ThumbnailAndIconUtilities.ThumbnailSize.Large, 100);
        }

        /// <summary>
        /// Reduces the requested operations to a single allowed one, and Move wins over Copy:
        /// Move|Copy gives Move, Copy alone gives Copy, and anything else gives None.
        /// </summary>
        internal static AllowedFileOperationResults IsFileOperationAllowed(FileOperation allowedOperations)
        {
            FileOperation allowedOperationsFlags = FileOperation.None;
            if (allowedOperations.HasFlag(FileOperation.Move))
            {
                allowedOperationsFlags = FileOperation.Move;
            }
            else if (allowedOperations.HasFlag(FileOperation.Copy))
            {
                allowedOperationsFlags = FileOperation.Copy;
            }

            return new AllowedFileOperationResults(allowedOperationsFlags);
        }

        /// <summary>
        /// Hands deletion to DeleteHelper with the root's shell-cased path as the base.
        /// </summary>
        internal static CommandResult Delete(ExecutionContext executionContext, Item root, IEnumerable<Item> itemsToDelete, ILogger logger)
        {
            return DeleteHelper.DeleteItems(executionContext, itemsToDelete, root.ShellCasedPath(), logger);
        }

        /// <summary>
        /// Renames a file or folder in place and reports the renamed item as added and the old item
        /// as deleted.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Common library will address this.")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We don't want our property access to fail on unusual error conditions.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Intentional pass item properties.")]
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = ("0"), Justification = "Intentional, trying to catch a failure and provide a valid alternative")]
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "root", Justification = "Intentional pass in properties of item.")]
        internal static CommandResult Rename(Item root, Item itemToRename, string newName, IEnumerable<ExternalMapping> externalMappings, int maxRelativePathLength, DiskConnectorType driveType, ConnectivityState connectivityState)
        {
            // A newName equal to this exact literal returns Failure without touching the disk.
            if (newName == "$FAIL$ Ren@me")
            {
                return new CommandResult(CommandResult.CommandStatus.Failure);
            }

            // Move keeps the item in its current directory and only changes the name; any failure
            // propagates with a DisplayError entry in its Data.
            var fileMove = Move(itemToRename, newName);
            // The new name comes from the caller, so its casing is passed as trusted.
            var updatedItem = new Item[] { ItemFromFileSystemInfo(root, fileMove, externalMappings, true, maxRelativePathLength, driveType, connectivityState) };

            var deletedItems = new Item[] { itemToRename };
            return new CommandResult(updatedItem, null, deletedItems);
        }

        /// <summary>
        /// Creates a folder under parentFolder, whose name Utilities.CreateNewFolder derives from
        /// desiredPrefix, and returns its Item.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Intentional pass item properties.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Intentional pass item properties.")]
        internal static Item NewFolder(Item root, Item parentFolder, string desiredPrefix, IEnumerable<ExternalMapping> externalMappings, int maxRelativePathLength, DiskConnectorType driveType, ConnectivityState connectivityState)
        {
            var newFolderInfo = Utilities.CreateNewFolder(parentFolder.Id, desiredPrefix);
            return ItemFromDirectoryInfo(root, newFolderInfo, externalMappings, maxRelativePathLength, driveType, connectivityState);
        }

        /// <summary>
        /// Thin wrapper that passes the root Id and the other settings on to
        /// ItemFactory.FromFileSystemInfo.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Intentional pass item properties.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Intentional pass item properties.")]
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "root", Justification = "This is not to support null arguments.")]
        internal static Item ItemFromFileSystemInfo(Item root, FileSystemInfo fileInfo, IEnumerable<ExternalMapping> driveMappings, bool trustCasingOfFileName, int maxRelativePathLength, DiskConnectorType driveType, ConnectivityState connectivityState, string additionalRootPath = "", string targetWorkspaceRootPath = "")
        {
            return ItemFactory.FromFileSystemInfo(fileInfo, root.Id, driveMappings, maxRelativePathLength, additionalRootPath, trustCasingOfFileName, driveType, connectivityState, targetWorkspaceRootPath);
        }

        /// <summary>
        /// Directory variant that always trusts casing and passes no additional or target root
        /// path.
        /// </summary>
        internal static Item ItemFromDirectoryInfo(Item root, DirectoryInfo directoryInfo, IEnumerable<ExternalMapping> driveMappings, int maxRelativePathLength, DiskConnectorType driveType, ConnectivityState connectivityState)
        {
            return ItemFactory.FromDirectoryInfo(directoryInfo, root.Id, driveMappings, maxRelativePathLength, true, driveType, connectivityState);
        }

        /// <summary>
        /// Renames on disk and returns a FileSystemInfo for the new path; the directory part comes
        /// from the shell-cased path, while the move source is the Id.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types", MessageId = "System.Exception", Justification = "Our client will handle this")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
        private static FileSystemInfo Move(Item itemToRename, string newName)
        {
            var proposedFullNewItemPath = Path.Combine(Path.GetDirectoryName(itemToRename.ShellCasedPath()), newName);

            try
            {
                if (itemToRename.IsFolder)
                {
                    // Rename folder
                    Directory.Move(itemToRename.Id, proposedFullNewItemPath);
                    return new DirectoryInfo(proposedFullNewItemPath);
                }
                else
                {
                    // The read-only attribute is cleared before a file is moved; folders are moved
                    // without touching attributes.
                    ClearReadonlyBit(itemToRename.Id);
                    File.Move(itemToRename.Id, proposedFullNewItemPath);
                    return new FileInfo(proposedFullNewItemPath);
                }
            }
            catch (Exception ex)
            {
                // Making this more readable for caller by exposing the message as the display error.
                ex.Data["DisplayError"] = ex.Message;
                throw ex;
            }
        }

        /// <summary>
        /// Clears the read-only attribute of one file through FileInfo.IsReadOnly.
        /// </summary>
        internal static void ClearReadonlyBit(string fileName)
        {
            var fileInfo = new FileInfo(fileName);
            fileInfo.IsReadOnly = false;
        }
    }
}
