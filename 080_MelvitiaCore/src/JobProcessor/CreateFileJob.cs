/*
 * Uploads one local file as a new remote file and reports the result through a job-info callback.
 * The constructor fixes the size and name used in job descriptions, and it registers a
 * go-to-folder command and, when the naming standard applies, a rename command. RunJobWorkAsync
 * first rejects online-only files and files over the remote size limit. It then copies the file to
 * a temporary file and uploads that copy under the parent folder with its reference IDs. Finally
 * it hands the new remote file and the write time read before the copy to
 * ICreateFileJobInfo.OnCompletion. Unexpected failures publish RemoteFileCreatedFailed through the
 * mediator before rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Display;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Core.Exceptions;
using Melvitia.Core.FileSystemProperties;
using Melvitia.Core.JobCommands;
using Melvitia.Core.Properties;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Contracts.Responses;
using MediatR;
using SyncEngine;
using SyncEngine.Model;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Core.JobProcessor
{
    internal class CreateFileJob : FileUploadJobBase, IFileTransferJob
    {
        /// <summary>
        /// The size and name used for display come from fileInfo, while the upload uses fileName as
        /// the remote name and fileToUpload as the source path.
        /// </summary>
        public CreateFileJob(
            ICreateFileJobInfo jobInfo,
            FileSystemName fileName,
            FilePath fileToUpload,
            ObjectHash hash,
            ISyncFile fileInfo,
            IRemoteFileSystem remoteFileSystem,
            IMediator mediator,
            IJobUndoConfiguration undoConfiguration,
            IEnumerable<IJob> dependencies,
            ILogger logger,
            ISubscription subscription,
            INamingStandardChangedNotifier namingStandardChangeNotifier,
            INamingStandardSettings namingStandardSettings,
            IPropertyCache propertyCache,
            IRenameWizardPresenter presenter,
            IIOExceptionClassifier ioExceptionClassifier,
            IFileSystem fileSystem,
            IFileUploadChecker fileUploadChecker) : base(JobType.CreateFile, fileToUpload, hash, undoConfiguration, dependencies, logger, subscription, ioExceptionClassifier, fileSystem)
        {
            Check.IsNotNull(jobInfo, nameof(jobInfo));
            Check.IsNotNull(fileName, nameof(fileName));
            Check.IsNotNull(fileToUpload, nameof(fileToUpload));
            Check.IsNotNull(fileInfo, nameof(fileInfo));
            Check.IsNotNull(remoteFileSystem, nameof(remoteFileSystem));
            Check.IsNotNull(mediator, nameof(mediator));
            Check.IsNotNull(namingStandardChangeNotifier, nameof(namingStandardChangeNotifier));
            Check.IsNotNull(namingStandardSettings, nameof(namingStandardSettings));
            Check.IsNotNull(propertyCache, nameof(propertyCache));
            Check.IsNotNull(presenter, nameof(presenter));
            Check.IsNotNull(fileUploadChecker, nameof(fileUploadChecker));
            Check.IsNotNull(fileSystem, nameof(fileSystem));

            _jobInfo = jobInfo;
            _fileName = fileName;
            _fileToUpload = fileToUpload;
            _remoteFileSystem = remoteFileSystem;
            _mediator = mediator;
            _fileSystem = fileSystem;
            SizeInBytes = fileInfo.Size;
            FileName = fileInfo.Name;

            // The go-to-folder command is added for every job. The rename command below is added
            // only when the naming standard is enabled and the remote file system supports it,
            // which is the same condition checked when an invalid ISO name is caught.
            AddOrUpdateCommand(new GoToFolderJobCommand(this));

            _namingStandardChangeNotifier = namingStandardChangeNotifier;
            _namingStandardSettings = namingStandardSettings;

            if (_namingStandardSettings.IsNamingStandardEnabled && _remoteFileSystem.SupportsISONamingStandard)
            {
                // The parent folder ID is read through a lambda, so the command gets the value
                // current when it runs rather than the value at construction.
                AddOrUpdateCommand(new RenameFileJobCommand(this, () => _jobInfo.GetParentFolderId(), propertyCache, presenter, new FileSystemPath[] { fileToUpload }));
            }

            _fileUploadChecker = fileUploadChecker;
        }

        public string FileName { get; }

        public long SizeInBytes { get; }

        protected override async Task RunJobWorkAsync(CancellationToken cancellationToken)
        {
            // Declared outside the try so the IOException handler can put the folder name in its
            // message; it stays at its initial value when the failure happens before the temporary
            // directory exists.
            var tempDirectoryFullName = string.Empty;

            try
            {
                try
                {
                    // Runs first, so an online-only file is rejected before the temporary folder
                    // is made or the remote size limit is fetched.
                    _fileUploadChecker.ThrowIfOnlineOnlyFile(_fileToUpload);

                    using (var tempDirectory = new TempDirectory("CDXUploads"))
                    {
                        tempDirectoryFullName = tempDirectory.FullName;
                        // The copy gets a GUID file name, so two copies in the same folder do not
                        // share a name.
                        var tempFilePath = new FilePath(System.IO.Path.Combine(tempDirectoryFullName, Guid.NewGuid().ToString()));

                        var maxFileSizeForUploadFile =
                            await _remoteFileSystem.GetMaxFileSizeForUploadAsync();

                        var fileToUploadFullName = _fileToUpload.GetExtendedPath();
                        var fileToUploadInfo = new FileInfo(fileToUploadFullName);
                        // The size is read from the real file through its extended path. For
                        // example, a limit of 5368709120 bytes gives 5368709120 / 1024 / 1024 /
                        // 1024 = 5 in the message. The outer filter skips ExpectedException, so
                        // this case does not reach the failure publish there.
                        if (fileToUploadInfo.Length > maxFileSizeForUploadFile)
                        {
                            var fileMaxSizeInGigabytes = maxFileSizeForUploadFile / 1024 / 1024 / 1024;
                            var message = string.Format(Resources.ExpectedExceptionMessage_FileSizeExceedsLimit, fileMaxSizeInGigabytes);
                            throw new ExpectedException(message);
                        }

                        // The write time is read just before the copy and passed to OnCompletion,
                        // so it is taken from the file the upload is made from, not after the
                        // upload finishes.
                        var uploadedLastWriteTimeUtc = _fileSystem.CreateFileInfo(fileToUploadFullName).LastWriteTimeUtc;

                        // The upload reads the temporary copy, so edits made to the original while
                        // the upload runs do not change what is sent.
                        CopyFileWithRetry(_fileToUpload, tempFilePath);

                        var parentFolderId = _jobInfo.GetParentFolderId();
                        // Goes through the cached GetReferenceIds, so GetAnalytics reuses the same
                        // list instead of asking the job info again.
                        var referenceIds = GetReferenceIds();
                        var circularReferenceParentIds = _jobInfo.GetCircularReferenceParentIds();

                        // ConfigureAwait(false) means the lines after the upload, including
                        // OnCompletion, may run on a thread-pool thread rather than the captured
                        // context.
                        var singleFileResponse = await _remoteFileSystem.CreateFileAsync(
                                ExecutionContext.Empty,
                                parentFolderId,
                                _fileName,
                                referenceIds,
                                circularReferenceParentIds,
                                new FilePath(tempFilePath),
                                cancellationToken)
                            .ConfigureAwait(false);
                        // Called inside the using block, so it runs before the temporary directory
                        // is disposed.
                        _jobInfo.OnCompletion(singleFileResponse.ResultFile, uploadedLastWriteTimeUtc);
                    }
                }
                catch (IOException tempDirIoEx)
                {
                    // Any IOException from the inner try lands here, including one from the size
                    // check or the copy. It is reported with the temporary-folder error code and
                    // path, and the original exception is kept as the inner exception.
                    await _mediator.Publish(new RemoteFileCreatedFailed(_fileToUpload));
                    var message =
                        string.Format(Resources.ExpectedExceptionMessage_FailedToCreateTempFolder,
                            tempDirectoryFullName);
                    throw new ExpectedIOException(IOErrorCode.UnableToCreateTempDirectory,
                        tempDirIoEx, message, tempDirIoEx.Message);
                }
                catch (InvalidIsoFileNameException)
                {
                    // Compliance is reported only under the same condition that added the rename
                    // command. The bare throw then rethrows the exception with its original stack
                    // trace.
                    if (_namingStandardSettings.IsNamingStandardEnabled &&
                        _remoteFileSystem.SupportsISONamingStandard)
                    {
                        _namingStandardChangeNotifier.OnComplianceStatusChanged(_fileToUpload, FileComplianceInformation.NonConformingCompliance());
                    }

                    throw;
                }
            }
            catch (Exception unexpectedException) when (!(unexpectedException is ExpectedException))
            {
                // Exceptions rethrown by the inner handlers also reach this filter. Anything that
                // is not an ExpectedException is published as a failed creation and then rethrown
                // unchanged.
                await _mediator.Publish(new RemoteFileCreatedFailed(_fileToUpload));
                throw;
            }
        }

        public override string GetTitle()
        {
            return string.Format(CultureInfo.CurrentCulture, Resources.CreateFileJobTitle, _fileName.Value);
        }

        /// <summary>
        /// One static provider is shared by all jobs; it holds only the resource format strings and
        /// reads each size from the job passed in.
        /// </summary>
        private static readonly DescriptionProvider _descriptionProvider = new DescriptionProvider();

        public override string GetDescription()
        {
            return _descriptionProvider.GetJobText(this);
        }

        public override JobAnalyticsData GetAnalytics(bool isStart)
        {
            var jobInfo = new JobAnalyticsData("Create File", _remoteFileSystem.RemoteFileSystemType, _fileToUpload);
            // A null reference list counts as zero. The first call here may trigger the job-info
            // lookup and fill the cache.
            var referencesCount = GetReferenceIds()?.Count() ?? 0;
            jobInfo.AddCustomMetric(AnalyticsCustomMetrics.GBRevitReferencesCount, referencesCount);
            return jobInfo;
        }

        public override string ToString()
        {
            return $"Create File: {_fileName}";
        }

        /// <summary>
        /// The first non-null list from the job info is stored and returned from then on. A null
        /// result is not stored, so the job info is asked again on the next call.
        /// </summary>
        private IEnumerable<IFileSystemReference> GetReferenceIds() => _referenceIds ?? (_referenceIds = _jobInfo.GetReferenceIds());

        private IEnumerable<IFileSystemReference> _referenceIds;

        private readonly ICreateFileJobInfo _jobInfo;
        private readonly FileSystemName _fileName;
        private readonly FilePath _fileToUpload;
        private readonly IRemoteFileSystem _remoteFileSystem;
        private readonly IMediator _mediator;
        private readonly INamingStandardChangedNotifier _namingStandardChangeNotifier;
        private readonly INamingStandardSettings _namingStandardSettings;
        private readonly IFileUploadChecker _fileUploadChecker;
        private readonly IFileSystem _fileSystem;

        private sealed class DescriptionProvider : JobStateDescriptionProviderDefaults<CreateFileJob>
        {
            public DescriptionProvider() : base(
                Resources.CreateFileJobQueuedDescription,
                Resources.CreateFileJobRunningDescription,
                Resources.CreateFileJobCompletedDescription,
                Resources.CreateFileJobHistoricalDescription,
                Resources.CreateFileJobErrorDescription)
            {
            }

            protected override string GetQueuedText(CreateFileJob job)
            {
                return FormatStringForFileSize(QueuedFormatString, job);
            }

            protected override string GetRunningText(CreateFileJob job)
            {
                return FormatStringForFileSize(RunningFormatString, job);
            }

            protected override string GetCompleteText(CreateFileJob job)
            {
                return FormatStringForFileSize(CompleteFormatString, job);
            }

            protected override string GetArchivedText(CreateFileJob job)
            {
                // The archived text takes the size as {0} and the job's ArchivedDateTime as {1};
                // the other states pass only the size.
                return string.Format(
                    CultureInfo.CurrentCulture, 
                    ArchivedFormatString, 
                    GetFileSizeText(job),
                    job.ArchivedDateTime);
            }

            private static string FormatStringForFileSize(string formatString, CreateFileJob job)
            {
                return string.Format(
                    CultureInfo.CurrentCulture, 
                    formatString, 
                    GetFileSizeText(job));
            }

            private static string GetFileSizeText(CreateFileJob job)
            {
                // Formatting with "{0}" and a FileSizeFormatProvider hands the byte count to that
                // provider instead of the current culture.
                return string.Format(
                    _fileSizeFormatProvider,
                    "{0}",
                    job.SizeInBytes);
            }

            private static readonly FileSizeFormatProvider _fileSizeFormatProvider = new FileSizeFormatProvider();
        }
    }
}
