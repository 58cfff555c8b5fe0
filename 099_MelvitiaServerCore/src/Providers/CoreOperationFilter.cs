/*
 * Decides whether a file or folder operation may proceed for a provider by checking two sources of
 * activity: the monitored open-file list and the pending tasks manager's potential upload list.
 * The public entry points take one path or a list of (relative path, is-container) tuples and
 * route each one to a file check or a folder check. A file is blocked if it is itself monitored or
 * queued for upload, and a folder is blocked if anything beneath it is. Each denial is logged as a
 * warning through the provider's logger.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Server.Core.PendingTasks;
using Melvitia.Server.Core.WorkspaceMonitor;

namespace Melvitia.Server.Core.Providers
{
    internal static class CoreOperationFilter
    {
        public static bool ShouldAllowOperation(
            IPendingTasksManagerInternal pendingTasksManager,
            IFileMonitorList fileOpenList,
            string relativePath,
            bool isContainer,
            ICoreProvider primaryProvider)
        {
            // Wraps the single path in a one-element list so that both overloads share the same
            // loop.
            return ShouldAllowOperation(
                pendingTasksManager,
                fileOpenList,
                new List<System.Tuple<string, bool>>() {new System.Tuple<string, bool>(relativePath, isContainer)},
                primaryProvider);
        }
        
        public static bool ShouldAllowOperation(
            IPendingTasksManagerInternal pendingTasksManager,
            IFileMonitorList fileOpenList,
            IEnumerable<System.Tuple<string, bool>> items,
            ICoreProvider primaryProvider)
        {
            if (pendingTasksManager == null)
            {
                throw new System.ArgumentNullException(nameof(pendingTasksManager));
            }

            if (primaryProvider == null)
            {
                throw new System.ArgumentNullException(nameof(primaryProvider));
            }

            // Starts as true, so an empty list is allowed. The loop stops at the first denied
            // item, so later items are neither checked nor logged.
            bool allow = true;
            foreach (var item in items)
            {
                if (item.Item2)
                {
                    // IsContainer
                    allow = ShouldAllowOperationForFolder(pendingTasksManager, fileOpenList, item, primaryProvider);
                }
                else
                {
                    allow = ShouldAllowOperationForFile(pendingTasksManager, fileOpenList, item.Item1, primaryProvider);
                }

                if (!allow)
                {
                    break;
                }
            }

            return allow;
        }

        private static bool ShouldAllowOperationForFile(
            IPendingTasksManagerInternal pendingTasksManager,
            IFileMonitorList fileOpenList,
            string relativePath,
            ICoreProvider primaryProvider)
        {
            // This check runs first, so a monitored file is denied without consulting pending
            // uploads.
            if (fileOpenList.IsFileMonitored(primaryProvider, relativePath))
            {
                primaryProvider.Logger?.Log(LogType.Warning, "Denying operation on file {RelativePath} because it is monitored", relativePath);
                return false;
            }

            var id = primaryProvider.Id;
            // The upload list is looked up by provider Id. A null list is treated as having no
            // pending uploads, which leaves only the monitor check able to deny.
            var potentialUploadList = pendingTasksManager.PotentialUploadListByProvider(id, System.Guid.Empty);
            // Needs an exact path match; only folders are tested for descendants.
            if (potentialUploadList != null && potentialUploadList.Contains(new RelativePath(relativePath)))
            {
                primaryProvider.Logger?.Log(LogType.Warning, "Denying operation on file {RelativePath} because it is waiting to be uploaded", relativePath);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rejects a tuple whose container flag is false with ArgumentOutOfRangeException; its null
        /// checks match those in the public overload.
        /// </summary>
        private static bool ShouldAllowOperationForFolder(
            IPendingTasksManagerInternal pendingTasksManager,
            IFileMonitorList fileOpenList,
            System.Tuple<string, bool> item,
            ICoreProvider primaryProvider)
        {
            if (pendingTasksManager == null)
            {
                throw new System.ArgumentNullException(nameof(pendingTasksManager));
            }

            if (primaryProvider == null)
            {
                throw new System.ArgumentNullException(nameof(primaryProvider));
            }

            if (!item.Item2)
            {
                throw new System.ArgumentOutOfRangeException(nameof(item), "Expected a container item");
            }

            //if there is any file/folder exist under this folder then not allow for folder operation
            if (fileOpenList.IsChildMonitored(primaryProvider, item.Item1))
            {
                primaryProvider.Logger?.Log(LogType.Warning, "Denying operation on folder {RelativePath} because it has children monitored", item.Item1);
                return false;
            }

            var id = primaryProvider.Id;
            var potentialUploadList = pendingTasksManager.PotentialUploadListByProvider(id, System.Guid.Empty);
            if (potentialUploadList != null)
            {
                var folderRelativePath = new RelativePath(item.Item1);
                // Example: for folder a\b, a pending upload of a\b\c.txt lies beneath it and
                // denies the operation.
                if (potentialUploadList.Any((c) => c.IsDescendentOf(folderRelativePath)))
                {
                    primaryProvider.Logger?.Log(LogType.Warning, "Denying operation on folder {RelativePath} because it has children waiting to be uploaded", item.Item1);
                    return false;
                }
            }

            return true;
        }
    }
}
