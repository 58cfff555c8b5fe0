using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Display;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.Exceptions;
using Melvitia.Core.JobCommands;
using Melvitia.Core.Properties;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Contracts.Responses;
using SyncEngine.Model;
using DiffModifyRecord = SyncEngine.Model.DiffRecord.Modify;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;
using ILogger = Autodesk.Common.Logging.ILogger;

namespace Melvitia.Core.JobProcessor
{
    /// <summary>
    /// Job to upload from local file storage to remote file storage
    /// </summary>
    internal class UpdateFileJob : FileUploadJobBase, IFileTransferJob
    {
        /// <summary>
        /// Id of the file being modified in the remote file system.
        /// </summary>
        private readonly FileSystemId _fileId;

        /// <summary>
        /// Function returning the list of file references in the remote file system.
        /// </summary>
        private readonly Func<IEnumerable<IFileSystemReference>> _getReferenceIds;

        /// <summary>
        /// Function returning the list of parent references that will create a circular reference if added.
        /// </summary>
        private readonly Func<IEnumerable<IFileSystemReference>> _getCircularReferenceParentIds;

        /// <summary>
        /// Function returning the file lock information.
        /// </summary>
        private readonly Func<IFileLockInformation> _getLockInformation;

        /// <summary>
        /// File to upload into the file system.
        /// </summary>
        private readonly FilePath _fileToUpload;

        /// <summary>
        /// Remote file system used to perform the upload.
        /// </summary>
        private readonly IRemoteFileSystem _remoteFileSystem;

        /// <summary>
        /// Function to call when the job finishes.
        /// </summary>
        private readonly Action<IRemoteFile, bool, DateTime> _completionFunc;

        /// <summary>
        /// Function returning the list of file references in the remote file system.
        /// This is lazily initialized the first time it is accessed such that references are not resolved at construction time, when running
        /// in a different context, where relative references can not be resolved concurrently.
        /// </summary>
        private IEnumerable<IFileSystemReference> _referenceIds;

        /// <summary>
        /// Check optimizations which can cancel or delay the upload operation.
        /// </summary>
        private readonly IUpdateFileJobOptimizer _optimizer;

        /// <summary>
        /// The Modify DiffRecord for the job.
        /// </summary>
        private readonly DiffModifyRecord _modifyDiffRecord;
        private readonly Melvitia.Common.Contracts.Interfaces.IFileSystem _fileSystem;

        /// <summary>
        /// Helper to validate and check a path before upload.
        /// </summary>
        private readonly IFileUploadChecker _fileUploadChecker;
        private readonly Func<IFileSystemId, IFileSystemId> _convertLocalToRemoteId;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileId">Id of the file being modified in the remote file system.</param>
        /// <param name="getReferenceIds">Function returning the list of file references in the remote file system.</param>
        /// <param name="getCircularReferenceParentIds">Function returning the list of parent references in the remote file system.</param>
        /// <param name="getLockInformation">Function returning the current lock information for this file.</param>
        /// <param name="fileToUpload">File system path of the file being uploaded.</param>
        /// <param name="modifyDiffRecord">The Modify DiffRecord for the job.</param>
        /// <param name="remoteFileSystem">Remote file system used to perform the upload.</param>
        /// <param name="optimizer">Check for optimizations which can cancel or delay the upload operation.</param>
        /// <param name="completionFunc">Function to call when the job finishes.</param>
        /// <param name="undoConfiguration">Undo configuration for this job.</param>
        /// <param name="dependencies">List of job dependencies.</param>
        /// <param name="logger">The logger to use with the FileSystemJob.</param>
        /// <param name="subscription">The <see cref="ISubscription"/> that owns the job instance </param>
        /// <param name="ioExceptionClassifier">The IO exception classifier.</param>
        /// <param name="fileSystem">The file system that the Job will operate in.</param>
        /// <param name="fileUploadChecker">Helper to validate and check a path before upload.</param>
        public UpdateFileJob(FileSystemId fileId, Func<IEnumerable<IFileSystemReference>> getReferenceIds, Func<IEnumerable<IFileSystemReference>> getCircularReferenceParentIds, Func<IFileLockInformation> getLockInformation,
                              FilePath fileToUpload, DiffModifyRecord modifyDiffRecord, IRemoteFileSystem remoteFileSystem, IUpdateFileJobOptimizer optimizer, Action<IRemoteFile, bool, DateTime> completionFunc,
                              JobUndoConfiguration undoConfiguration, IEnumerable<IJob> dependencies, ILogger logger, ISubscription subscription, IIOExceptionClassifier ioExceptionClassifier,
                              Melvitia.Common.Contracts.Interfaces.IFileSystem fileSystem, IFileUploadChecker fileUploadChecker, Func<IFileSystemId, IFileSystemId> convertLocalToRemoteId)
            : base(JobType.UpdateFile, fileToUpload, modifyDiffRecord.Object.Hash, undoConfiguration, dependencies, logger, subscription, ioExceptionClassifier, fileSystem)
        {
            // Parameter null checking
            fileId.IsNotNull(nameof(fileId));
            getReferenceIds.IsNotNull(nameof(getReferenceIds));
            getCircularReferenceParentIds.IsNotNull(nameof(getCircularReferenceParentIds));
            getLockInformation.IsNotNull(nameof(getLockInformation));
            fileToUpload.IsNotNull(nameof(fileToUpload));
            remoteFileSystem.IsNotNull(nameof(remoteFileSystem));
            completionFunc.IsNotNull(nameof(completionFunc));
            optimizer.IsNotNull(nameof(optimizer));
            modifyDiffRecord.IsNotNull(nameof(modifyDiffRecord));
            convertLocalToRemoteId.IsNotNull(nameof(convertLocalToRemoteId));
            fileUploadChecker.IsNotNull(nameof(fileUploadChecker));
            fileSystem.IsNotNull(nameof(fileSystem));

            FileSystemIdExtensionMethods.ThrowIfInvalidMetaData(fileId, fileToUpload);

            // Set member data
            _fileId = fileId;
            _getReferenceIds = getReferenceIds;
            _getCircularReferenceParentIds = getCircularReferenceParentIds;
            _getLockInformation = getLockInformation;
            _fileToUpload = fileToUpload;
            _remoteFileSystem = remoteFileSystem;
            _completionFunc = completionFunc;
            _optimizer = optimizer;
            _modifyDiffRecord = modifyDiffRecord;
            _convertLocalToRemoteId = convertLocalToRemoteId;
            _fileUploadChecker = fileUploadChecker;
            _fileSystem = fileSystem;

            if (!(modifyDiffRecord.Object.SyncObject is SyncFile syncFile))
            {
                throw new ArgumentException("DiffObject did not represent a file");
            }

            SizeInBytes = syncFile.Size;
            FileName = syncFile.Name;

            AddOrUpdateCommand(new GoToFolderJobCommand(this));
        }

        /// <inheritdoc />
        protected override async Task RunJobWorkAsync(CancellationToken cancellationToken)
        {
            try
            {
                _fileUploadChecker.ThrowIfOnlineOnlyFile(_fileToUpload);

                // Create a temporary directory for the file to transfer
                using (TempDirectory tempDirectory = new TempDirectory("CDXUploads"))
                {
                    // Make a copy of the file being uploaded, and use the copy for upload, because the file copy
                    // can fail if the file on disk changes during transfer
                    var copiedFile = new FilePath(System.IO.Path.Combine(tempDirectory.FullName, Guid.NewGuid().ToString()));
                    var filePreUploadLastWriteTime = _fileSystem.CreateFileInfo(_fileToUpload.GetExtendedPath()).LastWriteTimeUtc;
                    CopyFileWithRetry(_fileToUpload, copiedFile);

                    // Upload only if the check succeeds or we are unable to check because of an exception
                    if (await _optimizer.CanSkipUploadAsync(copiedFile, _remoteFileSystem, _fileId).ConfigureAwait(false))
                    {
                        SkipArchival();
                        _logger.Log(LogType.Info,
                            $"{nameof(UpdateFileJob)}: Skipping upload of file '{{fileToUpload}}' because the file contents didn't change.",
                            _fileToUpload);

                        // Roll back the file so that Verify can act as though this upload succeeded and check for deletions and adds-under-modify
                        (FileSystemId toId, IFileSystemId parentId) = _modifyDiffRecord.ToIdAndParentId(Subscription.RootFolderId);
                        if (!(_modifyDiffRecord.Prev.SyncObject is SyncFile prevSyncFile))
                        {
                            var path = _modifyDiffRecord.Path;
                            var message = $"{nameof(UpdateFileJob)}: " +
                                          "attempted to roll back the file operation, but the provided DiffRecord.Modify's " +
                                          $"SyncObject was not a {nameof(SyncFile)}.";
                            _logger.Log(LogType.Warning, message + " Path: '{path}'", path);
                            throw new InvalidOperationException(message + $" Path: '{path}'");
                        }

                        var rollbackFile = new RemoteFile(toId, parentId, new FileSystemName(prevSyncFile.Name), prevSyncFile.Size,
                            prevSyncFile.Version, _getLockInformation(), prevSyncFile.CreatedAt, prevSyncFile.ModifiedAt, false,
                            RemoteFileCapabilities.DownloadLocationSupport | RemoteFileCapabilities.VersionSupport, null);
                        _completionFunc(rollbackFile, false, filePreUploadLastWriteTime);
                        return;

                    }

                    IEnumerable<IFileSystemReference> references = _getReferenceIds();
                    IEnumerable<IFileSystemReference> circRefs = _getCircularReferenceParentIds();

                    // Ensure the FileSystemId is valid to upload before continuing.
                    string name = (_modifyDiffRecord.Object.SyncObject as SyncFile)?.Name;
                    if (name == null)
                    {
                        throw new InvalidOperationException("Could not determine file name for update operation.");
                    }

                    var id = _convertLocalToRemoteId.Invoke(_fileId).ThrowIfInvalidMetaData(name) as FileSystemId
                             ?? throw new InvalidOperationException($"Converted {_fileId} is not a valid FileSystemId after validation.");

                    SingleFileResponse uploadFileResponse = await _remoteFileSystem.UpdateFileAsync(
                            ExecutionContext.Empty, id,
                            references, circRefs, copiedFile, cancellationToken).ConfigureAwait(false);
                    _completionFunc(uploadFileResponse.ResultFile, true, filePreUploadLastWriteTime);
                }
            }
            catch (IOException ex)
            {
                // Catch all extraneous IO exceptions being thrown from CopyFileWithRetry and wrap them in an expected to be classified at a higher level
                throw new ExpectedException(ex);
            }
        }

        /// <inheritdoc />
        public override string GetTitle()
        {
            return string.Format(CultureInfo.CurrentCulture, Resources.UpdateFileJobTitle, FileName);
        }

        /// <inheritdoc />
        public override string GetDescription()
        {
            string sizeInBytesString = string.Format(new FileSizeFormatProvider(), "{0}", SizeInBytes);

            switch (State)
            {
                case JobState.Queued:
                    return string.Format(CultureInfo.CurrentCulture, Resources.UpdateFileJobQueuedDescription, sizeInBytesString);

                case JobState.Running:
                    return string.Format(CultureInfo.CurrentCulture, Resources.UpdateFileJobRunningDescription, sizeInBytesString);

                case JobState.Archived:
                    return string.Format(CultureInfo.CurrentCulture, Resources.UpdateFileJobHistoricalDescription, sizeInBytesString, ArchivedDateTime);

                case JobState.Error:
                    return string.Format(CultureInfo.CurrentCulture, Resources.UpdateFileJobErrorDescription, GetErrorMessage());
            }

            throw new InvalidOperationException($"Template for job {nameof(UpdateFileJob)} state {State} does not exist in resources");
        }

        /// <summary>
        /// Gets the name of the file
        /// </summary>
        public string FileName { get; }

        /// <summary>
        /// Gets the size of the file in bytes
        /// </summary>
        public long SizeInBytes { get; }

        /// <summary>
        /// Gets the <see cref="FileSystemId"/> of the item being transferred
        /// </summary>
        public FileSystemId FileSystemId => _fileId;

        /// <inheritdoc />
        public override string ToString()
        {
            return "Update File: " + FileName;
        }

        /// <inheritdoc />
        public override JobAnalyticsData GetAnalytics(bool isStart)
        {
            var data = new JobAnalyticsData("Update File", _remoteFileSystem.RemoteFileSystemType, _fileToUpload);

            // References could be null since lazy initialization of _referenceIds
            var refList = GetReferenceIds();
            data.AddCustomMetric(AnalyticsCustomMetrics.FileRef, refList != null ? refList.Count() : 0);

            return data;
        }

        /// <summary>
        /// Lazy gettor for _referenceIds
        /// </summary>
        /// <returns>The updated _referenceIds.</returns>
        private IEnumerable<IFileSystemReference> GetReferenceIds()
        {
            return _referenceIds ?? (_referenceIds = _getReferenceIds());
        }
    }
}
