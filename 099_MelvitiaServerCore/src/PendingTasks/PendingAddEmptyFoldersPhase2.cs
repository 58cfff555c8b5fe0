/*
 * Carries the relative paths of empty folders and, when applied, passes them to the service's
 * AddEmptyFoldersPhase2 for the provider found by this task's id. Apply builds a
 * CoreExecutionContext from the parent window, the task id and the shared execution context.
 * Whether the call succeeds or throws, the finally block puts the task back to Scheduled, and any
 * exception still propagates to the caller.
 */
using Autodesk.Common.IO;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Melvitia.Server.Core.PendingTasks
{
    /// <summary>
    /// Add empty folders phase 2 pending task.
    /// </summary>
    [DataContract]
    internal class PendingAddEmptyFoldersPhase2 : PendingTask
    {
        public PendingAddEmptyFoldersPhase2(IDesktopConnectorServiceInternal service, IPendingTasksManagerInternal pendingTasksManager, Guid providerId, IEnumerable<string> relativePathOfEmptyFoldersToCopy)
            : base(service, pendingTasksManager, providerId)
        {
            foreach (var relativePath in relativePathOfEmptyFoldersToCopy)
            {
                // Each incoming string is wrapped as a RelativePath, one pending task file per
                // folder.
                this.PendingTaskFileCollection.Add(new PendingTaskFile(this.DesktopConnectorService, new RelativePath(relativePath)));
            }

            this.Action = Resources.PendingTaskAddEmptyFoldersTaskName;
        }

        internal override bool Apply(IntPtr parentWindow)
        {
            try
            {
                // Without a shared context carrying an external application, a fresh
                // ExternalApplicationInfo is used so the constructor below always gets one.
                var externalApplication = SharedExecutionContext?.ExternalApplication ?? new CoreExecutionContext.ExternalApplicationInfo();
                var executionContext = new CoreExecutionContext(parentWindow, TaskId, SharedExecutionContext, externalApplication);
                var providerAccess = PendingTaskUtil.GetProviderById(this);

                var filesAndFolders = PendingTaskFiles.Select(a => a.RelativePath.Value);

                DesktopConnectorService.AddEmptyFoldersPhase2(executionContext, providerAccess, filesAndFolders);

                return true;
            }
            finally
            {
                // Runs on success and on exception alike, so the task never stays in a running
                // state after Apply.
                State = TaskState.Scheduled;
            }
        }

        /// <summary>
        /// Empty folders contribute no upload files.
        /// </summary>
        internal override IEnumerable<RelativePath> PotentialUploadFiles()
        {
            return Enumerable.Empty<RelativePath>();
        }
    }
}
