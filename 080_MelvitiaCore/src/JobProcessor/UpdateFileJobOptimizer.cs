using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Contracts.Responses;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.Core.JobProcessor
{
    /// <summary>
    /// The job optimizer describes conditions to seek out optimization strategies to achieve faster jobs overall or contain failures.
    /// </summary>
    internal sealed class UpdateFileJobOptimizer : IUpdateFileJobOptimizer
    {
        private readonly IFileSystem _fileSystem;

        /// <summary>
        /// A function determining if a file will gain a benefit from storage optimization. May throw IOException.
        /// </summary>
        private readonly Func<FilePath, bool> _doesFileSupportOptimizationFunc;

        /// <summary>
        /// The logger.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// Constructor for the optimizer.
        /// </summary>
        /// <param name="doesFileSupportOptimizationFunc">A function determining if a file will gain a benefit from storage optimization. May throw IOException.</param>
        /// <param name="fileSystem">A file system interface</param>
        /// <param name="logger">The logger.</param>
        public UpdateFileJobOptimizer(Func<FilePath, bool> doesFileSupportOptimizationFunc, IFileSystem fileSystem, ILogger logger)
        {
            doesFileSupportOptimizationFunc.IsNotNull(nameof(doesFileSupportOptimizationFunc));
            logger.IsNotNull(nameof(logger));

            _doesFileSupportOptimizationFunc = doesFileSupportOptimizationFunc;
            _fileSystem = fileSystem;
            _logger = logger;
        }

        /// <inheritdoc />
        public async Task<bool> CanSkipUploadAsync(FilePath filePath, IRemoteFileSystem remoteFileSystem, FileSystemId fileId)
        {
            // Intentionally fail silently so that an unexpected failure in the optimization logic won't ruin to the actual update
            bool isSupported;
            try
            {
                isSupported = _doesFileSupportOptimizationFunc(filePath);
            }
            catch (System.IO.IOException ex)
            {
                _logger?.Log(LogType.Warning, null, null, ex, "Failed to perform storage file check on file {filePath} with result; the upload will continue", filePath.ToString());
                return false;
            }

            if (!isSupported)
            {
                return false;
            }

            // Network calls
            CloudStorageFileDetails remoteFileObjectHash;
            try
            {
                remoteFileObjectHash = await remoteFileSystem.GetCloudStorageFileDetailsAsync(ExecutionContext.Empty, fileId, CancellationToken.None);
            }
            catch (ExpectedException ex)
            {
                _logger.Log(LogType.Info, null, null, ex, $"Failed to retrieve file details for {{path}} during {nameof(CanSkipUploadAsync)} check; the upload will continue", filePath.ToString());
                return false;
            }

            if (remoteFileObjectHash.Hash == null)
            {
                _logger.Log(LogType.Info, null, null, "GetObjectDetails response did not contain a hash for path {path}; the upload will continue", filePath.ToString());
                return false;
            }

            IFileInfo fileSystemFileInfo = _fileSystem.CreateFileInfo(filePath);
            if (remoteFileObjectHash.FileSize != fileSystemFileInfo.Length)
            {
                return false;
            }

            using (var fileStream = _fileSystem.FileOpenRead(filePath))
            using (var sha1 = SHA1.Create())
            {
                // The remote file system is lowercase
                var localFileHash = BitConverter.ToString(sha1.ComputeHash(fileStream)).Replace("-", "").ToLowerInvariant();
                if (string.Equals(remoteFileObjectHash.Hash, localFileHash, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
