/*
 * Builds the concrete sync jobs for creating, updating, deleting and moving files and folders.
 * Each job combines per-call arguments with services injected once at construction. Each Create
 * method forwards its arguments to the matching job constructor, adds the remote file system and
 * whichever other services that job takes, and returns the job as IJob without queueing or running
 * it. Methods that take ISubscriptionInfo unpack its Subscription and PropertyCache, while the
 * others take an ISubscription directly. CreateUpdateFileJob is the only method that does more
 * than forward: it builds a new optimizer for each job.
 */
using System;
using System.Collections.Generic;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.Exceptions;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using MediatR;
using SyncEngine;
using SyncEngine.Model;
using static SyncEngine.Model.DiffRecord;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Core.JobProcessor
{
    /// <inheritdoc/>
    sealed class JobFactory : IJobFactory
    {
        /// <summary>
        /// The remote file system is passed to every job this factory creates.
        /// </summary>
        private readonly IRemoteFileSystem _remoteFileSystem;
        /// <summary>
        /// The mediator is passed only to file-creation jobs.
        /// </summary>
        private readonly IMediator _mediator;
        /// <summary>
        /// The logger is passed to file-creation and file-update jobs.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// The naming-standard notifier, the naming-standard settings and the rename presenter
        /// below all go only to file-creation and file-move jobs.
        /// </summary>
        private readonly INamingStandardChangedNotifier _namingStandardChangeNotifier;
        private readonly INamingStandardSettings _namingStandardSettings;
        private readonly IRenameWizardPresenter _presenter;
        /// <summary>
        /// The exception classifier and the file system below go only to file-creation and
        /// file-update jobs.
        /// </summary>
        private readonly IIOExceptionClassifier _ioExceptionClassifier;
        private readonly IFileSystem _fileSystem;
        /// <summary>
        /// Used only in CreateUpdateFileJob, together with the settings below.
        /// </summary>
        private readonly IUpdateFileJobOptimizerFactory _updateFileJobOptimizerFactory;
        private readonly ISyncManagerSettings _syncManagerSettings;
        /// <summary>
        /// The upload checker goes to file-creation and file-update jobs, the two kinds that upload
        /// local content.
        /// </summary>
        private readonly IFileUploadChecker _fileUploadChecker;


        /// <summary>
        /// Initializes a new instance of the <see cref="JobFactory"/> class.
        /// </summary>
        public JobFactory(IRemoteFileSystem remoteFileSystem, IMediator mediator, ILogger logger,
                          INamingStandardChangedNotifier namingStandardChangeNotifier,
                          INamingStandardSettings namingStandardSettings,
                          IRenameWizardPresenter presenter,
                          IIOExceptionClassifier ioExceptionClassifier, IFileSystem fileSystem,
                          IUpdateFileJobOptimizerFactory updateFileJobOptimizerFactory,
                          ISyncManagerSettings syncManagerSettings,
                          IFileUploadChecker fileUploadChecker)
        {
            // The services are stored as given. One factory instance shares the same service
            // objects with every job it builds.
            _remoteFileSystem = remoteFileSystem;
            _mediator = mediator;
            _logger = logger;
            _namingStandardChangeNotifier = namingStandardChangeNotifier;
            _namingStandardSettings = namingStandardSettings;
            _presenter = presenter;
            _ioExceptionClassifier = ioExceptionClassifier;
            _fileSystem = fileSystem;
            _updateFileJobOptimizerFactory = updateFileJobOptimizerFactory;
            _syncManagerSettings = syncManagerSettings;
            _fileUploadChecker = fileUploadChecker;
        }

        public IJob CreateCreateFileJob(
            ICreateFileJobInfo createFileJobInfo,
            FileSystemName fileName,
            FilePath fileToUpload,
            ObjectHash hash,
            ISyncFile fileInfo,
            IJobUndoConfiguration undoConfiguration,
            IEnumerable<IJob> dependentJobs,
            ISubscriptionInfo subscriptionInfo)
        {
            // Subscription and PropertyCache are both taken from subscriptionInfo. The
            // naming-standard services, the presenter and the upload checker are also passed, so
            // this job gets the most services of all.
            return new CreateFileJob(
                createFileJobInfo,
                fileName,
                fileToUpload,
                hash,
                fileInfo,
                _remoteFileSystem,
                _mediator,
                undoConfiguration,
                dependentJobs,
                _logger,
                subscriptionInfo.Subscription,
                _namingStandardChangeNotifier,
                _namingStandardSettings,
                subscriptionInfo.PropertyCache,
                _presenter,
                _ioExceptionClassifier,
                _fileSystem,
                _fileUploadChecker);
        }

        public IJob CreateDeleteFolderJob(FileSystemId folderId, FolderPath folderPath, ObjectHash folderHash, Action completionFunc,
                                          JobUndoConfiguration undoConfiguration, IEnumerable<IJob> dependencies, ISubscription subscription)
        {
            // Needs only the remote file system from the factory. Note that DeleteFolderJob takes
            // it after the hash and before the callback.
            return new DeleteFolderJob(folderId, folderPath, folderHash, _remoteFileSystem, completionFunc, undoConfiguration, dependencies, subscription);
        }

        public IJob CreateCreateFolderJob(
            Func<IFileSystemId> getParentFolderId,
            FolderPath folderPath,
            ObjectHash folderHash,
            Action<IRemoteFolder> completionFunc,
            JobUndoConfiguration undoConfiguration,
            IEnumerable<IJob> dependencies,
            ISubscription subscription,
            Func<IFileSystemId, IFileSystemId> convertLocalToRemoteId)
        {
            // getParentFolderId is passed through without being called, so the parent id is
            // resolved only when the job itself invokes it.
            return new CreateFolderJob(
                getParentFolderId,
                folderPath,
                folderHash,
                _remoteFileSystem,
                completionFunc,
                undoConfiguration,
                dependencies,
                subscription,
                convertLocalToRemoteId);
        }

        public IJob CreateUpdateFileJob(
            FileSystemId fileId,
            Func<IEnumerable<IFileSystemReference>> getReferenceIds,
            Func<IEnumerable<IFileSystemReference>> getCircularReferenceParentIds,
            Func<IFileLockInformation> getLockInformation,
            FilePath fileToUpload,
            Modify modifyDiffRecord,
            Action<IRemoteFile, bool, DateTime> completionFunc,
            JobUndoConfiguration undoConfiguration,
            IEnumerable<IJob> dependencies,
            ISubscription subscription,
            Func<IFileSystemId, IFileSystemId> convertLocalToRemoteId)
        {
            // SupportsDeltaTransfer is read at each call, so a changed setting affects only jobs
            // created afterwards. Each job gets its own optimizer instance from the factory.
            var updateFileJobOptimizer = _updateFileJobOptimizerFactory.Create(_syncManagerSettings.SupportsDeltaTransfer);

            // The reference, circular-reference and lock delegates are passed through uncalled, so
            // their values are obtained by the job when it uses them.
            return new UpdateFileJob(
                fileId,
                getReferenceIds,
                getCircularReferenceParentIds,
                getLockInformation,
                fileToUpload,
                modifyDiffRecord,
                _remoteFileSystem,
                updateFileJobOptimizer,
                completionFunc,
                undoConfiguration,
                dependencies,
                _logger,
                subscription,
                _ioExceptionClassifier,
                _fileSystem,
                _fileUploadChecker,
                convertLocalToRemoteId);
        }

        public IJob CreateDeleteFileJob(
            FileSystemId fileId,
            FilePath filePath,
            ObjectHash fileHash,
            Action completionFunc,
            JobUndoConfiguration undoConfiguration,
            IEnumerable<IJob> dependencies,
            long? fileSize,
            ISubscription subscription,
            Func<IFileSystemId, IFileSystemId> convertLocalToRemoteId)
        {
            // fileSize may be null and is passed through unchanged, along with the id-conversion
            // delegate.
            return new DeleteFileJob(fileId, filePath, fileHash, _remoteFileSystem, completionFunc, undoConfiguration, dependencies, fileSize,
                                     subscription, convertLocalToRemoteId);
        }

        public IJob CreateMoveFileJob(
            FileSystemId fileId,
            FilePath newPathAndName,
            ObjectHash fileHash,
            Func<IFileSystemId> getTargetFolderId,
            Action<IRemoteFile, bool> completionFunc,
            JobUndoConfiguration undoConfiguration,
            IEnumerable<IJob> dependencies,
            bool requiresJobRefresh,
            ISubscriptionInfo subscriptionInfo,
            Func<IFileSystemId, IFileSystemId> convertLocalToRemoteId)
        {
            // Like file creation, this job receives the naming-standard services, the presenter
            // and the property cache unpacked from subscriptionInfo. It also takes
            // requiresJobRefresh and a target-folder getter that is passed through uncalled.
            return new MoveFileJob(
                fileId,
                newPathAndName,
                fileHash,
                getTargetFolderId,
                _remoteFileSystem,
                completionFunc,
                undoConfiguration,
                dependencies,
                requiresJobRefresh,
                subscriptionInfo.Subscription,
                _namingStandardChangeNotifier,
                _namingStandardSettings,
                subscriptionInfo.PropertyCache,
                _presenter,
                convertLocalToRemoteId);
        }

        public IJob CreateMoveFolderJob(
            FileSystemId folderId,
            FileSystemName originalFolderName,
            FolderPath newFolderPathAndName,
            ObjectHash folderHash,
            FileSystemId sourceParentId,
            Func<IFileSystemId> getTargetFolderId,
            Action<IRemoteFolder> completionFunc,
            JobUndoConfiguration undoConfiguration,
            IEnumerable<IJob> dependencies,
            ISubscription subscription,
            Func<IFileSystemId, IFileSystemId> convertLocalToRemoteId)
        {
            // Both the original name and the source parent id are passed along with the new path.
            // The target folder id is again supplied as a delegate that is not called here.
            return new MoveFolderJob(
                folderId,
                originalFolderName,
                newFolderPathAndName,
                folderHash,
                sourceParentId,
                getTargetFolderId,
                _remoteFileSystem,
                completionFunc,
                undoConfiguration,
                dependencies,
                subscription,
                convertLocalToRemoteId);
        }
    }
}
