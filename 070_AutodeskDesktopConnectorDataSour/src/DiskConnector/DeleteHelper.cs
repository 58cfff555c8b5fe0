namespace Autodesk.DesktopConnector.DataSources.API.DiskConnector
{
    using Autodesk.Common.IO;
    using Autodesk.Common.Logging;
    using Autodesk.Common.Windows.Controls.TaskDialog;
    using Autodesk.Common.Windows.Utils;

    using Autodesk.DesktopConnector.DataSources.API.Common;
    using Autodesk.DesktopConnector.DataSources.API.DiskConnector.Identity;
    using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
    using Autodesk.DesktopConnector.DataSources.API.Properties;

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using Directory = Autodesk.Common.IO.Directory;
    using File = Autodesk.Common.IO.File;

    internal static class DeleteHelper
    {
        internal enum FileDeleteOptions
        {
            DoNotDeleteFiles = 0x0,
            OnlyDeleteUnmodifiedFiles = 0x1,
            DeleteAllFiles = 0x2
        }

        internal enum FolderDeleteOptions
        {
            ContentsOnly = 0x0,
            FolderAndContents = 0x1
        }

        private class DeleteItemsResult
        {
            public IEnumerable<string> FilesNotDeletedExcludingMetadata { get; set; }

            public bool IsRootDeleted { get; set; } = false;
        }

        public static CommandResult DeleteItems(Common.ExecutionContext executionContext, IEnumerable<Item> itemsToDelete, string rootPath, ILogger logger)
        {
            CommandResult result = new CommandResult(CommandResult.CommandStatus.Success);
            List<Item> deleted = new List<Item>();
            // A null or empty input returns Success with Deleted left unset.
            if (itemsToDelete == null || itemsToDelete.Count() == 0)
            {
                return result;
            }

            foreach (Item itemToDelete in itemsToDelete)
            {
                bool deleteSuccess = false;
                if (itemToDelete.IsFolder)
                {
                    // DoNotDeleteFiles only controls paths that name a file directly. Files inside
                    // the folder are still judged by the delete filter.
                    var deleteResult = DeleteItemsWithResults(executionContext, new string[] { itemToDelete.Id }, rootPath, FolderDeleteOptions.FolderAndContents, FileDeleteOptions.DoNotDeleteFiles, logger);
                    // A null or empty list counts as success. Hidden and metadata files that were
                    // left behind are already filtered out of this list.
                    if (deleteResult.FilesNotDeletedExcludingMetadata == null || !deleteResult.FilesNotDeletedExcludingMetadata.Any())
                    {
                        deleteSuccess = true;
                        // Metadata is cleared only after the folder's contents are fully gone, so
                        // metadata of a kept file is not lost.
                        DeleteAssociatedMetaData(itemToDelete.Id, logger);
                    }
                }
                else
                {
                    bool deletionIsOkay = true;
                    // This overwrites the initial true. SafeDelete's second argument becomes true
                    // exactly when the file differs from its recorded metadata.
                    deletionIsOkay = HasFileBeenModified(itemToDelete.Id);
                    var deletedOkay = File.SafeDelete(itemToDelete.Id, deletionIsOkay, logger);
                    if (deletedOkay)
                    {
                        DeleteAssociatedMetaData(itemToDelete.Id, logger);
                    }

                    deleteSuccess = deletedOkay;
                }

                if (deleteSuccess)
                {
                    deleted.Add(itemToDelete);
                }
            }

            result.Deleted = deleted.ToArray();
            return result;
        }

        private static void DeleteAssociatedMetaData(string filePath, ILogger logger)
        {
            var metaDataPaths = GetMetadataAssociatedWithFile(filePath);
            foreach (var metaDataPath in metaDataPaths)
            {
                File.SafeDelete(metaDataPath, false, logger);
            }
        }

        /// <summary>
        /// Checks to see if a file has been modified based on its file identity metadata
        /// </summary>
        /// <remarks>
        /// If no file identity metadata exists, return true
        /// If file identity metadata exists:
        ///     1) check last modified time, if the same, return false
        ///     2) check checksum if it exists, if the same, return false
        /// </remarks>
        /// <param name="filePath">Path of the file</param>
        /// <returns>Returns whether or not a file has been observed to be modified on local disk</returns>
        private static bool HasFileBeenModified(string filePath)
        {
            // With no metadata the file counts as modified, so unknown files are never silently
            // discarded.
            if (FileIdentityMetadataManager.MetadataExists(filePath))
            {
                FileIdentityMetadataManager.FileIdentityMetadata metadata = FileIdentityMetadataManager.ReadMetadata(filePath);

                // Treat missing metadata as modified, because it could've been modified but we can't prove it
                if (metadata == null)
                {
                    return true;
                }

                DateTime lastModifiedTime = System.IO.File.GetLastWriteTime(filePath);
                DateTime metadataLastModifiedTime = metadata.OriginalLastModifiedTime;

                // Exact DateTime equality. Any change to the write time falls through to the
                // checksum comparison.
                if (metadataLastModifiedTime.Equals(lastModifiedTime))
                {
                    return false;
                }

                if (metadata.OriginalChecksum != null)
                {
                    // If the CRC cannot be calculated it is null. Null does not equal the stored
                    // non-null checksum, so the file counts as modified.
                    int? checksum = Checksum.TryCalculateCrc32(filePath);
                    int? metadataChecksum = metadata.OriginalChecksum;
                    if (metadataChecksum == checksum)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        internal static CommandResult RemoveDrive(Common.ExecutionContext executionContext, string rootPath, ILogger logger)
        {
            // ContentsOnly on the root itself: the drive folder stays and its contents are
            // removed. When a directory path is passed, DoNotDeleteFiles is ignored, because the
            // filter decides for each file.
            return DeleteItemsInternal(executionContext, new string[] { rootPath }, rootPath, FolderDeleteOptions.ContentsOnly, FileDeleteOptions.DoNotDeleteFiles, Resources.RemoveDriveDialogCaption, logger);
        }

        internal static CommandResult DeleteCache(Common.ExecutionContext executionContext, IEnumerable<string> itemsToDelete, string rootPath, ILogger logger)
        {
            // DeleteAllFiles lets a directly selected file go even when it was modified locally.
            // Open files and desktop.ini are still kept.
            return DeleteItemsInternal(executionContext, itemsToDelete, rootPath, FolderDeleteOptions.ContentsOnly, FileDeleteOptions.DeleteAllFiles, Resources.ClearCacheDialogCaption, logger);
        }

        private static CommandResult DeleteItemsInternal(Common.ExecutionContext executionContext, IEnumerable<string> itemsToDelete, string rootPath, FolderDeleteOptions folderDeleteOptions, FileDeleteOptions fileDeleteOptions, string caption, ILogger logger)
        {
            var deleteItemsResult = DeleteItemsWithResults(executionContext, itemsToDelete, rootPath, folderDeleteOptions, fileDeleteOptions, logger);
            var generateErrorDialog = deleteItemsResult.FilesNotDeletedExcludingMetadata;
            // The dialog appears only when non-hidden, non-metadata files remain and a GUI may be
            // shown. Otherwise the failure is reported only through the Error status.
            if (generateErrorDialog.Any() && executionContext.CanShowGui)
            {
                OutOfProcessDialogContext.Run(
                    executionContext.ParentWindowHandle,
                    OutOfProcessDialogContext.WindowModality.ApplicationModal,
                    parentToUse =>
                    {
                        new TaskDialog
                        {
                            WindowTitle = caption,
                            Content = Resources.ClearCacheFailureDialogText,
                            MainIcon = TaskDialogIcon.Warning,
                            AllowDialogCancellation = true,
                            CommonButtons = TaskDialogCommonButtons.Ok,
                            PositionRelativeToWindow = true,
                        }.Show(parentToUse.Handle);
                    });
            }

            // Files that are only hidden or only metadata do not turn the result into Error.
            bool wasSuccessful = !generateErrorDialog.Any();
            return new CommandResult(wasSuccessful ? CommandResult.CommandStatus.Success : CommandResult.CommandStatus.Failure)
            {
                FullReload = deleteItemsResult.IsRootDeleted // Note: Root can't be deleted from DeleteCache
            };
        }

        private static DeleteItemsResult DeleteItemsWithResults(Common.ExecutionContext executionContext, IEnumerable<string> itemsToDelete, string rootPath, FolderDeleteOptions folderDeleteOptions, FileDeleteOptions fileDeleteOptions, ILogger logger)
        {
            IEnumerable<string> methodName = new string[] { nameof(DeleteItemsWithResults) };
            bool deleteContentsOnly = folderDeleteOptions == FolderDeleteOptions.ContentsOnly;

            // Return any files that could not be deleted
            // This set starts here with any files that are already open, and then collects additional files as they are encountered.
            // This is a case-insensitive set since deletion happens on case-insensitive file systems.
            HashSet<string> doNotDelete = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            var openFilePathsProperty = executionContext.GetAdditionalInstructionsPropertyByName("OpenFilePaths");
            if (openFilePathsProperty != null)
            {
                var openFilePathsOneString = openFilePathsProperty.Value;
                var openFilePathsSplit = openFilePathsOneString.Split(',');
                // Paths are split on commas and trimmed. A path that itself contains a comma would
                // be split into two entries and never match. An empty value adds one empty entry,
                // which matches nothing real.
                doNotDelete.UnionWith(openFilePathsSplit.AsEnumerable<string>().Select(f => f.Trim()));
                if (!string.IsNullOrEmpty(openFilePathsOneString))
                {
                    logger?.Log(LogType.Debug, methodName, null, "DeleteHelper.DeleteFolders OpenFilePaths: {OpenfileList}", openFilePathsOneString);
                }
            }


            // filesNotDeleted includes file paths that were not deleted -- either from failure or because deletion wasn't attempted.
            HashSet<string> filesNotDeleted = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Filesize tracks by file path the file size in bytes.  Keys are added in the delete filter because that's where the files are read.
            Dictionary<string, long> mapPathToFilesize = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);
            HashSet<string> attemptedFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            HashSet<string> skippedFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            bool isRootDeleted = false;
            int selectedFolders = 0;
            int selectedFiles = 0;
            HashSet<string> attemptedButFailedFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (var itemPath in itemsToDelete)
            {
                if (!string.IsNullOrEmpty(itemPath))
                {
                    // The object should be contained within the disk root.
                    // If it isn't, it's a problem, so report an error.
                    if (!itemPath.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new ArgumentOutOfRangeException("itemsToDelete", "Attempt to delete an item that is not in the workspace");
                    }

                    if (System.IO.Directory.Exists(itemPath))
                    {
                        selectedFolders++;
                        if (itemPath.Equals(rootPath, StringComparison.OrdinalIgnoreCase))
                        {
                            isRootDeleted = true;
                        }

                        logger?.Log(LogType.Debug, methodName, null, "Deleting directory {directory}", itemPath);

                        Directory.DeleteDirectoryWithReadOnlyFiles(
                            itemPath,
                            includeBaseDirectory: true,
                            deleteContentsOnly,
                            (filePath, filesAlreadySkipped, callbackData) =>
                            {
                                System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
                                if (fileInfo.Exists)
                                {
                                    // Add throws if the same path is sized twice, for example when
                                    // it is reached through two selected items that overlap.
                                    mapPathToFilesize.Add(filePath, fileInfo.Length);
                                }

                                var filterResult = SkipFilesToDeleteFilter(filePath, filesAlreadySkipped, callbackData, logger);
                                if (filterResult == Directory.DeleteFilterResult.DoNotDelete)
                                {
                                    // Skipped files only return DoNotDelete here. They reach
                                    // filesNotDeleted through the directory helper, which receives
                                    // that set.
                                    skippedFiles.Add(filePath);
                                    return filterResult;
                                }

                                attemptedFiles.Add(filePath);
                                return filterResult;
                            },
                            doNotDelete,
                            filesNotDeleted,
                            logger: logger);
                    }
                    else if (fileDeleteOptions != FileDeleteOptions.DoNotDeleteFiles && System.IO.File.Exists(itemPath))
                    {
                        selectedFiles++;
                        logger?.Log(LogType.Debug, methodName, null, "Deleting file {file}", itemPath);

                        // This could have already been done in the delete filter,
                        // but that does not always run (E.g. the filter does not run if the file itself is hidden)
                        // The filter also does not run if the file already exists as an "item to delete" object instead of as a file system view of the directory
                        System.IO.FileInfo fi = new System.IO.FileInfo(itemPath);
                        if (fi.Exists)
                        {
                            mapPathToFilesize.Add(itemPath, fi.Length);
                        }
                        
                        // Here the open-file set goes as callbackData and filesNotDeleted serves
                        // as the skipped set. Because items are handled in order, a metadata file
                        // listed before its content file can be deleted even though that content
                        // file is later skipped.
                        var fileDeleteStatus = SkipFilesToDeleteFilter(itemPath, filesNotDeleted, doNotDelete, logger);
                        // Unmodified files and metadata are always deleted. Modified files are
                        // deleted only under DeleteAllFiles.
                        if (fileDeleteStatus == Directory.DeleteFilterResult.DeleteWithoutFilter ||
                            (fileDeleteOptions == FileDeleteOptions.DeleteAllFiles && fileDeleteStatus == Directory.DeleteFilterResult.DeleteFile))
                        {
                            attemptedFiles.Add(itemPath);
                            if (!File.SafeDelete(itemPath, false, logger))
                            {
                                logger?.Log(LogType.Debug, methodName, null, "File {file} could not be deleted", itemPath);

                                filesNotDeleted.Add(itemPath);
                                attemptedButFailedFiles.Add(itemPath);
                            }
                            else
                            {
                                // Only the metadata of a successfully deleted file is removed.
                                DeleteAssociatedMetaData(itemPath, logger);
                            }
                        }
                        else
                        {
                            logger?.Log(LogType.Debug, methodName, null, "Skipped deleting file {file} because of status {status}", itemPath, fileDeleteStatus);
                            filesNotDeleted.Add(itemPath);
                            skippedFiles.Add(itemPath);
                        }
                    }
                }
            }

            if (filesNotDeleted.Count != 0)
            {
                logger?.Log(LogType.Warning, methodName, null, "DeleteHelper.DeleteItemsInternal filesNotDeleted: {FileList}", string.Join(",", filesNotDeleted));
            }

            // Files without a recorded size, such as files that did not exist when checked, add
            // zero.
            void AddToCumalativeSize(string path, ref long cumalativeSize)
            {
                if (mapPathToFilesize.TryGetValue(path, out long fileSize))
                {
                    cumalativeSize = cumalativeSize + fileSize;
                }
            }

            // Count all attempted files except any files that failed during deletion attempt
            var filesSuccessfulDeleted = attemptedFiles.Except(attemptedButFailedFiles).ToHashSet();
            long totalSuccessfulBytes = 0;
            filesSuccessfulDeleted.ToList().ForEach(x => AddToCumalativeSize(x, ref totalSuccessfulBytes));

            long totalSkippedBytes = 0;
            skippedFiles.ToList().ForEach(x => AddToCumalativeSize(x, ref totalSkippedBytes));

            long totalFailedBytes = 0;
            attemptedButFailedFiles.ToList().ForEach(x => AddToCumalativeSize(x, ref totalFailedBytes));

            logger?.Log(LogType.Info,
                $"Free Up Space completed.\r\nFolders selected: {{selectedFolders}}, Files selected: {{selectedFiles}}\r\nFiles cleared: {{successfulFilesCount}} ({{successfulBytes}} bytes)\r\nFiles skipped {{skippedFilesCount}} ({{skippedBytes}} bytes)\r\nFiles failed {{failedFilesCount}} ({{failedBytes}} bytes)",
                selectedFolders, selectedFiles, filesSuccessfulDeleted.Count, totalSuccessfulBytes, skippedFiles.Count, totalSkippedBytes, attemptedButFailedFiles.Count, totalFailedBytes);

            // Hidden items, desktop.ini and metadata are dropped, so only visible content files
            // surface as errors.
            var filesNotDeletedTreatAsError = filesNotDeleted.Where(f => ShouldTreatSkippedItemAsError(f)).ToArray();
            return new DeleteItemsResult
            {
                FilesNotDeletedExcludingMetadata = filesNotDeletedTreatAsError,
                IsRootDeleted = isRootDeleted
            };
        }

        /// <summary>
        /// Returns DoNotDelete for open files, files on the skip list and metadata of a skipped
        /// file. It returns DeleteFile for locally modified files, which only DeleteAllFiles
        /// removes. It returns DeleteWithoutFilter for unmodified files and for other metadata.
        /// </summary>
        private static Directory.DeleteFilterResult SkipFilesToDeleteFilter(string filePath, HashSet<string> filesAlreadySkipped, object callbackData, ILogger logger)
        {
            // Files listed in the callback data (e.g. open files) must not be deleted.
            HashSet<string> first = callbackData as HashSet<string>;
            // When called for a single file, the open-file set is passed in this argument. When
            // called as the directory callback, the data passed alongside the filter takes its
            // place.
            if (first != null && first.Contains(filePath))
            {
                logger?.Log(LogType.Warning, "DeleteHelper.SkipFilesToDeleteFilter: Do not delete, file is open: {0}", filePath);
                return Directory.DeleteFilterResult.DoNotDelete;
            }

            if (IsFileInClearCacheSkipList(filePath))
            {
                logger?.Log(LogType.Warning, "DeleteHelper.SkipFilesToDeleteFilter: Do not delete, file is in 'clear cache skip list': {0}", filePath);
                return Directory.DeleteFilterResult.DoNotDelete;
            }

            // `fileName` itself is a metadata file with association to another file
            string thisFileName = GetFileAssociatedWithMetaData(filePath);
            if (!string.IsNullOrEmpty(thisFileName))
            {
                // Metadata stays while its content file is kept, so the kept file does not lose
                // its checksum, version or item ID.
                if (filesAlreadySkipped.Contains(thisFileName))
                {
                    logger?.Log(LogType.Warning, "DeleteHelper.SkipFilesToDeleteFilter: Do not delete, file is metadatafile of skipped file: {0}", filePath);
                    return Directory.DeleteFilterResult.DoNotDelete;
                }

                return Directory.DeleteFilterResult.DeleteWithoutFilter;
            }

            // A modified file is reported as DeleteFile rather than DoNotDelete, so the caller
            // decides from FileDeleteOptions whether local edits may be discarded.
            if (HasFileBeenModified(filePath))
            {
                return Directory.DeleteFilterResult.DeleteFile;
            }

            return Directory.DeleteFilterResult.DeleteWithoutFilter;
        }

        private static bool IsFileInClearCacheSkipList(string filePath)
        {
            // desktop.ini is created by the OS whenever any view is
            // opened on our directories, so it is never deleted.
            if(filePath.EndsWith("\\desktop.ini", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether the file with the specified path
        /// should be treated as an error when determining whether
        /// or not the item was deleted. Hidden directory items are
        /// generally excluded.
        /// </summary>
        /// <param name="itemPath">The item path to examine.</param>
        /// <returns>A value indicating whether the file at the specified path
        /// should be treated as an error.</returns>
        private static bool ShouldTreatSkippedItemAsError(string itemPath)
        {
            // The hidden check runs for both folders and files, so a hidden path of either kind
            // never counts as an error.
            DirectoryInfo info = new DirectoryInfo(itemPath);
            if (info.Exists)
            {
                // Explicitly avoid erroring on hidden folders
                if (info.Attributes.HasFlag(FileAttributes.Hidden))
                {
                    return false;
                }
            }

            // Explicitly avoid erroring on hidden files
            FileInfo fileInfo = new FileInfo(itemPath);
            if (fileInfo.Exists)
            {
                if (fileInfo.Attributes.HasFlag(FileAttributes.Hidden))
                {
                    return false;
                }
            }

            if (IsFileInClearCacheSkipList(itemPath))
            {
                return false;
            }

            // A path counts as an error only if it is not metadata of another file.
            return string.IsNullOrEmpty(GetFileAssociatedWithMetaData(itemPath));
        }

        private static string GetFileAssociatedWithMetaData(string fileName)
        {
            string fileName2 = string.Empty;

            FileInfo fileInfo = new FileInfo(fileName);
            DirectoryInfo parentInfo = fileInfo.Directory;
            // Metadata is recognised only inside a hidden _C, _V or _D folder; a visible folder
            // with one of these names yields an empty string.
            if (parentInfo.Exists && ((parentInfo.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden))
            {
                if (parentInfo.Name.Equals(Constants.DirectoryNames._C, StringComparison.OrdinalIgnoreCase) && fileInfo.Name.EndsWith(Constants.FileExtensions.CFile, StringComparison.OrdinalIgnoreCase))
                {
                    // Strips the last two characters, the length of ".c": "_C\part.dwg.c" maps to
                    // "part.dwg" in the folder that holds _C.
                    fileName2 = Path.Combine(parentInfo.Parent.FullName, fileInfo.Name.Substring(0, fileInfo.Name.Length - 2));
                }
                else if (parentInfo.Name.Equals(Constants.DirectoryNames._V, StringComparison.OrdinalIgnoreCase) && fileInfo.Name.EndsWith(Constants.FileExtensions.VFile, StringComparison.OrdinalIgnoreCase))
                {
                    // Same two-character strip for ".v": "_V\part.dwg.v" maps to "part.dwg" one
                    // level above _V.
                    fileName2 = Path.Combine(parentInfo.Parent.FullName, fileInfo.Name.Substring(0, fileInfo.Name.Length - 2));
                }
                else if (parentInfo.Name.Equals(Constants.DirectoryNames._D, StringComparison.OrdinalIgnoreCase))
                {
                    // A _D file keeps the content file's name unchanged, so only the folder
                    // changes.
                    fileName2 = Path.Combine(parentInfo.Parent.FullName, fileInfo.Name);
                }
            }

            return fileName2;
        }

        /// <summary>
        /// Gets a collection of the paths of metadata (_C, _V, _D) files associated with a content file.
        /// </summary>
        /// <param name="fileName">The name of a content file.</param>
        /// <returns>A collection of strings containing paths of metadata files associated with the content file.</returns>
        private static IEnumerable<string> GetMetadataAssociatedWithFile(string fileName)
        {
            var returnValue = new List<string>();

            // check primary metadata file (_C)
            string csvPath = FileIdentityMetadataManager.MetadataFilePath(fileName);
            // The _C path comes from FileIdentityMetadataManager. _V and _D are built here from
            // the folder name plus the file name.
            if (FileUtil.FileExists(csvPath))
            {
                returnValue.Add(csvPath);
            }

            // check file hidden (_V) version file
            FileInfo fileInfo = new FileInfo(fileName);
            DirectoryInfo parentInfo = fileInfo.Directory;
            // For "part.dwg" this gives "_V\part.dwg.v" next to the file. The naming must stay in
            // sync with GetFileAssociatedWithMetaData.
            string vPath = Path.Combine(parentInfo.FullName, Constants.DirectoryNames._V, $"{fileInfo.Name}{Constants.FileExtensions.VFile}");
            if (FileUtil.FileExists(vPath))
            {
                returnValue.Add(vPath);
            }

            // check file hidden (_D) disambiguation file
            string dPath = Path.Combine(parentInfo.FullName, Constants.DirectoryNames._D, $"{fileInfo.Name}");
            if (FileUtil.FileExists(dPath))
            {
                returnValue.Add(dPath);
            }

            return returnValue;
        }
    }
}
