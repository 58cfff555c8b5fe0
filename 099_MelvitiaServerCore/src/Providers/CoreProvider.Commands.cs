/*
 * Dispatches a command identifier to a handler and returns a CoreCommandResult. A chain of
 * case-insensitive comparisons picks built-in handling for delete, open, synchronize, download,
 * sign-out, about, sign-in, clear-cache and new-folder; any other identifier goes to the
 * provider's ExecuteCommandInternal, and its CommandResult is rebuilt into core items by matching
 * paths against the workspace. All handlers share the enclosing _provider with its Workspace and
 * Facilities. Open and clear-cache each run several ordered steps (path checks, folder creation,
 * user confirmation, exclusion lists) before delegating, and a static helper reduces a selection
 * to folder/file flags and a bitwise selection kind.
 */
using Autodesk.Common;
using Autodesk.Common.Logging;
using Autodesk.Extensions.Collections;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Providers.Commands;
using Melvitia.Server.Core.Utils;
using static Melvitia.Server.Core.Utils.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Caching;
using LogType = Autodesk.Common.Logging.LogType;

namespace Melvitia.Server.Core.Providers
{
    sealed partial class CoreProvider : ICoreProvider
    {
        internal partial class CoreProviderCommands
        {
            /// <summary>
            /// commandId must not be null, because Equals is called on it; letter case is ignored
            /// in every comparison.
            /// </summary>
            public CoreCommandResult ExecuteCommand(CoreExecutionContext executionContext, string commandId, CoreCommandContext context)
            {
                // Converted before dispatch, although only the final fallback branch uses the
                // converted context.
                var commandContext = CoreCommandContextToProviderCommandContext(context);

                // OnDemandProgress is true only for ProgressStyle.OnDemand; these options are
                // consumed only by the download branch, which also sets ExpandFolders.
                var sendToOptions = new CoreSendToOptions()
                {
                    OnDemandProgress = context.ProgressStyle == ProgressStyle.OnDemand
                };

                // is this our very special command.
                if (commandId.Equals(DeleteCommandId, StringComparison.OrdinalIgnoreCase))
                {
                    // Delete returns its result directly and receives the connectivity state from
                    // the user settings.
                    return DeleteCommand.PerformDelete(executionContext, _provider, context, Facilities.UserSettings.ConnectivityState);
                }
                else if (commandId.Equals(OpenCommandId, StringComparison.OrdinalIgnoreCase))
                {
                    // Open yields only a status, so it is wrapped below with empty created,
                    // updated and deleted arrays.
                    var opencommandstatus = ExecuteOpenCommand(executionContext, context);
                    return new CoreCommandResult(_provider, new CommandResult(Array.Empty<Item>(), Array.Empty<Item>(), Array.Empty<Item>(), opencommandstatus, false));
                }
                else if (commandId.Equals(SynchronizeCommandId, StringComparison.OrdinalIgnoreCase))
                {
                    // The using block disposes the performance log after the tags are added, and
                    // also when Sync throws.
                    using (MultiSourcePerformanceLog multiSourcePerformanceLog = new MultiSourcePerformanceLog(_provider.Facilities.OpenTracer, executionContext.Logger, "SyncOperation", Tags.PerformanceReport))
                    {

                        // A full sync over the selected items, reusing the caller's progress
                        // style.
                        var syncresult = CoreSyncHelper.Sync(executionContext, _provider, _provider.Workspace, context.Items, SyncType.FullSync, context.ProgressStyle, false);

                        // FileCountSelectionSize is the number of selected items, which can differ
                        // from TotalNumberOfFilesSynced taken from the statistics; IsSave is
                        // copied from the context.
                        multiSourcePerformanceLog?
                            .TagWith("NameOfTargetConnector", _provider.Name)
                            .TagWith("HostApplicationName", executionContext.ExternalApplication?.ExternalApplicationName)
                            .TagWith("TotalBytesSentToWorkspace", syncresult.Statistics.TotalNumberOfBytesToTransfer)
                            .TagWith("TotalNumberOfFailures", syncresult.Statistics.TotalNumberOfFailures)
                            .TagWith("TotalNumberOfFilesSynced", syncresult.Statistics.TotalNumberOfFiles)
                            .TagWith("NumberOfLevels", syncresult.Statistics.TotalNumberOfLevels)
                            .TagWith("NumberOfSkippedFiles", syncresult.Statistics.TotalNumberOfSkippedFiles)
                            .TagWith("FileCountSelectionSize", context.Items.Count())
                            .TagWith("ContextId", executionContext.ExecutionId)
                            .TagWith("IsSave", context.IsSave);

                        return syncresult;
                    }
                }
                else if (commandId.Equals(DownloadCommandId, StringComparison.OrdinalIgnoreCase))
                {
                    // Scoped the same way as the sync log, so the tags are recorded on dispose.
                    using (MultiSourcePerformanceLog multiSourcePerformanceLog = new MultiSourcePerformanceLog(_provider.Facilities.OpenTracer, executionContext.Logger, "DownloadOperation", Tags.PerformanceReport))
                    {
                        // Folder expansion is requested only on this path; no other branch reads
                        // sendToOptions.
                        sendToOptions.ExpandFolders = true;
                        CoreSendToHelper sendToHelper = new CoreSendToHelper(_provider);
                        // Sends the selected items from the workspace to the provider, using the
                        // parent window handle for any UI.
                        var sendToProviderCommandResult = sendToHelper.SendToProvider(executionContext, context.ParentHwnd, context.ProgressStyle, _provider.Workspace, context.Items, sendToOptions);

                        // Same tag set as the sync branch, except that IsSave is fixed to false.
                        multiSourcePerformanceLog?
                            .TagWith("NameOfTargetConnector", _provider.Name)
                            .TagWith("HostApplicationName", executionContext.ExternalApplication?.ExternalApplicationName)
                            .TagWith("TotalBytesSentToWorkspace", sendToProviderCommandResult.Statistics.TotalNumberOfBytesToTransfer)
                            .TagWith("TotalNumberOfFailures", sendToProviderCommandResult.Statistics.TotalNumberOfFailures)
                            .TagWith("TotalNumberOfFilesSynced", sendToProviderCommandResult.Statistics.TotalNumberOfFiles)
                            .TagWith("NumberOfLevels", sendToProviderCommandResult.Statistics.TotalNumberOfLevels)
                            .TagWith("NumberOfSkippedFiles", sendToProviderCommandResult.Statistics.TotalNumberOfSkippedFiles)
                            .TagWith("FileCountSelectionSize", context.Items.Count())
                            .TagWith("ContextId", executionContext.ExecutionId)
                            .TagWith("IsSave", false);

                        return sendToProviderCommandResult;
                    }
                }
                // is this our very special command.
                else if (commandId.Equals(SignOutCommandId, StringComparison.OrdinalIgnoreCase))
                {
                    // The result reports success with a null provider and the final flag set,
                    // whatever SignOut did, unless it throws.
                    _provider.SignOut(executionContext);
                    // return result no need to go to provider
                    return new CoreCommandResult(null, null, null, null, CommandStatus.Success, true);
                }
                else if (commandId.Equals(AboutCommandId, StringComparison.OrdinalIgnoreCase))
                {
                    // Same fixed success result as sign-out.
                    _provider.About(executionContext);
                    // return result no need to go to provider
                    return new CoreCommandResult(null, null, null, null, CommandStatus.Success, true);
                }
                else if (commandId.Equals(SignInCommandId, StringComparison.OrdinalIgnoreCase))
                {
                    // Same fixed success result as sign-out.
                    _provider.SignIn(executionContext);
                    // return result no need to go to provider
                    return new CoreCommandResult(null, null, null, null, CommandStatus.Success, true);
                }
                else if (commandId.Equals(ClearCacheCommandId, StringComparison.OrdinalIgnoreCase))
                {
                    return ClearCache(executionContext, context);
                }
                else if (commandId.Equals(NewFolderCommandId, StringComparison.OrdinalIgnoreCase))
                {
                    return CreateNewFolder(executionContext, context);
                }
                else
                {
                    // Unrecognized identifiers reach the provider with the converted context, and
                    // the raw result is mapped to core items below.
                    var res = _provider.ExecuteCommandInternal(executionContext, commandId, commandContext);
                    return CreateCoreCommandResultFromMainProviderResult(res, executionContext);
                }
            }

            /// <summary>
            /// Builds absolute paths under the workspace root, rejects the whole request if any is
            /// too long, makes sure each parent folder exists, prepares the files through the
            /// workspace monitor, then opens them in order.
            /// </summary>
            private CommandStatus ExecuteOpenCommand(CoreExecutionContext executionContext, CoreCommandContext context)
            {
                var paths = context.Items;
                // convert the paths to relative paths
                var relativePaths = paths.Select(i => i.RelativePath.Value);
                var absolutePaths = paths.Select(i => new
                {
                    Item = i,
                    FullPath = Path.Combine(_provider.Workspace.Root.Id, i.RelativePath.Value.Trim(new[] {'\\'})),
                }).ToList();
                // Lazy as well: Any evaluates it once, and the message helper enumerates it again.
                var tooLongPathsInstead = absolutePaths.Select(i => i.FullPath).Where(p => IsPathTooLong(p));
                // One over-long path fails the whole open, before any folder is created or any
                // file is opened.
                if (tooLongPathsInstead.Any())
                {
                    ShowPathTooLongMessageAndLogPaths(_logger, tooLongPathsInstead);
                    return CommandStatus.FailWithMessage;
                }

                // A case-insensitive dictionary holding the single WriteCFile flag, passed to
                // folder creation through the new context.
                var opencontext = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    {"WriteCFile", bool.TrueString}
                };

                // Zero window handle and empty Guid; only the external application is carried
                // over. This context is used solely for folder creation.
                var newexecutionContext = new CoreExecutionContext(IntPtr.Zero, Guid.Empty, executionContext.ExternalApplication, opencontext);
                // ensure folders exist.
                foreach (var p in relativePaths)
                {
                    // The parent of each relative path; several files in one folder call
                    // GetOrCreateFolder again for the same parent.
                    Autodesk.Common.IO.RelativePath parent = new Autodesk.Common.IO.RelativePath(p).GetParentFolder();
                    _provider.Workspace.GetOrCreateFolder(newexecutionContext, parent.Value);
                }
                // Runs after the folders exist and before any file is opened.
                MelvitiaWorkspaceMonitor.PrepareFileForOpen(_provider, relativePaths);
                // now open any files.
                var fileOpener = Facilities.FileOpener;
                foreach (var itemAndFullPath in absolutePaths)
                {
                    var item = itemAndFullPath.Item;
                    var fullPath = itemAndFullPath.FullPath;
                    // Uses the caller's context and passes false, so the project file lookup is
                    // not asked to sync.
                    var inventorProjectFile = GetInventorProjectFile(executionContext, item, false);
                    // The first failed open returns at once: files earlier in the list stay open
                    // and later ones are not attempted.
                    if (!fileOpener.OpenFileNew(executionContext.ParentWindowHandle, fullPath, inventorProjectFile))
                    {
                        return CommandStatus.FailWithMessage;
                    }
                }
                return CommandStatus.Success;
            }
            
            /// <summary>
            /// Null lists from the provider are treated as empty. When all three are empty, the
            /// result is returned without querying the workspace, keeping the status and
            /// FullReload.
            /// </summary>
            private CoreCommandResult CreateCoreCommandResultFromMainProviderResult(CommandResult commandResult, CoreExecutionContext executionContext)
            {
                var createdItems = commandResult.Created ?? Enumerable.Empty<Item>();
                var updatedItems = commandResult.Updated ?? Enumerable.Empty<Item>();
                var deletedItems = commandResult.Deleted ?? Enumerable.Empty<Item>();
                var allItems = createdItems.Concat(updatedItems).Concat(deletedItems);
                if (!allItems.Any())
                {
                    var empty = Enumerable.Empty<CoreItem>();
                    return new CoreCommandResult(empty, empty, empty, null, commandResult.Status, commandResult.FullReload);
                }
                
                // Distinct removes repeated paths, for example an item present in both created and
                // updated, so each path is looked up once.
                var paths = allItems.Select(i => i.RelativePath).Distinct().ToArray();
                // Only non-null workspace items are kept; ToDictionary throws if two returned
                // items share a RelativePath.
                var pathToWorkspaceItemsDictionary = _provider.Workspace.GetItemsByPaths(executionContext, paths).Where(wi => wi.IsNull == false).ToDictionary(wi => wi.RelativePath);

                // Creates a CoreItem for each item passed as parameter and sets its WorkspaceItem field based on the existence of the item
                // on the Workspace.
                List<CoreItem> CreateCoreItemFromItem(IEnumerable<Item> itemList)
                {
                    List<CoreItem> coreitems = new List<CoreItem>();

                    // Go through all the items in the previous collection
                    foreach (Item i in itemList)
                    {
                        var coreitem = CoreItemFactory.CreateCoreItem(_provider, i);
                        coreitems.Add(coreitem);
                        // A path with no workspace match leaves item at its type's default value,
                        // which is then assigned.
                        pathToWorkspaceItemsDictionary.TryGetValue(i.RelativePath, out var item);
                        coreitem.WorkspaceItem = item;
                    }

                    return coreitems;
                }

                var createdCoreItems = CreateCoreItemFromItem(createdItems);
                var updatedCoreItems = CreateCoreItemFromItem(updatedItems);
                var deletedCoreItems = CreateCoreItemFromItem(deletedItems);

                // The CoreItems that have been created need to be moved to the Updated array if it already exists in the Workspace.
                var createdCoreItemParts = createdCoreItems.ToLookup(ci => !ci.WorkspaceItem.IsNull);

                // An ILookup returns an empty sequence for a missing key, so this does not fail
                // when every created item already exists.
                var createdCoreItemsArray = createdCoreItemParts[false];

                // The updated array.
                var finalUpdatedCoreItems = updatedCoreItems.Concat(createdCoreItemParts[true]);
                
                // Deleted items pass through without reclassification.
                return new CoreCommandResult(createdCoreItemsArray, finalUpdatedCoreItems, deletedCoreItems, null, commandResult.Status, commandResult.FullReload);
            }

            // Gets the inventor project file.
            private string GetInventorProjectFile(CoreExecutionContext executionContext, CoreItem item, bool syncProjectFile)
            {
                // The extension is passed as a one-element array; Path.GetExtension returns it
                // with the dot, such as .txt, or an empty string when there is none.
                return _provider.GetInventorProjectFile(executionContext,
                    new Autodesk.Common.IO.RelativePath(item.RelativePath), new[] { Path.GetExtension(item.RelativePath) },
                    syncProjectFile);
            }

            // Creates a new folder in Workspace and the actual provider.
            private CoreCommandResult CreateNewFolder(CoreExecutionContext executionContext, CoreCommandContext context)
            {

                // Both checks throw before any folder is created on either side.
                if (_provider.Workspace == null)
                {
                    throw new InvalidOperationException();
                }

                if (context.Container == null)
                {
                    throw new ArgumentOutOfRangeException(nameof(context));
                }

                // If the container on the provider does not exist, we need to create it there.
                Item providerContainer = context.Container.ProviderItem;
                // When the container is missing on the provider but exists in the workspace, a
                // provider folder is created at the workspace path and becomes the parent.
                if (context.Container.ProviderItem.IsNull)
                {
                    if (!context.Container.WorkspaceItem.IsNull)
                    {
                        providerContainer = _provider.GetOrCreateFolderInternal(executionContext, context.Container.WorkspaceItem.RelativePath);
                    }
                }

                // Something went wrong with the Container. Was the folder deleted by another user?
                if (context.Container.WorkspaceItem.IsNull)
                {
                    _provider.Workspace.GetOrCreateFolder(executionContext, context.Container.ProviderItem.RelativePath);
                }

                // The new folder is named from the resource default, and the call passes an empty
                // path array.
                var item = _provider.NewFolder(executionContext, providerContainer, Resources.DefaultNewFolderName, Array.Empty<RelativePath>());
                var coreItem = CoreItemFactory.CreateCoreItem(_provider, item);

                // Reported as a single created item, with no updated or deleted lists and no full
                // reload.
                return new CoreCommandResult(new[] { coreItem }, null, null, null, CommandStatus.Success, false);
            }

            /// <summary>
            /// Sends the same five values to two sinks: the generic AdpLogger record and the event
            /// log. The itemsInWorkspace argument receives the number of items placed in the
            /// workspace request.
            /// </summary>
            private void LogClearCacheMetrics(string status, int selectedFolders, int selectedFiles, int itemsInWorkspace, Guid executionId)
            {

                // Logging ADP metrics
                var props = new GenericProperties();

                // Slots 0 to 4 fix the order of the generic properties.
                props.Set(0, new Tuple<string, string>("Status", status));
                // Invariant culture keeps numbers free of locale group separators, for example
                // 1234 and not 1,234.
                props.Set(1, new Tuple<string, string>("ItemsInWorkspace", itemsInWorkspace.ToString(CultureInfo.InvariantCulture)));
                props.Set(2, new Tuple<string, string>("SelectedFolders", selectedFolders.ToString(CultureInfo.InvariantCulture)));
                props.Set(3, new Tuple<string, string>("SelectedFiles", selectedFiles.ToString(CultureInfo.InvariantCulture)));
                props.Set(4, new Tuple<string, string>("ExecutionId", executionId.ToString()));

                AdpLogger.LogGeneric("Commands", "ClearCache", GenericType.CountData, "Clear Cache execution metrics", props);

                // Skipped entirely when no logger is set.
                _logger?.Log(LogType.Event, Tags.EventLog,
                    new[]
                    {
                        KeyValuePairUtils.CreateStringPair("Status", status),
                        KeyValuePairUtils.CreateStringPair("ItemsInWorkspace", itemsInWorkspace),
                        KeyValuePairUtils.CreateStringPair("SelectedFolders", selectedFolders),
                        KeyValuePairUtils.CreateStringPair("SelectedFiles", selectedFiles),
                        KeyValuePairUtils.CreateStringPair("ExecutionId", executionId)
                    },
                    "Clear Cache execution metrics");
            }

            /// <summary>
            /// Builds the workspace request from the selection, counts it, asks the user to
            /// confirm, collects open and pending-upload paths to keep, delegates to the
            /// workspace's clear-cache command, then logs metrics and asks for a recursive refresh
            /// of the container.
            /// </summary>
            private CoreCommandResult ClearCache(CoreExecutionContext executionContext, CoreCommandContext context)
            {
                var container = context.Container;

                var workspaceCommandContext = new CommandContext
                {
                    ParentHwnd = context.ParentHwnd,
                    Container = container.WorkspaceItem,
                };

                // Get items to the workspace to clear cache
                var items = new List<Item>();
                var selectedItems = context.Items;

                // An empty relative path marks the root container.
                var containerIsEmpty = string.IsNullOrEmpty(container.RelativePath);

                // Three cases: nothing selected at the root sends the main item; a selection sends
                // its workspace items and skips entries with none; nothing selected under a
                // non-root container sends an empty list.
                if (!selectedItems.Any() && containerIsEmpty)
                {
                    // Go for the root folder ("Main" folder) if nothing was selected and the container is empty.
                    items.Add(_provider.Workspace.Root.MainItem);
                }
                else if (selectedItems.Any())
                {
                    // Otherwise add the items selected by the user to the request.
                    items.AddRange(selectedItems.Where(i => !(i.WorkspaceItem.IsNull)).Select(i => i.WorkspaceItem));
                }

                // Counts cover the whole selection; with three selected items, one of them not in
                // the workspace, selectedItemsCount is 3 and selectedItemsAddedCount is 2.
                var selectedItemsCount = selectedItems.Length;
                var selectedItemsAddedCount = items.Count;

                workspaceCommandContext.Items = items.ToArray();

                var selectedFolders = selectedItems.Count(coreItem => coreItem.IsContainer);
                // Every non-container counts as a file, so 5 selected items including 2 containers
                // give 3 files.
                var selectedFiles = selectedItemsCount - selectedFolders;

                var contextId = executionContext.ExecutionId;

                // Ask the user if he really wants to clear the cache.
                var interactiveHandlerOption = _provider.InteractiveHandler.AskYesNoQuestion(
                    executionContext.ParentWindowHandle,
                    Resources.ClearCacheDialogCaption,
                    Resources.ClearCacheDialogText, null, IconOption.Question);

                
                if (!interactiveHandlerOption)
                {
                    // A cancel logs Cancelled and returns a default result that carries only the
                    // Cancelled status.
                    LogClearCacheMetrics("Cancelled", selectedFolders, selectedFiles, selectedItemsAddedCount, contextId);
                    return new CoreCommandResult() { Status = CommandStatus.Cancelled };
                }

                // Add currently open Inventor file paths to the context. Do not attempt to clear them - those will be retained.
                var openFilePaths = WorkspaceMonitor.GetOpenFiles();
                

                // Also get those files currently being uploaded and do NOT clear them.
                var ignoreFilePathsSet = new HashSet<string>(openFilePaths);
                // Each link in the chain may be null; a null result skips the loop, leaving only
                // the open files in the set.
                var pendingMetadataPaths = _provider?.Facilities?.PendingTasksManager?.PotentialUploadListByProvider(_provider.Id, System.Guid.Empty);
                pendingMetadataPaths?.ForEach(x=>
                    ignoreFilePathsSet.Add(CoreSendToHelper.GetWorkspacePath(executionContext, _provider, x)));

                // All kept paths travel as one comma-joined string under the OpenFilePaths key,
                // pending uploads included.
                var ignorefilepaths = string.Join(",", ignoreFilePathsSet.ToArray());

                // Copies the window handle, task id, command id and execution id from the caller,
                // replacing only the key-value data.
                var workspaceCommandExecutionContext = new CoreExecutionContext(
                    new ExecutionContext(executionContext.ParentWindowHandle, new[] { new KeyValuePair("OpenFilePaths", ignorefilepaths) }, executionContext.TaskId, executionContext.ExternalApplication.ToHostViews(), executionContext.CommandId, executionContext.ExecutionId));
                var workspaceCommandResult = _provider.Workspace.ExecuteCommandInternal(workspaceCommandExecutionContext, ClearCacheCommandId, workspaceCommandContext);
                // The tray balloon and the completion event appear only on success.
                if (workspaceCommandResult.Status == CommandStatus.Success)
                {
                    TrayNotifier.ShowBalloon(Resources.ClearCacheCompleted, TrayNotifier.PostType.Information);
                    _logger?.Log(LogType.Event, Resources.ClearCacheCompleted);
                }

                // The status enum's name, for example Success, becomes the logged status.
                LogClearCacheMetrics(workspaceCommandResult.Status.ToString(), selectedFolders, selectedFiles, selectedItemsAddedCount, contextId);

                var result = new CoreCommandResult(_provider, workspaceCommandResult);

                // Refresh the folder contents after the operation (unless it was cancelled)
                if (workspaceCommandResult.Status != CommandStatus.Cancelled)
                {
                    result.RefreshFolderContents = new[] { container };
                    result.RefreshFolderContentsRecursively = true;
                }

                return result;

            }

            // Some commands are only available if:
            // the selection has folders or if the selection has files or both
            private static ContextSelectionInformation CalculateSelectionInformation(CoreCommandContext context)
            {
                // A null Items array is treated like an empty one, and then both presence flags
                // stay false.
                var isempty = context.Items == null || !context.Items.Any();
                var foldersInSelectionSet = context.Items != null && Array.Exists(context.Items, i => i.IsContainer);
                var filesInSelectionSet = context.Items != null && Array.Exists(context.Items, i => !i.IsContainer);
                var selectiontype = ItemSelectionSet.None;
                // An empty selection keeps SelectionType at None and sets IsWhiteSpace.
                if (isempty) // this is not the same as in both. It is just whitespace.
                {
                    selectiontype = ItemSelectionSet.None;
                }
                else
                {
                    // Flags are combined with OR over all items; an item present on both sides
                    // plus a workspace-only item gives Both | Workspace.
                    foreach (var item in context.Items)
                    {
                        if (!item.WorkspaceItem.IsNull && !item.ProviderItem.IsNull)
                        {
                            selectiontype |= ItemSelectionSet.Both;
                        }
                        else if (item.WorkspaceItem.IsNull)
                        {
                            // A missing workspace item gives Main whether or not a provider item
                            // exists, so an item missing on both sides also counts as Main.
                            selectiontype |= ItemSelectionSet.Main;
                        }
                        else
                        {
                            selectiontype |= ItemSelectionSet.Workspace;
                        }
                    }
                }

                return new ContextSelectionInformation
                {
                    FoldersInSelectionSet = foldersInSelectionSet,
                    FilesInSelectionSet = filesInSelectionSet,
                    IsWhiteSpace = isempty,
                    SelectionType = selectiontype,
                };
            }
        }

    }
}
