/*
 * Defines the sync job that deletes one file on the remote file system. The constructor registers
 * it as a DeleteFile job of the Sync family, the job type that DeleteConfirmationManager counts
 * toward confirmation, and adds a go-to-folder command. When run, it maps the local id to a remote
 * id, validates it, deletes the remote file and then calls the completion callback. Titles,
 * descriptions and analytics are derived from the file name and the optional size.
 */
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.Properties;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.Core.JobProcessor
{
    internal class DeleteFileJob : Job
    {
        public DeleteFileJob(
            FileSystemId fileId,
            FilePath filePath,
            SyncEngine.ObjectHash fileHash,
            IRemoteFileSystem remoteFileSystem,
            Action completionFunc,
            JobUndoConfiguration undoConfiguration,
            IEnumerable<IJob> dependencies,
            long? fileSize,
            ISubscription subscription,
            Func<IFileSystemId, IFileSystemId> convertLocalToRemoteId)
            : base(
                  JobFamily.Sync,
                  JobType.DeleteFile,
                  filePath,
                  fileHash,
                  undoConfiguration,
                  () => dependencies,
                  subscription)
        {
            Check.IsNotNull(fileId, nameof(fileId));
            Check.IsNotNull(filePath, nameof(filePath));
            Check.IsNotNull(remoteFileSystem, nameof(remoteFileSystem));
            Check.IsNotNull(convertLocalToRemoteId, nameof(convertLocalToRemoteId));
            _fileId = fileId;
            _completionFunc = completionFunc;
            _remoteFileSystem = remoteFileSystem;
            _convertLocalToRemoteId = convertLocalToRemoteId;
            // FileName is the last path segment, so a path ending in docs\plan.txt gives plan.txt;
            // it is used in titles, id validation and ToString.
            FileName = new FileInfo(filePath.Value).Name;
            _filePath = filePath;
            _fileSize = fileSize;

            AddOrUpdateCommand(new JobCommands.GoToFolderJobCommand(this, false));
        }

        public string FileName { get; }

        protected override async Task RunJobWorkAsync(CancellationToken cancellationToken)
        {
            // The converted id must still be a FileSystemId after validation; any other result
            // throws before anything is deleted.
            var convertedId = _convertLocalToRemoteId(_fileId).ThrowIfInvalidMetaData(new FileSystemName(FileName)) as FileSystemId
                ?? throw new InvalidOperationException($"Converted {_fileId} is not a valid FileSystemId after validation.");

            await _remoteFileSystem.DeleteFileAsync(
                ExecutionContext.Empty,
                convertedId,
                cancellationToken)
                .ConfigureAwait(false);

            // The callback runs only after the delete completes without throwing, so a failed or
            // cancelled delete never reports completion.
            _completionFunc();
        }

        public override string GetTitle() => string.Format(CultureInfo.CurrentCulture, Resources.DeleteFileJobTitle, FileName);

        /// <summary>
        /// The text depends on the job's state and comes from the shared DescriptionProvider.
        /// </summary>
        public override string GetDescription() => _descriptionProvider.GetJobText(this);

        public override string ToString()
            => "Delete File: " + FileName;

        public override JobAnalyticsData GetAnalytics(bool isStart)
        {
            var analyticsData = new JobAnalyticsData("Delete File", _remoteFileSystem.RemoteFileSystemType, new FilePath((string)_filePath));
            if (_fileSize.HasValue)
            {
                // Bytes are divided by 1024 three times in integer arithmetic, so 3,221,225,472
                // bytes gives 3 and any file under 1,073,741,824 bytes gives 0.
                analyticsData.AddCustomMetric(
                    Common.Contracts.Currency.AnalyticsCustomMetrics.SizeInGB,
                    _fileSize.Value / 1024 / 1024 / 1024);
            }

            return analyticsData;
        }

        /// <summary>
        /// A single static provider serves every DeleteFileJob, since it holds only resource
        /// strings.
        /// </summary>
        private static readonly DescriptionProvider _descriptionProvider = new DescriptionProvider();

        private sealed class DescriptionProvider : JobStateDescriptionProviderDefaults<DeleteFileJob>
        {
            public DescriptionProvider() : base(
                Resources.DeleteFileJobQueuedDescription,
                Resources.DeleteFileJobRunningDescription,
                Resources.DeleteFileJobCompletedDescription,
                Resources.DeleteFileJobHistoricalDescription,
                Resources.DeleteFileJobErrorDescription)
            {
            }
        }

        private readonly FileSystemId _fileId;
        private readonly IRemoteFileSystem _remoteFileSystem;
        private readonly Action _completionFunc;
        private readonly long? _fileSize;
        private readonly FilePath _filePath;
        private readonly Func<IFileSystemId, IFileSystemId> _convertLocalToRemoteId;
    }
}
