/*
 * Runs the creation of one folder on a remote file system as a sync job. The constructor checks
 * its inputs, takes the folder name from the last segment of the given path and adds a
 * go-to-folder command. When the job runs, it asks for the parent's local id, turns it into a
 * remote id, validates it, creates the folder remotely and passes the new remote folder to the
 * completion callback. Title, description, text and analytics are built from resources and fixed
 * strings.
 */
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
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.Core.JobProcessor
{
    internal class CreateFolderJob : Job
    {
        /// <summary>
        /// Called only when the job runs, not when it is built, so the parent id is whatever the
        /// delegate returns at that moment.
        /// </summary>
        private readonly Func<IFileSystemId> _getParentFolderId;
        private readonly FileSystemName _folderName;
        private readonly IRemoteFileSystem _remoteFileSystem;
        private readonly Action<IRemoteFolder> _completionFunc;
        private readonly Func<IFileSystemId, IFileSystemId> _convertLocalToRemoteId;

        public CreateFolderJob(Func<IFileSystemId> getParentFolderId, FolderPath folderPath,
            ObjectHash folderHash, IRemoteFileSystem remoteFileSystem, Action<IRemoteFolder> completionFunc,
            JobUndoConfiguration undoConfiguration, IEnumerable<IJob> dependencies, ISubscription subscription,
            Func<IFileSystemId, IFileSystemId> convertLocalToRemoteId)
            : base(JobFamily.Sync, JobType.CreateFolder, folderPath, folderHash, undoConfiguration, () => dependencies,
                subscription)
        {
            Check.IsNotNull(getParentFolderId, nameof(getParentFolderId));
            Check.IsNotNull(folderPath, nameof(folderPath));
            Check.IsNotNull(remoteFileSystem, nameof(remoteFileSystem));
            Check.IsNotNull(completionFunc, nameof(completionFunc));
            Check.IsNotNull(convertLocalToRemoteId, nameof(convertLocalToRemoteId));

            _getParentFolderId = getParentFolderId;

            // DirectoryInfo.Name yields the last path segment, so a path ending in "\Docs\Plans"
            // gives the folder name "Plans".
            var folderInfo = new DirectoryInfo((string)folderPath);
            _folderName = new FileSystemName(folderInfo.Name);
            _remoteFileSystem = remoteFileSystem;
            _completionFunc = completionFunc;
            _convertLocalToRemoteId = convertLocalToRemoteId;
            FolderName = _folderName.Value;
            // The go-to-folder command is created with false and bound to this job.
            AddOrUpdateCommand(new GoToFolderJobCommand(this, false));
        }

        protected override async Task RunJobWorkAsync(CancellationToken cancellationToken)
        {
            var parentFolderId = _getParentFolderId();
            // The converted id is checked with the folder name passed along; if the check still
            // yields null, an InvalidOperationException names the local parent id.
            var remoteParentFolderId = _convertLocalToRemoteId(parentFolderId).ThrowIfInvalidMetaData((string)_folderName)
                                       ?? throw new System.InvalidOperationException($"Converted {parentFolderId} is not a valid FileSystemId after validation.");
            // ConfigureAwait(false) lets the code after the await, including the completion
            // callback, run on any thread.
            var folder = await _remoteFileSystem
                .CreateFolderAsync(ExecutionContext.Empty, remoteParentFolderId, _folderName, cancellationToken)
                .ConfigureAwait(false);
            // Reached only when creation finished without throwing, so a failed or cancelled
            // create never calls the callback.
            _completionFunc(folder.ResultFolder);
        }

        public override string GetTitle()
        {
            return string.Format(CultureInfo.CurrentCulture,
                Resources.CreateFolderJobTitle,
                FolderName);
        }

        public override string GetDescription()
        {
            return _descriptionProvider.GetJobText(this);
        }

        public string FolderName { get; }

        /// <summary>
        /// One provider serves every instance, since the description texts come from resources and
        /// do not depend on the job.
        /// </summary>
        private static readonly DescriptionProvider _descriptionProvider = new DescriptionProvider();

        private sealed class DescriptionProvider : JobStateDescriptionProviderDefaults<CreateFolderJob>
        {
            public DescriptionProvider() : base(
                Resources.CreateFolderJobQueuedDescription,
                Resources.CreateFolderJobRunningDescription,
                Resources.CreateFolderJobCompletedDescription,
                Resources.CreateFolderJobHistoricalDescription,
                Resources.CreateFolderJobErrorDescription)
            {
            }
        }

        public override string ToString()
        {
            return "Create Folder: " + FolderName;
        }

        public override JobAnalyticsData GetAnalytics(bool isStart)
        {
            // isStart is not used, so the start and end events carry the same name and remote file
            // system type.
            return new JobAnalyticsData("Create Folder", _remoteFileSystem.RemoteFileSystemType);
        }
    }
}
