/*
 * Carries files and folders to add under a destination container and, when applied, passes them to
 * the service's AddFilesToMelvitiaFromExplorerPhase2 with a strategy chosen from two stored flags.
 * The destination path and both flags are data members, so they are serialized with the task and
 * are available when Apply runs later. Apply builds its execution context the same way as the
 * other phase 2 tasks and always resets State to Scheduled in a finally block.
 * PotentialUploadFiles reports every held path.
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
    /// Add files phase 2 pending task.
    /// </summary>
    [DataContract]
    internal class PendingAddFilesPhase2 : PendingTask
    {
        public PendingAddFilesPhase2(IDesktopConnectorServiceInternal service, IPendingTasksManagerInternal pendingTasksManager, Guid providerId, string relativePathOfDestinationContainer, IEnumerable<string> relativePathsOfItems, bool syncFilesInsteadOfSendAll, bool uploadFromWorkspace)
            : base(service, pendingTasksManager, providerId)
        {
            // Stored on a property whose serialized name is "SyncFilesInsteadOfSendAll" rather
            // than its own property name.
            SyncFilesInsteadOfSendAllDeprecated = syncFilesInsteadOfSendAll;
            UploadFromWorkspace = uploadFromWorkspace;

            foreach (var relativePath in relativePathsOfItems)
                this.PendingTaskFileCollection.Add(new PendingTaskFile(this.DesktopConnectorService, new RelativePath(relativePath)));

            this.Action = Resources.PendingTaskAddFilesTaskName;
            this.RelativePathOfDestinationContainer = relativePathOfDestinationContainer;
        }

        [DataMember]
        public string RelativePathOfDestinationContainer { get; set; }

        /// <summary>
        /// The explicit Name fixes the serialized member name independently of the property name.
        /// </summary>
        [DataMember(Name = "SyncFilesInsteadOfSendAll")]
        public bool SyncFilesInsteadOfSendAllDeprecated { get; set; }

        [DataMember]
        public bool UploadFromWorkspace { get; set; }

        internal override bool Apply(IntPtr parentWindow)
        {
            try
            {
                var externalApplication = SharedExecutionContext?.ExternalApplication ?? new CoreExecutionContext.ExternalApplicationInfo();
                var executionContext = new CoreExecutionContext(parentWindow, TaskId, SharedExecutionContext, externalApplication);
                var providerAccess = PendingTaskUtil.GetProviderById(this);

                var filesAndFolders = PendingTaskFiles.Select(a => a.RelativePath.Value);
                // The strategy is computed from the stored flags at apply time, not when the task
                // is created.
                var strategy = DetermineAddFilesStrategy();

                DesktopConnectorService.AddFilesToMelvitiaFromExplorerPhase2(executionContext, providerAccess, RelativePathOfDestinationContainer, filesAndFolders, strategy);

                return true;
            }
            finally
            {
                // Resets the task to Scheduled even when the service call throws; the exception
                // still propagates.
                State = TaskState.Scheduled;
            }
        }

        /// <summary>
        /// Precedence: UploadFromWorkspace wins regardless of the other flag; otherwise a false
        /// sync flag gives SendAllDeprecated and a true one gives SyncDeprecated. For example,
        /// UploadFromWorkspace false with the sync flag true yields SyncDeprecated.
        /// </summary>
        private AddFilesToMelvitiaFromExplorerPhase2Strategy DetermineAddFilesStrategy()
        {
            if (UploadFromWorkspace)
                return AddFilesToMelvitiaFromExplorerPhase2Strategy.UploadFromWorkspace;

            if (!SyncFilesInsteadOfSendAllDeprecated)
                return AddFilesToMelvitiaFromExplorerPhase2Strategy.SendAllDeprecated;

            return AddFilesToMelvitiaFromExplorerPhase2Strategy.SyncDeprecated;
        }

        /// <summary>
        /// Unlike the empty-folder task, every held item path is reported as a potential upload.
        /// </summary>
        internal override IEnumerable<RelativePath> PotentialUploadFiles()
        {
            return PendingTaskFiles.Select(p => p.RelativePath);
        }
    }
}
