/*
 * Decides how a send-to operation treats items that already exist at their destination, and trims
 * the list of items to download. CheckForDuplicates maps each source item to its destination path
 * and looks those paths up in the primary provider and, if there is one, its workspace. It deletes
 * unwanted workspace entries and asks the user whether to overwrite when any path is already
 * taken. The copy option and path set it returns match the parameters of FilterItemsByCopyOptions,
 * which cancels the job on Cancel. GetWorkspacePath turns destination paths into full workspace
 * paths, and PerformDownload drops items the download filter says to skip before downloading
 * through the owning provider.
 */
using Autodesk.Common;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Melvitia.Server.Core.Providers;
using System.Collections.Concurrent;
using System.IO;
using Autodesk.Common.IO;
using Melvitia.Common.Utilities.Collections;
using Autodesk.Common.Logging;
using Melvitia.Server.Core.Utils;
using Autodesk.Extensions.OpenTracing;
using Melvitia.Server.Core.Properties;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
using Path = System.IO.Path;
using RelativePath = Autodesk.Common.IO.RelativePath;
using LogType = Autodesk.Common.Logging.LogType;

namespace Melvitia.Server.Core.Providers
{
    sealed partial class CoreProvider
    {
        internal partial class CoreSendToHelper
        {
            /// <summary>
            /// Returns the user's copy choice together with every destination path already taken in
            /// the primary or the workspace. When nothing is taken, the user is not prompted and
            /// the option stays CopyAllFiles.
            /// </summary>
            internal static Tuple<CopyFileOption, IEnumerable<string>> CheckForDuplicates(CoreExecutionContext executionContext, IntPtr parentWindowHandle, ICoreProvider provider, SendToMappings mappings, IEnumerable<Item> sourceItems, bool hasReferences)
            {
                // A null mapping set is replaced with a default one so that
                // GetDestinationRelativePath can always be called below.
                if (mappings == null)
                {
                    mappings = new SendToMappings();
                }

                var primary = provider;
                ICoreProvider workspace = null;

                if (provider.Workspace != null)
                {
                    // If the receiving provider has a workspace then we should
                    // check the workspace for duplicates, and keep the primary
                    // provider for reference.
                    workspace = provider.Workspace;
                }

                // This check runs after the Workspace check, so if a provider has both properties
                // set, this branch decides both primary and workspace.
                if (provider.WorkspaceFor != null)
                {
                    // If the receive is a workspace then we should check the
                    // workspace for duplicates through the primary provider, and
                    // avoid accessing that environment explicitly.  Thus, we
                    // can keep functioning when the environment is missing.
                    primary = provider.WorkspaceFor;
                    workspace = provider;
                }

                using (var perfLog = new MultiSourcePerformanceLog(provider.Facilities.OpenTracer, executionContext.Logger,
                    "Checking For Duplicates",
                    Tags.PerformanceData))
                {
                    try
                    {
                        // Case-insensitive, so a path found in both the primary and the workspace
                        // with different casing is counted once.
                        var existingRelativePaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

                        // This is lazy, so each ToArray below re-runs the mapping, and both
                        // lookups get the same destination paths.
                        var relativePaths = sourceItems.Select(i => new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath(mappings.GetDestinationRelativePath(i)));
                        // Null placeholders returned for paths that do not exist are dropped, so
                        // only real items count as duplicates.
                        var existingPaths = primary.GetItemsByPaths(executionContext, relativePaths.ToArray())
                            .Where(i => !i.IsNull)
                            .Select(i => i.RelativePath.Value);

                        if (existingPaths.Any())
                        {
                            existingRelativePaths.UnionWith(existingPaths);
                        }

                        if (workspace != null)
                        {
                            var matchingWorkspaceItems = workspace.GetItemsByPaths(executionContext, relativePaths.ToArray());

                            // Workspace items that are null, or that are absent from the primary
                            // but have a metadata file, are deleted through the primary provider
                            // and not reported as duplicates.
                            var workspaceItemsToHide = matchingWorkspaceItems
                                .Where(i => ShouldHideWorkspaceItem(existingRelativePaths, i))
                                .ToList();

                            DeleteItemsFromWorkspace(primary, workspaceItemsToHide, executionContext.Logger);

                            // Reassigns existingPaths to the workspace matches that were kept;
                            // paths also found in the primary collapse in the set.
                            existingPaths = matchingWorkspaceItems.Except(workspaceItemsToHide)
                                .Select(i => i.RelativePath.Value);

                            if (existingPaths.Any())
                            {
                                existingRelativePaths.UnionWith(existingPaths);
                            }
                        }

                        var copyOption = CopyFileOption.CopyAllFiles;

                        if (existingRelativePaths.Any())
                        {
                            // The prompt is timed in its own log entry, so time spent waiting on
                            // the user is kept apart from the lookup time.
                            using (executionContext.Logger?.CreatePerformanceLog(LogType.Event, new[] { "PerformanceData", "UX" }, null,
                                "UX: Checking For Duplicates Prompt"))
                            {
                                copyOption = primary.InteractiveHandler.ShouldOverwriteExistingFiles(parentWindowHandle, hasReferences);
                            }
                        }

                        // At this point existingPaths holds the workspace matches when a workspace
                        // exists, and otherwise the primary matches.
                        perfLog?
                            .TagWith("Destination Connector", provider.Name)
                            .TagWith("Existing Items", existingPaths.Count())
                            .TagWith("Total Number of Files", sourceItems.Count());

                        return new Tuple<CopyFileOption, IEnumerable<string>>(copyOption, existingRelativePaths);
                    }
                    catch (Exception e)
                    {
                        // The exception is tagged on the tracer, then rethrown with its original
                        // stack.
                        perfLog.OpenTracer?.IgnoreAndTag(e);
                        throw;
                    }
                }
            }

            /// <summary>
            /// Null items return true, so the caller removes them before reading their
            /// RelativePath. For example, a workspace item not in the primary set that has a
            /// metadata file is hidden, while the same item present in the primary is kept.
            /// </summary>
            private static bool ShouldHideWorkspaceItem(HashSet<string> relativePathsOfFilesInPrimary, Item workspaceItem)
            {
                if (workspaceItem.IsNull)
                {
                    return true;
                }

                var hideWorkspaceItem = false;
                if (!relativePathsOfFilesInPrimary.Contains(workspaceItem.RelativePath))
                {
                    if (CoreGetChildren.DoesItemHaveMetaDataFile(workspaceItem))
                    {
                        hideWorkspaceItem = true;
                    }
                }

                return hideWorkspaceItem;
            }
            /// <summary>
            /// Only Cancel changes the outcome; any other option returns gatheredItems unchanged.
            /// relativePathOfDuplicateItems must not be null because Select is called on it.
            /// </summary>
            internal static IEnumerable<Item> FilterItemsByCopyOptions(IEnumerable<CoreItem> originalSelectionSet, IEnumerable<Item> gatheredItems, HashSet<string> relativePathOfDuplicateItems, CopyFileOption copyOption, SendToMappings mappings, CoreProgressMonitor progressMonitor)
            {
                if (mappings == null)
                {
                    mappings = new SendToMappings();
                }

                IEnumerable<Item> itemsToDownload = Enumerable.Empty<Item>();

                var relativePathOfDuplicateItems2 = new HashSet<RelativePath>();
                relativePathOfDuplicateItems2.UnionWith(relativePathOfDuplicateItems.Select(r => new RelativePath(r)));

                if (copyOption == CopyFileOption.Cancel)
                {
                    // Cancelling the job first lets the next line throw
                    // OperationCanceledException, if CancelJob has cancelled the monitor's token.
                    progressMonitor.CancelJob();
                    progressMonitor.CancellationToken.ThrowIfCancellationRequested();
                }
                else
                {
                    itemsToDownload = gatheredItems;
                }


                return itemsToDownload;
            }

            internal static string GetWorkspacePath(CoreExecutionContext executionContext, ICoreProvider destinationProvider, string relativePath)
            {
                return GetWorkspacePath(executionContext, destinationProvider, new RelativePath(relativePath));
            }

            /// <summary>
            /// Throws ArgumentOutOfRangeException when the destination has no workspace provider.
            /// </summary>
            internal static string GetWorkspacePath(CoreExecutionContext executionContext, ICoreProvider destinationProvider, RelativePath relativePath)
            {
                var workspaceProvider = GetWorkspaceProvider(destinationProvider);

                if (workspaceProvider == null)
                {
                    throw new ArgumentOutOfRangeException("destinationProvider", "Destination provider does not have a workspace");
                }

                return workspaceProvider.WorkspaceRelativePathToFullPath(executionContext, relativePath.Value);
            }

            internal static string GetRootWorkspace(CoreExecutionContext executionContext, ICoreProvider destinationProvider)
            {
                // Delegates with an empty relative path, so it throws the same exception when
                // there is no workspace.
                return GetWorkspacePath(executionContext, destinationProvider, new RelativePath(""));
            }

            /// <summary>
            /// The filtered items are downloaded into operationWorkingDirectory, and the dictionary
            /// comes straight from the owning provider's DownloadItems.
            /// </summary>
            private ConcurrentDictionary<string, CoreItemAndFile> PerformDownload(CoreExecutionContext executionContext, IEnumerable<Item> itemsToDownload, string operationWorkingDirectory, bool finalDestinationIsWorkspace, CoreProgressMonitor progressMonitor)
            {
                using (_provider.MergeLogger(executionContext)?.CreatePerformanceLog(LogType.Event, null, new[]
                {
                    KeyValuePairUtils.CreateStringPair("OperationWorkingDirectory", operationWorkingDirectory),
                    KeyValuePairUtils.CreateStringPair("FinalDestinationIsWorkspace", finalDestinationIsWorkspace),
                    KeyValuePairUtils.CreateStringPair("ItemPaths", itemsToDownload.ToPathList())
                }, "CoreSendToHelper.PerformDownload : {RelativePath}",
                            itemsToDownload?.CoreItemsTopic()))
                {
                    var filteredItemsToDownload = new List<Item>();

                    foreach (var workspaceItem in itemsToDownload)
                    {
                        //Only upload the files in the same structure if they don't exist in the workspace (not modified or upload to different location)
                        //Case where sending to workspace, i.e. ASA
                        if (finalDestinationIsWorkspace && CoreDownloadFilter.CalculateDownloadAction(_provider, new RelativePath(workspaceItem.RelativePath), false, executionContext.TaskId) == DownloadAction.SkipDownload)
                        {
                            // A skipped item still advances the progress monitor by one step, so
                            // it is counted even though it is not downloaded.
                            progressMonitor.StepFinished();
                            continue;
                        }

                        filteredItemsToDownload.Add(workspaceItem);
                    }
                    // When the final destination is not a workspace, every item passes through the
                    // filter unchanged.
                    return _provider.DownloadItems(executionContext, filteredItemsToDownload, operationWorkingDirectory, progressMonitor);
                }
            }
        }
    }
}
