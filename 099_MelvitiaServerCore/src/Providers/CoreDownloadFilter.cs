using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using AddInHost = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using System;
using System.Linq;

namespace Melvitia.Server.Core.Providers
{
    internal static class CoreDownloadFilter
    {
        /// <summary>
        /// Determines whether all or just previously missing files should be downloaded  based upon current environment.
        /// </summary>
        /// <param name="primaryProvider"></param>
        /// <param name="relativePathToItem">Item to be evaluated for download.</param>
        /// <param name="allowOverwriteIfOpen">Indicates whether files in the active workspace list should be overwritten.</param>
        /// <param name="currentlyRunningTaskId">Task Id of project task</param>
        /// <returns></returns>
        internal static DownloadAction CalculateDownloadAction(ICoreProvider primaryProvider, RelativePath relativePathToItem,
            bool allowOverwriteIfOpen, Guid currentlyRunningTaskId)
        {

            // An open file is skipped unless overwriting open files is allowed; when it is, the
            // upload-list check still applies.
            if (primaryProvider.Facilities.MelvitiaWorkspaceMonitor.IsFileOpened(primaryProvider, relativePathToItem.Value))
            {
                if (!allowOverwriteIfOpen)
                {
                    primaryProvider.Logger?.Log(LogType.Trace, "{RelativePath} is not being downloaded because it is in the active file list", relativePathToItem.Value);
                    return DownloadAction.SkipDownload;
                }
            }

            // A path waiting to upload is downloaded only when the workspace has no item for it,
            // so a local edit is never replaced by the server copy.
            if (PotentialUploadListContainsPath(primaryProvider, relativePathToItem, currentlyRunningTaskId))
            {
                var items = primaryProvider?.Workspace.GetItemsByPaths(new CoreExecutionContext(), new AddInHost.RelativePath[] { new AddInHost.RelativePath(relativePathToItem.Value) });

                // An empty or null lookup result counts as present and so skips the download.
                if ((items != null) && items.Any() && items[0].IsNull) // files not uploaded yet, otherwise we may overwrite files on the server
                {
                    return DownloadAction.PerformDownload;
                }
                primaryProvider.Logger?.Log(LogType.Trace, "{RelativePath} is not being downloaded because it is in the potential upload list", relativePathToItem.Value);
                return DownloadAction.SkipDownload;
            }
            return DownloadAction.PerformDownload;
        }

        internal static bool PotentialUploadListContainsPath(ICoreProvider provider, RelativePath relativePathToItem,
            Guid currentlyRunningTaskId)
        {
            // Any missing provider, facility or pending tasks manager means the path counts as not
            // in the list.
            var potentialUploadList = provider?.Facilities?.PendingTasksManager?.PotentialUploadListByProvider(provider.Id, currentlyRunningTaskId);

            if ((potentialUploadList != null) && potentialUploadList.Contains(relativePathToItem))
            {
                return true;
            }
            return false;
        }

    }
}
