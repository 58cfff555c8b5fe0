/*
 * Wraps one scanned file as an IWorkspaceScanFile. The constructor stores the caller's file path,
 * item state and operation type, and nothing changes after that. The two getters expose the stored
 * path either in its file-specific form or as a general FileSystemPath.
 */
using System;
using Autodesk.Common.IO;
using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;
using Autodesk.Extensions;

namespace SyncEngine.Scanning
{
    /// <inheritdoc/>
    internal class WorkspaceScanFile : IWorkspaceScanFile
    {
        /// <summary>
        /// Only path state of the object; both path getters read it and throw
        /// InvalidOperationException when it is null.
        /// </summary>
        private readonly FilePath _filePath;

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkspaceScanFile"/> class.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="itemState">The workspace scan item state.</param>
        /// <param name="operationType">The operation type.</param>
        public WorkspaceScanFile(
            FilePath filePath,
            IWorkspaceScanResult.ItemState itemState,
            IWorkspaceScanResult.OperationType operationType)
        {
            Check.IsNotNull(filePath, nameof(filePath));

            _filePath = filePath;
            ItemState = itemState;
            OperationType = operationType;
        }

        /// <inheritdoc />
        public FileSystemPath Path
        {
            get
            {
                if (_filePath != null)
                {
                    // Casts to FileSystemPath, takes its string form and builds a new
                    // FileSystemPath from it, so each read returns a fresh instance rather than
                    // the stored object.
                    return new FileSystemPath((string)(FileSystemPath)_filePath);
                }

                throw new InvalidOperationException("FileSystemPath is not available.");
            }
        }

        /// <inheritdoc />
        public FilePath FilePath
        {
            get
            {
                if (_filePath != null)
                {
                    return _filePath;
                }

                throw new InvalidOperationException("FilePath is not available.");
            }
        }

        /// <inheritdoc />
        public IWorkspaceScanResult.ItemState ItemState { get; }

        /// <inheritdoc />
        public IWorkspaceScanResult.OperationType OperationType { get; }
    }
}
