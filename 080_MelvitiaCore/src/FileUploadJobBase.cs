using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Core.Exceptions;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Core.Properties;

using Polly;

using SyncEngine;
using SyncEngine.Model;

using ExtendedPathExtensions = Melvitia.Common.Utilities.ExtensionMethods.ExtendedPathExtensions;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Core
{
    internal abstract class FileUploadJobBase : Job
    {
        /// <summary>
        /// First pass: three retries after the initial attempt, about 2 seconds of waiting in all,
        /// for files briefly locked by another process.
        /// </summary>
        private static readonly TimeSpan[] FileCopyInitialRetryDelays =
        {
            TimeSpan.FromMilliseconds(250),
            TimeSpan.FromMilliseconds(750),
            TimeSpan.FromSeconds(1)
        };

        /// <summary>
        /// Second pass after a fatal or expected-network error: one more retry after 1 second.
        /// </summary>
        private static readonly TimeSpan[] FileCopyFatalRetryDelay =
        {
            TimeSpan.FromSeconds(1)
        };

        protected readonly ILogger _logger;

        private readonly IIOExceptionClassifier _ioExceptionClassifier;
        private readonly IFileSystem _fileSystem;

        protected FileUploadJobBase(JobType type, FileSystemPath jobPath, ObjectHash jobItemHash, IJobUndoConfiguration undoConfiguration, IEnumerable<IJob> dependencies, ILogger logger, ISubscription subscription,
                                    IIOExceptionClassifier ioExceptionClassifier, IFileSystem fileSystem) : base(JobFamily.Sync, type, jobPath, jobItemHash, undoConfiguration,
                                                                                                                     () => dependencies, subscription)
        {
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(ioExceptionClassifier, nameof(ioExceptionClassifier));
            Check.IsNotNull(fileSystem, nameof(fileSystem));

            _logger = logger.CreateContextLogger(["FileUploadJobBase"], null);
            _ioExceptionClassifier = ioExceptionClassifier;
            _fileSystem = fileSystem;
        }

        /// <summary>
        /// Copies a local file from cache to the local sync root with retry capabilities to handle
        /// the local file being locked by another process.
        /// </summary>
        /// <remarks>
        /// This should be used in any job processor where it makes sense to copy a local file to the sync root,
        /// rather than in local sync, because it ensures the correct checks are made when copying the file.
        /// </remarks>
        /// <param name="fileToCopy">The file to copy into the local sync root</param>
        /// <param name="destinationFilePath">The new file location in the local sync root</param>
        protected void CopyFileWithRetry(FilePath fileToCopy, FilePath destinationFilePath)
        {
            var sourcePath = fileToCopy.GetExtendedPath();

            var sourceFileInfo = new FileInfo(sourcePath);
            var destPath = destinationFilePath.GetExtendedPath();
            // The destination folder is read only to build the failure message.
            var destinationFolderInfo = new FileInfo(destinationFilePath).Directory;
            try
            {
                // Try for a few seconds in case it's a transient problem (locking)
                ExecuteCopyWithDelays(sourceFileInfo, sourcePath, destPath, FileCopyInitialRetryDelays);
            }
            catch (IOException copyException)
            {
                // Otherwise, attempt for a few more seconds in case it is a network issue
                var ioErrorCode = _ioExceptionClassifier.Classify(copyException);
                // Only fatal and network errors get the second pass, and a failure there is
                // reported as not retryable. Any other error, including file in use, is reported
                // as retryable by the job processor.
                if (ioErrorCode == IOErrorCode.FatalIOException || ioErrorCode == IOErrorCode.ExpectedNetworkIOException)
                {
                    try
                    {
                        ExecuteCopyWithDelays(sourceFileInfo, sourcePath, destPath, FileCopyFatalRetryDelay);
                    }
                    catch (IOException copyRetryException)
                    {
                        ioErrorCode = _ioExceptionClassifier.Classify(copyRetryException);
                        ThrowCopyException(copyRetryException, ioErrorCode, RetryOption.RetryNotAllowed, sourceFileInfo, destinationFolderInfo);
                    }
                }
                else
                {
                    ThrowCopyException(copyException, ioErrorCode, RetryOption.RetryAllowed, sourceFileInfo, destinationFolderInfo);
                }
            }
        }

        private void ExecuteCopyWithDelays(FileInfo sourceFileInfo, string sourcePath, string destPath, TimeSpan[] delays)
        {
            // Each retry logs a warning; once the delays run out, the last IOException propagates
            // to the caller. Exceptions other than IOException are never retried.
            Policy.Handle<IOException>()
                  .WaitAndRetry(delays, (ex, ts, context) => _logger.Log(LogType.Warning, null, null, ex, "Retrying upload of {FileName} due to local IO errors", sourceFileInfo.Name))
                  .Execute(() => _fileSystem.CopyFileWithReadLock(sourcePath, destPath));
        }


        /// <summary>
        /// Always throws. File-in-use errors get a message naming only the source file; other
        /// errors also name the destination folder.
        /// </summary>
        private static void ThrowCopyException(IOException ex, IOErrorCode errorCode, RetryOption retryOption,
                                               FileInfo sourceFileInfo, DirectoryInfo destinationFolderInfo)
        {
            var exceptionMessage = errorCode == IOErrorCode.FileInUseException
                                       ? string.Format(CultureInfo.CurrentUICulture, Resources.ExpectedExceptionMessage_FileInUse, sourceFileInfo.Name)
                                       : string.Format(CultureInfo.CurrentUICulture, Resources.ExpectedExceptionMessage_FailedToCopyFile, sourceFileInfo.Name, destinationFolderInfo.FullName);
            throw new ExpectedIOException(errorCode, retryOption, ex, exceptionMessage, ex.Message);
        }
    }
}
