/*
 * Holds the files changed while offline and, once the connectivity manager no longer reports
 * Offline, hands them to a new WorkspaceMonitorPendingTaskGroupedByProvider marked as coming
 * online. The constructor leaves the task quiet: it does not run immediately and does not warn on
 * failure. Apply returns false while offline and creates no follow-up task in that case. Once
 * online it turns warnings on and queues the grouped save task through the pending tasks manager.
 */
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Common.Utilities.Net;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;

namespace Melvitia.Server.Core.PendingTasks
{
    /// <summary>
    /// Holds the files which have been changed while offline and schedules their
    /// upload once the connection is back.
    /// </summary>
    [DataContract]
    class ComputedOfflineChangesPendingTask : PendingTask
    {
        /// <summary>
        /// The task starts as a silent holder: it waits for connectivity and does not raise
        /// warnings while it waits.
        /// </summary>
        public ComputedOfflineChangesPendingTask(IDesktopConnectorServiceInternal service, IPendingTasksManagerInternal pendingTasksManager, Guid dataSourceId)
            : base(service, pendingTasksManager, dataSourceId)
        {
            base.RunImmediately = false;
            WarnOnFailure = false;
        }

        /// <summary>
        /// Set the files that we need to upload when coming online.
        /// </summary>
        public void SetChangedFiles(IEnumerable<RelativePath> relativePaths)
        {
            // Paths are appended to the existing collection, so calling this twice adds both sets;
            // this method does no de-duplication of its own.
            foreach (var relativePath in relativePaths)
                this.PendingTaskFileCollection.Add(new PendingTaskFile(this.DesktopConnectorService, relativePath));
        }

        public override string Source
        {
            get { return Resources.ComputedOfflineChangesPendingTaskAction; }
        }

        /// <summary>
        /// Reports no upload files even though it holds changed files.
        /// </summary>
        internal override IEnumerable<RelativePath> PotentialUploadFiles()
        {
            return Enumerable.Empty<RelativePath>();
        }

        internal override bool Apply(IntPtr parentWindow)
        {
            // While still offline, Apply returns false and builds no follow-up task.
            if (this.PendingTasksManager.Facilities.ConnectivityManager.ConnectivityState == ConnectivityState.Offline)
            {
                return false;
            }

            // Warnings are enabled only from this point, once the task is actually acting online.
            WarnOnFailure = true;
            // This is a deferred LINQ projection over the held files; it is passed on unevaluated.
            var combinedFilesToUpload = PendingTaskFiles.Select(ptf => ptf.RelativePath);
            var pendingTask = new WorkspaceMonitorPendingTaskGroupedByProvider(DesktopConnectorService, PendingTasksManager, DataSourceId, combinedFilesToUpload, isSave: true, processId: -1, suppressLockNotifications: false, silentSync: false);
            // ComingOnline is set before the task is added, so the flag is already in place when
            // the manager receives it.
            pendingTask.ComingOnline = true;
            pendingTask.PendingTasksManager.AddPendingTask(IntPtr.Zero, pendingTask);
            return true;
        }
    }
}
