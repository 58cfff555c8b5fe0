/*
 * Holds a set of folder paths and, once the connection is up, passes them on to a new
 * PendingAddEmptyFoldersPhase2 task. Callers fill the set through SetChangedFolders, which wraps
 * each path in a PendingTaskFile. Apply returns false while disconnected without queuing anything;
 * otherwise it queues the follow-up task and returns true.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;
using Melvitia.Common.Utilities.Net;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Core.PendingTasks
{
    [DataContract]
    internal class ComputedOfflineFoldersChangesPendingTask : PendingTask
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="service">Service handling, propagation, etc</param>
        public ComputedOfflineFoldersChangesPendingTask(IDesktopConnectorServiceInternal service,
            IPendingTasksManagerInternal pendingTasksManager,
            Guid dataSourceId) :
            base(service, pendingTasksManager, dataSourceId)
        {
            // The task starts deferred and with failure warnings off; Apply turns warnings on only
            // after the connectivity check passes.
            RunImmediately = false;
            WarnOnFailure = false;
        }

        /// <summary>
        /// Records the folders that changed while offline.
        /// </summary>
        public void SetChangedFolders(IEnumerable<RelativePath> relativePaths)
        {
            foreach (RelativePath p in relativePaths)
                PendingTaskFileCollection.Add(new PendingTaskFile(DesktopConnectorService, p));
        }

        public override string Source
        {
            get
            {
                return Properties.Resources.ComputedOfflineFoldersChangesPendingTaskAction;
            }
        }

        internal override IEnumerable<RelativePath> PotentialUploadFiles()
        {
            // No files are declared for upload, because the folders are passed to the follow-up
            // task instead.
            return Enumerable.Empty<RelativePath>();
        }

        internal override bool Apply(IntPtr parentWindow)
        {
            if (PendingTasksManager.Facilities.ConnectivityManager.ConnectivityState == ConnectivityState.Disconnected)
                return false;

            WarnOnFailure = true;

            // Each PendingTaskFile is reduced to the Value string of its RelativePath.
            var next = new PendingAddEmptyFoldersPhase2(DesktopConnectorService, PendingTasksManager, DataSourceId, PendingTaskFiles.Select(p => p.RelativePath.Value));
            // The task is queued with IntPtr.Zero, so no parent window goes with it.
            next.PendingTasksManager.AddPendingTask(IntPtr.Zero, next);
            return true;
        }
    }
}
