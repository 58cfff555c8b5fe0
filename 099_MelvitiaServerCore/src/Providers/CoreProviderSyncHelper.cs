using Autodesk.Common;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Melvitia.Server.Core.Providers
{
    sealed partial class CoreProvider
    {
        internal static partial class CoreSyncHelper
        {
            /// <summary>
            /// Synchronize the items between both, primary and workspace environments.
            /// </summary>
            /// <param name="executionContext">The execution context.</param>
            /// <param name="primaryProvider">The primary provider.</param>
            /// <param name="workspaceProvider">The workspace provider.</param>
            /// <param name="topLevelItemsToSync">The top level items to sync.</param>
            /// <param name="syncType">The synchronization type.</param>
            /// <param name="progressStyle">The synchronization job progress style.</param>
            /// <param name="forceUploadOfTopLevelItems">
            ///   If <see langword="true"/>, the top-level items in <paramref name="topLevelItemsToSync"/> are uploaded
            ///   from <paramref name="workspaceProvider"/> to <paramref name="primaryProvider"/> if the item exists in
            ///   the workspace and not in the primary.
            /// </param>
            public static CoreSyncResult Sync(CoreExecutionContext executionContext, ICoreProvider primaryProvider,
                ICoreProvider workspaceProvider, IEnumerable<CoreItem> topLevelItemsToSync, SyncType syncType,
                ProgressStyle progressStyle, bool forceUploadOfTopLevelItems)
            {
                // Maintains backwards compatibility with old behavior.
                const SyncReportingVerbiage reportingVerbiage = SyncReportingVerbiage.CheckingDownloading;
                // PreferPrimary together with CheckingDownloading keeps plain Sync behaving as it
                // did before.
                const SyncGraphDecisionAlgorithm decisionAlgorithm = SyncGraphDecisionAlgorithm.PreferPrimary;

                return Sync(executionContext, primaryProvider, workspaceProvider, topLevelItemsToSync, syncType,
                    reportingVerbiage, decisionAlgorithm, progressStyle, forceUploadOfTopLevelItems);
            }

            /// <summary>
            /// Synchronize the items between both, primary and workspace environments.
            /// </summary>
            /// <param name="executionContext">The execution context.</param>
            /// <param name="primaryProvider">The primary provider.</param>
            /// <param name="workspaceProvider">The workspace provider.</param>
            /// <param name="topLevelItemsToSync">The top level items to sync.</param>
            /// <param name="syncType">The synchronization type.</param>
            /// <param name="progressStyle">The synchronization job progress style.</param>
            /// <param name="forceUploadOfTopLevelItems">
            ///   If <see langword="true"/>, the top-level items in <paramref name="topLevelItemsToSync"/> are uploaded
            ///   from <paramref name="workspaceProvider"/> to <paramref name="primaryProvider"/> if the item exists in
            ///   the workspace and not in the primary.
            /// </param>
            public static CoreSyncResult UploadFromWorkspace(CoreExecutionContext executionContext, ICoreProvider primaryProvider,
                ICoreProvider workspaceProvider, IEnumerable<CoreItem> topLevelItemsToSync, SyncType syncType,
                ProgressStyle progressStyle, bool forceUploadOfTopLevelItems)
            {
                const SyncReportingVerbiage reportingVerbiage = SyncReportingVerbiage.Generic;
                // Upload from workspace uses ChooseWorkspace, so the workspace copy wins when the
                // sync graph must decide.
                const SyncGraphDecisionAlgorithm decisionAlgorithm = SyncGraphDecisionAlgorithm.ChooseWorkspace;

                return Sync(executionContext, primaryProvider, workspaceProvider, topLevelItemsToSync, syncType,
                    reportingVerbiage, decisionAlgorithm, progressStyle, forceUploadOfTopLevelItems);
            }

            /// <summary>
            /// Runs the sync inside a progress job, either as a modal dialog or in the background.
            /// Cancellation yields cancelledResult with CommandStatus.Cancelled.
            /// </summary>
            private static CoreSyncResult Sync(CoreExecutionContext executionContext, ICoreProvider primaryProvider,
                ICoreProvider workspaceProvider, IEnumerable<CoreItem> topLevelItemsToSync, SyncType syncType,
                SyncReportingVerbiage reportingVerbiage, SyncGraphDecisionAlgorithm decisionAlgorithm,
                ProgressStyle progressStyle, bool forceUploadOfTopLevelItems)
            {
                var logger = primaryProvider.MergeLogger(executionContext);
                logger?.Log(Autodesk.Common.Logging.LogType.Event, new[]
                {
                    KeyValuePairUtils.CreateStringPair("RelativePaths", topLevelItemsToSync.ToPathList())
                }, "CoreSyncHelper.Sync {RelativePath}", topLevelItemsToSync.CoreItemsTopic());

                // Empty input returns an Ok result at once, with no progress job or dialog.
                if (!topLevelItemsToSync.Any())
                {
                    return new CoreSyncResult(Enumerable.Empty<CoreItem>(), Enumerable.Empty<CoreItem>(), Enumerable.Empty<CoreItem>(), Enumerable.Empty<CoreItem>(), CommandStatus.Success, false); // no-op, nothing to do.
                }

                // One item titles the dialog with its own name; several use a shared header.
                var title = topLevelItemsToSync.Count() > 1 ? Resources.MultipleFilesProgressDialogHeader :
                    topLevelItemsToSync.First().Name;

                var cancelledResult = new CoreSyncResult(Enumerable.Empty<CoreItem>(), Enumerable.Empty<CoreItem>(), Enumerable.Empty<CoreItem>(), Enumerable.Empty<CoreItem>(), CommandStatus.Cancelled, false);

                CoreSyncResult syncResult;
                if (progressStyle == ProgressStyle.ApplicationModal)
                {
                    using (CoreProgressMonitor progressMonitor = new CoreProgressMonitor(executionContext, primaryProvider.Facilities.JobReporter))
                    {
                        // The task is created but not started. It carries the monitor's token, so
                        // a cancel before it starts keeps it from running.
                        Task<CoreSyncResult> task = new Task<CoreSyncResult>(task1 => Sync(executionContext, primaryProvider, workspaceProvider, topLevelItemsToSync, syncType,
                            reportingVerbiage, decisionAlgorithm, forceUploadOfTopLevelItems, progressMonitor), progressMonitor.CancellationToken);

                        // Here StartModalJob is expected to run the task; there is no explicit
                        // Start on this path, unlike the background path.
                        progressMonitor
                            .StartModalJob(task,
                            executionContext.ParentWindowHandle, primaryProvider, title, null,
                            primaryProvider, topLevelItemsToSync, false);

                        // The helper returns cancelledResult instead of the task's result when the
                        // job is cancelled.
                        syncResult = TaskUtilities.WaitForTaskCompletionOrCancellation(task, progressMonitor, cancelledResult);
                    }
                }
                else
                {
                    using (CoreProgressMonitor progressMonitor = new CoreProgressMonitor(executionContext, primaryProvider.Facilities.JobReporter))
                    {
                        System.Threading.Tasks.Task<CoreSyncResult> task = new Task<CoreSyncResult>(task1 => Sync(executionContext, primaryProvider, workspaceProvider, topLevelItemsToSync, syncType,
                            reportingVerbiage, decisionAlgorithm, forceUploadOfTopLevelItems, progressMonitor), progressMonitor.CancellationToken);

                        // Task creation, with backgroundAndOnDemand set to false is used to,  start syncing transfers in the background.

                        progressMonitor.StartJob(task, primaryProvider, title, progressStyle == ProgressStyle.OnDemand, false,
                            primaryProvider, topLevelItemsToSync);
                        // The task is started only after StartJob has registered it with the
                        // monitor, so progress reports have a job to attach to.
                        task.Start();

                        // Even the background path blocks here until the task completes or is
                        // cancelled.
                        syncResult = TaskUtilities.WaitForTaskCompletionOrCancellation(task, progressMonitor, cancelledResult);
                    }
                }
                return syncResult;
            }
        }
    }
}
