/*
 * Deletes one folder on the remote file system by its id and then runs a callback supplied by the
 * caller. The base Job owns the job's state and its commands. The base RunAsync calls
 * RunJobWorkAsync, which awaits the remote delete and only then invokes the callback. The folder's
 * display name is taken once from its path and reused in the title and in ToString. State-specific
 * descriptions come from a single shared DescriptionProvider built from resource texts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Core.JobCommands;
using Melvitia.Core.Properties;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using SyncEngine;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.Core.JobProcessor
{
    /// <inheritdoc/>
    class DeleteFolderJob : Job
    {
        readonly FileSystemId _folderId;
        readonly IRemoteFileSystem _remoteFileSystem;
        readonly Action _completionFunc;

        /// <summary>
        /// One provider instance is shared by every DeleteFolderJob. It holds only the five
        /// resource texts passed to its base constructor.
        /// </summary>
        private static readonly DescriptionProvider _descriptionProvider = new DescriptionProvider();

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public DeleteFolderJob(FileSystemId folderId, FolderPath folderPath, ObjectHash folderHash, IRemoteFileSystem remoteFileSystem,
                               Action completionFunc, JobUndoConfiguration undoConfiguration, IEnumerable<IJob> dependencies, ISubscription subscription)
            : base(JobFamily.Sync, JobType.DeleteFolder, folderPath, folderHash, undoConfiguration, () => dependencies, subscription)
        {
            Check.IsNotNull(folderId, nameof(folderId));
            Check.IsNotNull(folderPath, nameof(folderPath));
            Check.IsNotNull(remoteFileSystem, nameof(remoteFileSystem));

            _folderId = folderId;
            _completionFunc = completionFunc;
            _remoteFileSystem = remoteFileSystem;
            // The display name is the last segment of the path. For example, a path ending in
            // Projects\Alpha gives Alpha. It is computed once here and used by GetTitle and
            // ToString.
            FolderName = new DirectoryInfo(folderPath).Name;

            // The command is stored under its id. In the default order of the base
            // GetOrderedCommands, that places it after the separator.
            AddOrUpdateCommand(new GoToFolderJobCommand(this, false));
        }

        public string FolderName { get; }

        protected override async Task RunJobWorkAsync(CancellationToken cancellationToken)
        {
            // Because of ConfigureAwait(false), the code after the await, including the callback,
            // may run on a thread-pool thread rather than the caller's context.
            await _remoteFileSystem.DeleteFolderAsync(ExecutionContext.Empty, _folderId, cancellationToken).ConfigureAwait(false);

            // This line runs only if the remote delete returned without throwing. On failure or
            // cancellation the callback is skipped and the exception propagates to the base
            // RunAsync, which then does not set Complete.
            _completionFunc();
        }

        public override string GetTitle()
        {
            return String.Format(CultureInfo.CurrentCulture, Resources.DeleteFolderJobTitle, FolderName);
        }

        public override string GetDescription()
        {
            return _descriptionProvider.GetJobText(this);
        }

        public override string ToString()
        {
            // This is plain, non-localized text, unlike the resource-based title.
            return "Delete Folder: " + FolderName;
        }

        public override JobAnalyticsData GetAnalytics(bool isStart)
        {
            // isStart is ignored, so the start and end of the job report the same event name and
            // remote file system type.
            return new JobAnalyticsData("Delete Folder", _remoteFileSystem.RemoteFileSystemType);
        }

        sealed class DescriptionProvider : JobStateDescriptionProviderDefaults<DeleteFolderJob>
        {
            /// <summary>
            /// The five resource texts, named for the queued, running, completed, historical and
            /// error states, are passed in that order.
            /// </summary>
            public DescriptionProvider()
                : base(Resources.DeleteFolderJobQueuedDescription,
                       Resources.DeleteFolderJobRunningDescription,
                       Resources.DeleteFolderJobCompletedDescription,
                       Resources.DeleteFolderJobHistoricalDescription,
                       Resources.DeleteFolderJobErrorDescription)
            { }
        }
    }
}
