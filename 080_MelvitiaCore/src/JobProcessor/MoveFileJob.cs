/*
 * Moves one file on a remote file system as a queued sync job and reports the server's result back
 * to the caller. The constructor validates its inputs, derives the target file name from the new
 * path and attaches user commands. RunJobWorkAsync does the actual work: it resolves the target
 * folder, converts the local id to a remote id, asks the remote file system to move the file under
 * the new name, then passes the returned file to the completion callback. When the naming standard
 * is active, a rejected ISO file name also marks the file as nonconforming before the error is
 * rethrown.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Core.FileSystemProperties;
using Melvitia.Core.JobCommands;
using Melvitia.Core.Properties;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Contracts.Responses;
using SyncEngine;

namespace Melvitia.Core.JobProcessor
{
    internal class MoveFileJob : Job
    {
        private readonly FileSystemId _fileId;
        private readonly FileSystemName _newFileName;
        private readonly FilePath _filePath;

        /// <summary>
        /// Held as a delegate so the destination folder id is looked up only when the job runs, not
        /// when it is constructed.
        /// </summary>
        private readonly Func<IFileSystemId> _getTargetFolderId;
        private readonly IRemoteFileSystem _remoteFileSystem;
        private readonly Action<IRemoteFile, bool> _completionFunc;
        /// <summary>
        /// Passed unchanged to the completion callback together with the moved file; nothing else
        /// in this class reads it.
        /// </summary>
        private readonly bool _requiresJobRefresh;
        private readonly INamingStandardChangedNotifier _namingStandardChangeNotifier;
        private readonly INamingStandardSettings _namingStandardSettings;
        /// <summary>
        /// Maps the locally known file id to the id the remote file system expects; it is applied
        /// to _fileId at run time.
        /// </summary>
        private readonly Func<IFileSystemId, IFileSystemId> _convertLocalToRemoteId;

        // DescriptionProvider was created to encapsulate the logic needed to provide localized
        // descriptions to the MoveFileJob.
        private sealed class DescriptionProvider : JobStateDescriptionProviderDefaults<MoveFileJob>
        {
            public DescriptionProvider()
                : base(Resources.MoveFileJobQueuedDescription, Resources.MoveFileJobRunningDescription, Resources.MoveFileJobCompletedDescription, Resources.MoveFileJobHistoricalDescription, Resources.MoveFileJobErrorDescription)
            { }
        }

        /// <summary>
        /// Static, so one provider serves every MoveFileJob; GetDescription hands it the current
        /// job each time.
        /// </summary>
        private static readonly DescriptionProvider _descriptionProvider =
             new DescriptionProvider();

        public string FileName { get; }
        public FileSystemId FileSystemId => _fileId;

        public MoveFileJob(FileSystemId fileId, FilePath newPathAndName, ObjectHash fileHash,
            Func<IFileSystemId> getTargetFolderId, IRemoteFileSystem remoteFileSystem, Action<IRemoteFile, bool> completionFunc,
            JobUndoConfiguration undoConfiguration, System.Collections.Generic.IEnumerable<IJob> dependencies, bool requiresJobRefresh,
            ISubscription subscription, INamingStandardChangedNotifier namingStandardChangedNotifier, INamingStandardSettings namingStandardSettings,
            IPropertyCache propertyCache, IRenameWizardPresenter presenter, Func<IFileSystemId, IFileSystemId> convertLocalToRemoteId)
            : base(JobFamily.Sync, JobType.MoveFile, newPathAndName, fileHash, undoConfiguration, () => dependencies, subscription)
        {
            Check.IsNotNull(fileId, nameof(fileId));
            Check.IsNotNull(newPathAndName, nameof(newPathAndName));
            Check.IsNotNull(getTargetFolderId, nameof(getTargetFolderId));
            Check.IsNotNull(remoteFileSystem, nameof(remoteFileSystem));
            Check.IsNotNull(completionFunc, nameof(completionFunc));
            Check.IsNotNull(namingStandardChangedNotifier, nameof(namingStandardChangedNotifier));
            Check.IsNotNull(namingStandardSettings, nameof(namingStandardSettings));
            // propertyCache and presenter are required even when the rename command below is not
            // added, because these checks run before the naming-standard test.
            Check.IsNotNull(propertyCache, nameof(propertyCache));
            Check.IsNotNull(presenter, nameof(presenter));
            Check.IsNotNull(convertLocalToRemoteId, nameof(convertLocalToRemoteId));

            _fileId = fileId;
            // Only the last path segment becomes the remote name, e.g. a new path ending in
            // "Plans\A1.dwg" yields "A1.dwg"; the full path is kept separately in _filePath.
            _newFileName = new FileSystemName(new FileInfo(newPathAndName).Name);
            _filePath = newPathAndName;
            _getTargetFolderId = getTargetFolderId;
            _remoteFileSystem = remoteFileSystem;
            _completionFunc = completionFunc;
            _requiresJobRefresh = requiresJobRefresh;
            _convertLocalToRemoteId = convertLocalToRemoteId;

            FileName = _newFileName.Value;

            AddOrUpdateCommand(new GoToFolderJobCommand(this, false));

            _namingStandardChangeNotifier = namingStandardChangedNotifier;
            _namingStandardSettings = namingStandardSettings;

            // The rename command is offered only when the naming standard is enabled in settings
            // and the remote file system supports it; the catch block below tests the same two
            // conditions.
            if (_namingStandardSettings.IsNamingStandardEnabled &&
                _remoteFileSystem.SupportsISONamingStandard)
            {
                AddOrUpdateCommand(new RenameFileJobCommand(this, _getTargetFolderId, propertyCache, presenter, new FileSystemPath[] { _filePath }));
            }
        }

        protected override async Task RunJobWorkAsync(CancellationToken cancellationToken)
        {
            try
            {
                var newFolderId = _getTargetFolderId();

                // The converted id must come back from ThrowIfInvalidMetaData as a FileSystemId; a
                // null result or any other IFileSystemId type ends the job with
                // InvalidOperationException before the server is called.
                var convertedToRemoteFileId = _convertLocalToRemoteId(_fileId).ThrowIfInvalidMetaData(_newFileName) as FileSystemId
                    ?? throw new InvalidOperationException($"Converted {_fileId} is not a valid FileSystemId after validation.");

                // The new name and the destination folder go in a single request alongside the
                // remote file id.
                var serverResult = await _remoteFileSystem.MoveFileToAsync(Common.Contracts.FileSystem.Common.ExecutionContext.Empty,
                    convertedToRemoteFileId, _newFileName, newFolderId, null, cancellationToken).ConfigureAwait(false);

                // Reached only after the server call returns without throwing; any exception above
                // skips the callback.
                _completionFunc(serverResult.ResultFile, _requiresJobRefresh);
            }
            catch (InvalidIsoFileNameException)
            {
                // Update the status of the file to nonconforming 
                if (_namingStandardSettings.IsNamingStandardEnabled && _remoteFileSystem.SupportsISONamingStandard)
                {
                    // Records the file at its new path as nonconforming, even though the move
                    // itself did not succeed.
                    _namingStandardChangeNotifier.OnComplianceStatusChanged(_filePath, FileComplianceInformation.NonConformingCompliance());
                }

                // Rethrown after the notification so the failure still propagates out of
                // RunJobWorkAsync.
                throw;
            }
        }

        public override string GetTitle()
        {
            return string.Format(CultureInfo.CurrentCulture, Resources.MoveFileJobTitle, FileName);
        }

        public override string GetDescription()
        {
            return _descriptionProvider.GetJobText(this);
        }

        public override string ToString()
        {
            return "Move File: " + FileName;
        }

        public override JobAnalyticsData GetAnalytics(bool isStart)
        {
            // Unlike MoveFolderJob, the analytics record here includes the file's path.
            return new JobAnalyticsData("Move File", _remoteFileSystem.RemoteFileSystemType, new FilePath(_filePath));
        }
    }
}
