/*
 * Runs the first phase of adding files and folders dragged from the file explorer into a
 * destination provider, then queues the second phase as pending tasks.
 * AddFilesToMelvitiaFromExplorer expands each selected folder into its visible files and its
 * visible empty subfolders, and calls CheckforLongPath on every selected item to warn about paths
 * over the length limit. It then passes the collected files to
 * SendToProviderUsingTemporaryDiskProvider under a cloned context that includes hidden files. The
 * phase-2 tasks for files and for empty folders are created only after the performance log scope
 * has closed. AddFilesToMelvitiaFromExplorerPhase2 runs the implementation and logs a completion
 * marker whether or not it throws.
 */
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Extensions.OpenTracing;

using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.IO;
using Melvitia.Server.Core.Extensions;
using Melvitia.Server.Core.PendingTasks;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Service.ShellIntegration;
using Melvitia.Server.Core.Utils;

using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    using KeyValuePair = System.Collections.Generic.KeyValuePair<string, string>;
    using File = System.IO.File;
    internal sealed partial class DesktopConnectorService
    {
        /// <summary>
        /// Returns an empty result when nothing is selected or nothing survives filtering.
        /// Otherwise it returns the provider's phase-1 result converted to a CommandResult. Empty
        /// folders are queued for phase 2 even when the file copy fails or returns null.
        /// </summary>
        internal CommandResult AddFilesToMelvitiaFromExplorer(CoreExecutionContext executionContext, string[] filePaths, ICoreProvider destinationProvider, CoreItem destinationContainer, 
                                                           CoreProvider.CoreProgressMonitor progressMonitor, IShellNotifier shellNotifier)
        {
            // Perf report constants
            const string perfReportPhase1Name = "Add Files via Drag and Drop: Phase 1";
            // Tags and phase name label the phase-1 span in the MultiSourcePerformanceLog created
            // below.
            var tags = Melvitia.Common.Utilities.Tags.PerformanceReport;


            // Holds the creation of the phase-2 task so that it runs after the using block has
            // disposed the performance log; it stays null unless the copy succeeds.
            Action actionAfterDone = null;
            // Destination-relative paths of folders to create empty in phase 2. This is a plain
            // HashSet, so the comparison is case-sensitive.
            HashSet<string> emptyDirectoriesToAdd = new HashSet<string>();
            CommandResult commandResult = new CommandResult();
            using (MultiSourcePerformanceLog report = new MultiSourcePerformanceLog(destinationProvider.Facilities.OpenTracer, executionContext.Logger, perfReportPhase1Name, tags))
            {
                try
                {
                    // Returning here still disposes the performance log through the using block.
                    if (filePaths == null || !filePaths.Any())
                    {
                        return new CommandResult();
                    }

                    // Every relative path is computed against the first item's parent folder: for
                    // a first item C:\Data\a.dwg the root is C:\Data, and C:\Data\Sub\b.dwg
                    // becomes Sub\b.dwg.
                    var rootOfSourceFiles = Path.GetDirectoryName(filePaths[0]);
                    var isNetworkShare = rootOfSourceFiles.IsNetworkPath();
                    // Records whether the drag came from a network path or a local drive.
                    Logging.AdpLogger?.DragInData(isNetworkShare ? DriveType.Network : DriveType.Fixed, destinationProvider.AddInName);

                    HashSet<string> relativePathOfFilesInSelectionSet = new HashSet<string>(); //Original Relative Paths
                    HashSet<string> fullPathOfFilesInSelectionSet = new HashSet<string>(); //Original FullPaths
                    var destinationPath = (string) destinationContainer.RelativePath;

                    foreach (var fileOrFolderPath in filePaths)
                    {
                        // Only reports over-long paths to the user; the actual exclusion happens
                        // in the IsPathTooLong filters below.
                        CheckforLongPath(destinationProvider, rootOfSourceFiles, fileOrFolderPath, destinationPath);

                        // A directly selected file is added as is, with no hidden-attribute or
                        // path-length filter, unlike files found inside a selected folder.
                        if (File.Exists(fileOrFolderPath))
                        {
                            fullPathOfFilesInSelectionSet.Add(fileOrFolderPath);
                            relativePathOfFilesInSelectionSet.Add(Autodesk.Common.IO.Directory.RelativePathFromFullPath(rootOfSourceFiles, fileOrFolderPath));
                        }
                        else if (System.IO.Directory.Exists(fileOrFolderPath))
                        {
                            // Walks the whole subtree but keeps only files whose path is within
                            // the limit and that are not hidden.
                            var files = System.IO.Directory.EnumerateFiles(fileOrFolderPath, "*.*", SearchOption.AllDirectories)
                                                 .Where(file => !CoreProvider.IsPathTooLong(file) && !File.GetAttributes(file).HasFlag(FileAttributes.Hidden));
                            if (files.Any())
                            {
                                fullPathOfFilesInSelectionSet.UnionWith(files);
                                relativePathOfFilesInSelectionSet.UnionWith(files.Select(f => Autodesk.Common.IO.Directory.RelativePathFromFullPath(rootOfSourceFiles, f)));
                            }

                            var selectedFolder = new DirectoryInfo(fileOrFolderPath);
                            // A subfolder counts as empty when it is visible, within the length
                            // limit, and holds no visible, short-enough file or subfolder. A
                            // folder holding only hidden items therefore qualifies.
                            var emptyFolders = selectedFolder.GetDirectories("*", SearchOption.AllDirectories).Where(folder => 
                                                                            {
                                                                                if (!CoreProvider.IsPathTooLong(folder.FullName) && !folder.Attributes.HasFlag(FileAttributes.Hidden))
                                                                                {
                                                                                    // the folder counts as empty only if it holds no visible file
                                                                                    if (!Array.Exists(folder.GetFiles(), file => !CoreProvider.IsPathTooLong(file.FullName) && !file.Attributes.HasFlag(FileAttributes.Hidden)))
                                                                                    {
                                                                                        // and no visible subfolder
                                                                                        return !Array.Exists(folder.GetDirectories(), subFolder => !CoreProvider.IsPathTooLong(subFolder.FullName) && !subFolder.Attributes.HasFlag(FileAttributes.Hidden));
                                                                                    }
                                                                                }
                                                                                return false;
                                                                            }).ToArray();
                            if (emptyFolders.Any())
                            {
                                // Maps each empty folder into the destination: with root C:\Data,
                                // folder C:\Data\Proj\Empty and destination Site, the result is
                                // Site\Proj\Empty.
                                emptyDirectoriesToAdd.UnionWith(emptyFolders.Select(folder => Path.Combine(destinationPath, Autodesk.Common.IO.Directory.RelativePathFromFullPath(rootOfSourceFiles, folder.FullName))));
                            } 

                            // When a selected folder yields neither files nor empty subfolders
                            // (for example, everything inside is hidden), the folder itself is
                            // queued as one empty folder under the destination, unless it is
                            // hidden.
                            if (!files.Any() && !emptyFolders.Any())
                            {
                                if (!selectedFolder.Attributes.HasFlag(FileAttributes.Hidden))
                                {
                                    emptyDirectoriesToAdd.Add(Path.Combine(destinationPath, selectedFolder.Name));
                                }
                            }
                        }
                    }

                    // Nothing to copy and no folder to create, so no provider call and no pending
                    // task.
                    if (!relativePathOfFilesInSelectionSet.Any() && !emptyDirectoriesToAdd.Any())
                    {
                        return commandResult;
                    }

                    // The keys are matched case-insensitively.
                    var providerConfiguration = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                    {
                        // For Add Files commands, tell the provider to copy hidden files
                        { "IncludeHidden",  bool.TrueString },
                    };

                    // Reassigning the variable means the phase-2 lambda and the empty-folder task
                    // below both receive the cloned context that carries IncludeHidden.
                    executionContext = executionContext.Clone(providerConfiguration);

                    List<CoreItem> filesAddedFromSelection;
                    // filesAddedFromSelection is filled by the call and is read only on the
                    // success path to build the phase-2 path list.
                    var inputAndIntermediateCopyResults = SendToProviderUsingTemporaryDiskProvider(
                        executionContext, destinationProvider, destinationContainer,
                        progressMonitor, shellNotifier,
                        fullPathOfFilesInSelectionSet, rootOfSourceFiles,
                        relativePathOfFilesInSelectionSet, out filesAddedFromSelection);

                    // A null result leaves commandResult empty and skips both the phase-2 file
                    // task and the performance tags.
                    if (inputAndIntermediateCopyResults != null)
                    {
                        // Throws OperationCanceledException on cancellation. The catch below tags
                        // it and rethrows it, so no phase-2 task is queued.
                        progressMonitor.CancellationToken.ThrowIfCancellationRequested();
                        commandResult = WorkspaceProviderResultToCommandResult(destinationProvider, inputAndIntermediateCopyResults);

                        // The file phase-2 task is prepared only for a Success status; any other
                        // status just returns the converted result.
                        if (inputAndIntermediateCopyResults.Status == AddInFramework.DataSourceProviders.HostViews.V1500.CommandStatus.Success)
                        {
                            // Create the pending task for the second phase of adding the files.
                            var relativePathsOfInitialItems = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                            var copyOptionUsedOnCopyToWorkspace = inputAndIntermediateCopyResults.CopyOptions;

                            var newFilesMapping = new SendToMappings
                            {
                                DestinationRootFolder = destinationContainer
                            };
                            // Each item added from the selection is mapped to its path relative to
                            // the destination container.
                            relativePathsOfInitialItems.UnionWith(filesAddedFromSelection.Select(i => 
                            {
                                return newFilesMapping.GetDestinationRelativePath(i.MainItem);
                            })); // input
                            // Also queues every non-folder item the provider reports as created,
                            // so items created during the copy, besides the selected ones, reach
                            // phase 2.
                            relativePathsOfInitialItems.UnionWith(inputAndIntermediateCopyResults.Created.Where(i => !i.IsContainer).Select(i => i.RelativePath.Value));

                            var syncFilesInsteadOfSendAll = false;
                            // Phase 2 uploads from the workspace only when the copy to the
                            // workspace used CopyAllFiles.
                            var uploadFromWorkspace = copyOptionUsedOnCopyToWorkspace == CopyFileOption.CopyAllFiles;

                            // The lambda captures the variables themselves, so phase 2 sees the
                            // cloned executionContext.
                            actionAfterDone = () =>
                            {
                                CreatePendingTaskToAddFilesToMelvitiaFromExplorerPhase2(executionContext, destinationProvider, (string) destinationContainer.RelativePath, relativePathsOfInitialItems, syncFilesInsteadOfSendAll, uploadFromWorkspace);
                            };
                        }
                    }

                    if (inputAndIntermediateCopyResults != null)
                    {
                        report.PerformanceLog?.AddCustomProperties(new KeyValuePair[]
                        {
                            KeyValuePairUtils.CreateStringPair("FileNames", filePaths),
                            KeyValuePairUtils.CreateStringPair("AdpReport", Utils.LoggingReports.AddFilesPhase1.AdpProperties)
                        });

                        // The copied count is total minus skipped: 10 files with 3 skipped are
                        // tagged as 7.
                        report
                        ?.TagWith("NumberOfFilesAfterFolderExpansion", fullPathOfFilesInSelectionSet.Count())
                        .TagWith("NumberOfFilesAfterReferenceExpansion", inputAndIntermediateCopyResults.Statistics.TotalNumberOfFiles)
                        .TagWith("NumberOfFilesCopiedToWorkspce", inputAndIntermediateCopyResults.Statistics.TotalNumberOfFiles - inputAndIntermediateCopyResults.Statistics.TotalNumberOfSkippedFiles)
                        .TagWith("NumberOfLevelsCopiedToWorkspace", inputAndIntermediateCopyResults.Statistics.TotalNumberOfLevels)
                        .TagWith("TotalBytesSentToWorkspace", (double)inputAndIntermediateCopyResults.Statistics.TotalNumberOfBytesToTransfer)
                        .TagWith("NameOfTargetConnector", destinationProvider.Name)
                        .TagWith("NumberOfFilesInSelectionSet", filePaths.Length)
                        .TagWith("ContextId", executionContext.ExecutionId);
                    }
                }
                catch (Exception e)
                {
                    // The exception is tagged on the tracer and rethrown, so actionAfterDone never
                    // runs and neither phase-2 task is created.
                    report.OpenTracer?.IgnoreAndTag(e);
                    throw;
                }
            }

            // Runs only after the using block has ended, so the phase-2 task is created outside
            // the timed phase-1 span.
            actionAfterDone?.Invoke();

            if (emptyDirectoriesToAdd.Any())
            {
                // This condition is independent of the file copy's status, so empty folders are
                // queued even when the copy failed or returned null.
                CreatePendingTaskToAddEmptyFoldersToMelvitiaFromExplorerPhase2(executionContext, destinationProvider, emptyDirectoriesToAdd);
            }

            return commandResult;
        }

        /// <summary>
        /// Shortpath has not been enabled in Autodesk Vault API yet and as a result,  
        /// in both upload files and download files scenario, the user has to make sure 
        /// they don’t select files with that... otherwise the performance will slow down dramatically. 
        /// Files with long path name and re-direct to prevent the file filter takes filter out 
        /// all the files with long path before upload it. 
        /// In this function we will calculate the longest subdirectory before it is prefixed with source path.
        /// Then combine it with destinationPath to get the max fullPath name that the file will be stored in the targetProvider.
        /// If any full file or directory is greater than 256, it will give warning and allow the user to 
        /// choose whether they wants to upload only files or folder and files with lesser path than 256.
        /// </summary>
        private void CheckforLongPath(ICoreProvider destinationProvider, string sourceParentFolderPath, string sourceFileOrFolderPath, string destinationRelativeFolderPath)
        {
            // Destination-relative paths of the short-enough files and folders. These are mapped
            // to workspace full paths to test whether the destination side would exceed the limit.
            HashSet<string> relativePathOfFilesInWorkspace = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Source full paths. It is read only to list long source paths in the warning.
            HashSet<string> fullPathOfFilesInToBeAdded = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            HashSet<string> relativePathOfFilesInToBeAdded = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Stays false for a single file, because only the folder branch fills the workspace
            // set.
            bool isLongPathWorkspace = false;
            bool anyLongFolder = false;
            if (File.Exists(sourceFileOrFolderPath))
            {
                relativePathOfFilesInToBeAdded.Add(Autodesk.Common.IO.Directory.RelativePathFromFullPath(sourceParentFolderPath, sourceFileOrFolderPath));
                fullPathOfFilesInToBeAdded.Add(sourceFileOrFolderPath);
                // For a single file, anyLongFolder is simply whether its own source path is too
                // long.
                anyLongFolder = fullPathOfFilesInToBeAdded.Any(dir => CoreProvider.IsPathTooLong(dir));
            }
            else if (System.IO.Directory.Exists(sourceFileOrFolderPath))
            {
                // Lists every file and subfolder of the selected folder; the folder itself is
                // added too, so a long selected path is also detected.
                var files = System.IO.Directory.GetFiles(sourceFileOrFolderPath, "*", SearchOption.AllDirectories);
                var folders = System.IO.Directory.GetDirectories(sourceFileOrFolderPath, "*", SearchOption.AllDirectories).ToList();
                folders.Add(sourceFileOrFolderPath);
                // True when any source file path is too long, or, failing that, any folder path.
                anyLongFolder = !files.Any(CoreProvider.IsPathTooLong) ? folders.Exists(CoreProvider.IsPathTooLong) : true;
                fullPathOfFilesInToBeAdded.UnionWith(files);
                fullPathOfFilesInToBeAdded.UnionWith(folders);

                // Only source paths within the limit are projected into the destination, since
                // longer ones are excluded from the upload anyway.
                var validPathFile = files.Where(file => !CoreProvider.IsPathTooLong(file));
                var validPathFolder = folders.Where(dir => !CoreProvider.IsPathTooLong(dir));

                var relativePathFilesinWorkspace = validPathFile.Select(file => System.IO.Path.Combine(destinationRelativeFolderPath, Autodesk.Common.IO.Directory.RelativePathFromFullPath(sourceParentFolderPath, file)));
                var relativePathFoldersinWorkspace = validPathFolder.Select(file => Path.Combine(destinationRelativeFolderPath, Autodesk.Common.IO.Directory.RelativePathFromFullPath(sourceParentFolderPath, file)));
                relativePathOfFilesInToBeAdded.UnionWith(relativePathFilesinWorkspace);
                relativePathOfFilesInWorkspace.UnionWith(relativePathFilesinWorkspace);
                relativePathOfFilesInWorkspace.UnionWith(relativePathFoldersinWorkspace);
            }

            var fullPathsOfFilesInWorkspace = relativePathOfFilesInWorkspace.Select(rp => destinationProvider.GetFullPathInWorkspaceFromRelativePath(rp));

            // Full path corresponding to Path of destination folder.
            var isLongPathToBeAdded = relativePathOfFilesInToBeAdded.Select(rp => destinationProvider.GetFullPathInWorkspaceFromRelativePath(rp)).Any(file => CoreProvider.IsPathTooLong(file));

            isLongPathWorkspace = fullPathsOfFilesInWorkspace.Any(file => CoreProvider.IsPathTooLong(file));

            // With long source paths present, the long source paths are reported unless both the
            // workspace check and the to-be-added check also found long paths. For a single long
            // file the workspace set is empty, so the message is always shown.
            if (anyLongFolder)
            {
                if (!isLongPathWorkspace || !isLongPathToBeAdded)
                {
                    var longFolders = fullPathOfFilesInToBeAdded.Where(file => CoreProvider.IsPathTooLong(file)).ToArray();
                    // Report folders that exceed the max limit as they are excluded from the upload.
                    CoreProvider.ShowPathTooLongMessageAndLogPaths(_logger, longFolders);
                }
            }
            else
            {
                // With no long source path, the long destination paths are reported only when the
                // workspace check finds them and the to-be-added check does not. A single file
                // never reaches this message, because its workspace set is empty.
                if (!isLongPathToBeAdded & isLongPathWorkspace)
                {
                    var longFiles = fullPathsOfFilesInWorkspace.Where(file => CoreProvider.IsPathTooLong(file)).ToArray();
                    // Report files that exceed the max limit as they are excluded from the upload.
                    CoreProvider.ShowPathTooLongMessageAndLogPaths(_logger, longFiles);
                }
            }

        }

        /// <summary>
        /// This methods creates the pending workflow to add files and folders from explorer.
        /// </summary>
        internal void CreatePendingTaskToAddFilesToMelvitiaFromExplorerPhase2(CoreExecutionContext executionContext, ICoreProvider destinationProvider, string relativePathOfDestinationContainer, IEnumerable<string> relativePathOfWorkspaceItems,
            bool syncFilesInsteadOfSendAll, bool uploadFromWorkspace)
        {
            // The task carries the provider id and relative paths rather than item objects, plus
            // the execution context shared with phase 1.
            var pendingTask = new PendingAddFilesPhase2(this, _facilities.PendingTasksManager, destinationProvider.Id, relativePathOfDestinationContainer, relativePathOfWorkspaceItems, syncFilesInsteadOfSendAll, uploadFromWorkspace) { SharedExecutionContext = executionContext };
            // The task is registered against the caller's parent window handle.
            _facilities.PendingTasksManager.AddPendingTask(executionContext.ParentWindowHandle, pendingTask);
        }

        /// <summary>
        /// This methods creates the pending workflow to add empty folders from explorer.
        /// </summary>
        internal void CreatePendingTaskToAddEmptyFoldersToMelvitiaFromExplorerPhase2(CoreExecutionContext executionContext, ICoreProvider destinationProvider, IEnumerable<string> relativePathOfEmptyFolders)
        {
            // Builds the empty-folder task from destination-relative paths in the same way as the
            // file task and registers it under the same window handle.
            var pendingTask = new PendingAddEmptyFoldersPhase2(this, _facilities.PendingTasksManager, destinationProvider.Id, relativePathOfEmptyFolders) { SharedExecutionContext = executionContext };
            _facilities.PendingTasksManager.AddPendingTask(executionContext.ParentWindowHandle, pendingTask);
        }

        public void AddFilesToMelvitiaFromExplorerPhase2(CoreExecutionContext coreExecutionContext, ICoreProvider destinationProvider, string relativePathOfDestinationContainer, IEnumerable<string> relativePathOfWorkspaceItems,
            AddFilesToMelvitiaFromExplorerPhase2Strategy addFilesStrategy)
        {
            try
            {
                // Exceptions from the implementation propagate to the caller after the finally
                // block runs.
                AddFilesToMelvitiaFromExplorerPhase2Impl(coreExecutionContext, destinationProvider, relativePathOfDestinationContainer, relativePathOfWorkspaceItems, addFilesStrategy);
            }
            finally
            {
                // Logged in a finally block, so the marker appears whether phase 2 succeeds or
                // throws.
                LogForTest("DesktopConnectorService.AddFilesToMelvitiaFromExplorerPhase2_Completed", "");
            }
        }
    }
}
