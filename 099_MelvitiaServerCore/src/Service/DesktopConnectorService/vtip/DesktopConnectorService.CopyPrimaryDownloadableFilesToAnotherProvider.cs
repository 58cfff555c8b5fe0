/*
 * Helpers that copy or move items between providers or inside one provider, and that convert
 * results between workspace and primary form. CopyPrimaryDownloadableFilesToAnotherProvider
 * resolves the selected source items and their parent folder, picks the destination folder id, and
 * passes the export to ExportFiles. MoveItemsWithinProvider splits the selection into
 * workspace-only items and all others, and moves each group with the matching provider. It then
 * merges the two results, converting the workspace result into primary core items first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Common.IO;
using Autodesk.Extensions.OpenTracing;

using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Server.Core.Extensions;
using Melvitia.Server.Core.PendingTasks;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Service.ShellIntegration;
using Melvitia.Server.Core.Utils;
using RelativePath = Autodesk.Common.IO.RelativePath;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    internal sealed partial class DesktopConnectorService
    {
        #region Common methods that move files from one provider to another

        // This function requires a provider that has a Workspace property.
        private CommandResult CopyPrimaryDownloadableFilesToAnotherProvider(
            CoreExecutionContext executionContext,
            ICoreProvider sourceProvider,
            ICoreProvider destinationProvider,
            IEnumerable<RelativePath> pathsOfItemsToCopy,
            CoreItem destinationContainer,
            CoreProvider.CoreProgressMonitor progressMonitor)
        {
            progressMonitor.SetNumberOfSteps(0);

            Logging.AdpLogger?.Command("Platform.Copy", sourceProvider.AddInName, executionContext.ExternalApplication.ExternalApplicationId);

            // Keeps only the returned items whose relative path is one of the requested paths.
            var sourceItems = sourceProvider.GetItemsByPaths(executionContext, pathsOfItemsToCopy.Select(p => p.Value)).Values
                .Where(i => pathsOfItemsToCopy.Contains(new RelativePath((string)i.RelativePath))).ToList();
            // The parent of the first requested path is used as the source folder for all items.
            // An empty path list makes First throw InvalidOperationException.
            var sourceFolderPath = (new RelativePath(pathsOfItemsToCopy.First().Value)).GetParentFolder();
            var sourceFolderDict = sourceProvider.Workspace.GetItemsByPaths(executionContext, new[] { sourceFolderPath.Value });
            // The source folder is null unless the workspace lookup returns exactly one entry.
            var sourceFolder = sourceFolderDict != null && sourceFolderDict.Count() == 1 ? sourceFolderDict.First().Value : null;
            var providerCommandContext = new CoreCommandContext(
                sourceItems.ToArray(), sourceFolder, executionContext.ParentWindowHandle, sourceProvider.Workspace.Root.Id, true, false);

            // A container that exists only in the primary provider gets its workspace folder created
            // from its relative path; the provider's root path is used when no folder id is found.
            var destinationRelativeFolderPath = (destinationContainer.WorkspaceItem.IsNull && !destinationContainer.ProviderItem.IsNull && destinationProvider.Workspace != null
                ? destinationProvider.Workspace.GetOrCreateFolder(executionContext, (string)destinationContainer.ProviderItem.RelativePath).ProviderItem.Id
                : destinationContainer.WorkspaceItem.Id) ?? GetRootPath(destinationProvider);
            // A null export result becomes an empty CommandResult instead of being converted.
            var exportResult = ExportFiles(executionContext, sourceProvider, sourceItems, providerCommandContext, destinationRelativeFolderPath, progressMonitor);
            return exportResult == null ? new CommandResult() : ProviderResultToCommandResult(destinationProvider, exportResult);
        }

        private static CommandResult MoveItemsWithinProvider(
            CoreExecutionContext executionContext,
            ICoreProvider destinationProvider,
            IEnumerable<RelativePath> pathsOfItemsToMove,
            CoreItem destinationContainer,
            CoreProvider.CoreProgressMonitor progressMonitor)
        {
            progressMonitor.SetNumberOfSteps(0);

            // Looks up paired items in one call; their provider and workspace halves decide which
            // move applies.
            var pairedItems = destinationProvider.GetItemsByPaths(executionContext, pathsOfItemsToMove.Select(p => p.Value));
            var primaryItems = new List<AddInFramework.DataSourceProviders.HostViews.V1500.Item>(); // These items only exist in the primary provider
            var workspaceItems = new List<AddInFramework.DataSourceProviders.HostViews.V1500.Item>(); // These items exist in the workspace (and potentially in the primary provider too)
            foreach (var pairedItem in pairedItems.Values)
            {
                // only consider the relativepaths that were in the selection
                if (pathsOfItemsToMove.Contains(new RelativePath((string)pairedItem.RelativePath)))
                {
                    // An item goes to the workspace move only when it has no provider half; every
                    // other item, including one with both halves, goes to the primary move.
                    if (pairedItem.ProviderItem.IsNull && !pairedItem.WorkspaceItem.IsNull)
                    {
                        workspaceItems.Add(pairedItem.WorkspaceItem);
                    }
                    else
                    {
                        primaryItems.Add(pairedItem.ProviderItem);
                    }
                }
            }
            var created = new List<CoreItem>();
            var deleted = new List<CoreItem>();
            var updated = new List<CoreItem>();
            CoreCommandResult primaryMove = null;
            if (primaryItems.Any())
            {
                // Primary items are moved into the destination container's provider item.
                primaryMove = destinationProvider.Move(executionContext, primaryItems, destinationContainer.ProviderItem);
                if (primaryMove != null)
                {
                    if (primaryMove.Created != null)
                    {
                        created.AddRange(primaryMove.Created);
                    }
                    if (primaryMove.Deleted != null)
                    {
                        deleted.AddRange(primaryMove.Deleted);
                    }
                    if (primaryMove.Updated != null)
                    {
                        updated.AddRange(primaryMove.Updated);
                    }
                }
            }

            CoreCommandResult workspaceMove = null;
            // Workspace-only items are moved only when the provider has a workspace; otherwise
            // they are left in place.
            if (workspaceItems.Any() && destinationProvider.Workspace != null)
            {
                var destinationFolder = destinationContainer.WorkspaceItem;

                if (destinationFolder.IsNull)
                {
                    // A destination with no workspace folder gets one created from its
                    // provider-side relative path.
                    destinationFolder = destinationProvider.Workspace.GetOrCreateFolder(executionContext, (string)destinationContainer.ProviderItem.RelativePath).ProviderItem;
                }

                workspaceMove = destinationProvider.Workspace.Move(executionContext, workspaceItems, destinationFolder);
            }

            // The workspace result is converted into primary core items; an empty result is the
            // starting point when no workspace move happened.
            var moveResult = (workspaceMove == null ? null : ConvertWorkspaceToPrimaryResult(destinationProvider, workspaceMove)) ?? new CoreCommandResult();

            if (primaryMove != null)
            {
                // The primary move's changes are merged into the converted workspace result, so
                // one result describes both moves.
                moveResult.Merge(primaryMove);
            }

            return ProviderResultToCommandResult(destinationProvider, moveResult);
        }

        /// <summary>
        /// A null input gives a FailWithMessage result. Otherwise each non-null list is converted
        /// item by item, and the status, recursive-refresh and full-reload values are carried over
        /// unchanged.
        /// </summary>
        private static CoreCommandResult ConvertWorkspaceToPrimaryResult(ICoreProvider primaryProvider, CoreCommandResult workspaceResults)
        {
            if (workspaceResults == null)
            {
                return new CoreCommandResult(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandStatus.FailWithMessage, true);
            }

            List<CoreItem> created = new List<CoreItem>();
            List<CoreItem> deleted = new List<CoreItem>();
            List<CoreItem> updated = new List<CoreItem>();
            List<CoreItem> refreshRequested = new List<CoreItem>();

            if (workspaceResults.Created != null)
            {
                created.AddRange(WorkspaceCoreItemsToPrimaryCoreItems(primaryProvider, workspaceResults.Created));
            }
            if (workspaceResults.Deleted != null)
            {
                deleted.AddRange(WorkspaceCoreItemsToPrimaryCoreItems(primaryProvider, workspaceResults.Deleted));
            }
            if (workspaceResults.Updated != null)
            {
                updated.AddRange(WorkspaceCoreItemsToPrimaryCoreItems(primaryProvider, workspaceResults.Updated));
            }
            if (workspaceResults.RefreshFolderContents != null)
            {
                refreshRequested.AddRange(WorkspaceCoreItemsToPrimaryCoreItems(primaryProvider, workspaceResults.RefreshFolderContents));
            }

            return new CoreCommandResult(created, updated, deleted, refreshRequested, workspaceResults.RefreshFolderContentsRecursively, workspaceResults.Status, workspaceResults.FullReload);
        }


        /// <summary>
        /// Each workspace core item's ProviderItem is treated as the workspace-side item of a new
        /// primary core item.
        /// </summary>
        private static IEnumerable<CoreItem> WorkspaceCoreItemsToPrimaryCoreItems(ICoreProvider primaryProvider, IEnumerable<CoreItem> workspaceCoreItems)
        {
            List<CoreItem> pairedItems = new List<CoreItem>();
            pairedItems.AddRange(workspaceCoreItems.Select(w => WorkspaceItemToPrimaryCoreItem(primaryProvider, w.ProviderItem)));
            return new List<CoreItem>(pairedItems);
        }

        // it comes in as a workspace item,... and you have to pair the Primary with the workspace.
        private static CoreItem WorkspaceItemToPrimaryCoreItem(ICoreProvider primaryProvider, AddInFramework.DataSourceProviders.HostViews.V1500.Item workspaceItem)
        {
            // The new core item has a default provider half, and the workspace item is attached as
            // its workspace half.
            var primaryItem = CoreItemFactory.CreateCoreItem(primaryProvider, default(AddInFramework.DataSourceProviders.HostViews.V1500.Item));
            primaryItem.WorkspaceItem = workspaceItem;
            return primaryItem;
        }


        /// <summary>
        /// Does the reverse pairing: the item becomes the provider half and the workspace half is
        /// set to the default value.
        /// </summary>
        private static CoreItem ProviderItemtoPrimaryCoreItem(ICoreProvider primaryProvider, AddInFramework.DataSourceProviders.HostViews.V1500.Item providerItem)
        {
            var nullWoskspaceFolder = default(AddInFramework.DataSourceProviders.HostViews.V1500.Item);
            var primaryItem = CoreItemFactory.CreateCoreItem(primaryProvider, providerItem);
            primaryItem.WorkspaceItem = nullWoskspaceFolder;
            return primaryItem;
        }
        #endregion
    }
}
