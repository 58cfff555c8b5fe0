/*
 * Moves one folder on a remote file system as a queued sync job, possibly under a new name. The
 * constructor checks its inputs, takes the new folder name from the last segment of the new path
 * and adds a go-to-folder command. RunJobWorkAsync later resolves the destination parent and
 * converts the folder's local id to a remote id. It then sends both the old and new names and both
 * parents to the remote file system and hands the returned folder to the completion callback.
 * There is no naming-standard handling here, so any exception from these steps propagates
 * unchanged.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Core.JobCommands;
using Melvitia.Core.Properties;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Contracts.Responses;
using SyncEngine;

namespace Melvitia.Core.JobProcessor
{
    internal class MoveFolderJob : Job
    {
        private readonly FileSystemId _folderId;
        private readonly FileSystemName _newFolderName;
        private readonly FileSystemName _originalFolderName;
        /// <summary>
        /// Parent the folder is leaving; it is sent together with the destination parent so the
        /// server receives both ends of the move.
        /// </summary>
        private readonly FileSystemId _sourceParentId;

        /// <summary>
        /// Evaluated in RunJobWorkAsync rather than in the constructor, so the destination parent
        /// id is whatever the delegate returns at the moment the job runs.
        /// </summary>
        private readonly Func<IFileSystemId> _getTargetFolderId;
        private readonly IRemoteFileSystem _remoteFileSystem;
        private readonly Action<IRemoteFolder> _completionFunc;
        private readonly Func<IFileSystemId, IFileSystemId> _convertLocalToRemoteId;

        // DescriptionProvider was created to encapsulate the logic needed to provide localized
        // descriptions to the MoveFolderJob.
        private sealed class DescriptionProvider : JobStateDescriptionProviderDefaults<MoveFolderJob>
        {
            public DescriptionProvider()
                : base(Resources.MoveFolderJobQueuedDescription, Resources.MoveFolderJobRunningDescription, Resources.MoveFolderJobCompletedDescription, Resources.MoveFolderJobHistoricalDescription, Resources.MoveFolderJobErrorDescription)
            { }
        }

        private static readonly DescriptionProvider _descriptionProvider =
             new DescriptionProvider();

        public string FolderName { get; }

        public MoveFolderJob(FileSystemId folderId, FileSystemName originalFolderName, FolderPath newFolderPathAndName, ObjectHash folderHash,
            FileSystemId sourceParentId, Func<IFileSystemId> getTargetFolderId, IRemoteFileSystem remoteFileSystem,
            Action<IRemoteFolder> completionFunc, JobUndoConfiguration undoConfiguration, System.Collections.Generic.IEnumerable<IJob> dependencies,
            ISubscription subscription, Func<IFileSystemId, IFileSystemId> convertLocalToRemoteId)
            : base(JobFamily.Sync, JobType.MoveFolder, newFolderPathAndName, folderHash, undoConfiguration, () => dependencies, subscription)
        {
            Check.IsNotNull(folderId, nameof(folderId));
            Check.IsNotNull(newFolderPathAndName, nameof(newFolderPathAndName));
            Check.IsNotNull(sourceParentId, nameof(sourceParentId));
            Check.IsNotNull(getTargetFolderId, nameof(getTargetFolderId));
            Check.IsNotNull(remoteFileSystem, nameof(remoteFileSystem));
            Check.IsNotNull(completionFunc, nameof(completionFunc));
            Check.IsNotNull(originalFolderName, nameof(originalFolderName));
            Check.IsNotNull(convertLocalToRemoteId, nameof(convertLocalToRemoteId));

            _folderId = folderId;
            // DirectoryInfo.Name keeps only the last segment, e.g. a path ending in
            // "Projects\Archive" gives "Archive"; this becomes the new remote name and FolderName.
            _newFolderName = new FileSystemName(new DirectoryInfo(newFolderPathAndName).Name);
            _originalFolderName = originalFolderName;
            _sourceParentId = sourceParentId;
            _getTargetFolderId = getTargetFolderId;
            _remoteFileSystem = remoteFileSystem;
            _completionFunc = completionFunc;
            _convertLocalToRemoteId = convertLocalToRemoteId;

            FolderName = _newFolderName.Value;

            AddOrUpdateCommand(new GoToFolderJobCommand(this, false));
        }

        protected override async Task RunJobWorkAsync(CancellationToken cancellationToken)
        {
            var newFolderParentId = _getTargetFolderId();

            // The conversion result must come back from ThrowIfInvalidMetaData as a FileSystemId;
            // null or another id type ends the job with InvalidOperationException before any
            // server call.
            var convertedToRemoteFolderId = _convertLocalToRemoteId(_folderId).ThrowIfInvalidMetaData(_newFolderName) as FileSystemId
                    ?? throw new InvalidOperationException($"Converted {_folderId} is not a valid FileSystemId after validation.");

            // Both the original and the new name go to the server, along with the source and
            // destination parent ids.
            var mfolderResult = await _remoteFileSystem.MoveFolderToAsync(Common.Contracts.FileSystem.Common.ExecutionContext.Empty,
                convertedToRemoteFolderId, _originalFolderName, _newFolderName, _sourceParentId, newFolderParentId, cancellationToken).ConfigureAwait(false);

            // Reached only when MoveFolderToAsync returns without throwing; the callback receives
            // the folder from the server's response.
            _completionFunc(mfolderResult.ResultFolder);
        }

        public override string GetTitle()
        {
            return string.Format(CultureInfo.CurrentCulture, Resources.MoveFolderJobTitle, FolderName );
        }

        public override string GetDescription()
        {
            return _descriptionProvider.GetJobText(this);
        }

        public override string ToString()
        {
            return "Move Folder: " + FolderName;
        }

        public override JobAnalyticsData GetAnalytics(bool isStart)
        {
            // No path is recorded here, unlike MoveFileJob's analytics.
            return new JobAnalyticsData("Move Folder", _remoteFileSystem.RemoteFileSystemType);
        }
    }
}
