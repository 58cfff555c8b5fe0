/*
 * Wraps one scanned folder as an IWorkspaceScanFolder. The constructor stores the caller's folder
 * path, item state and operation type, and nothing changes after that. The two getters expose the
 * stored path either in its folder-specific form or as a general FileSystemPath.
 */
using System;
using Autodesk.Common.IO;
using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;
using Autodesk.Extensions;

namespace SyncEngine.Scanning
{
    /// <inheritdoc/>
    internal class WorkspaceScanFolder : IWorkspaceScanFolder
    {
        /// <summary>
        /// Only path state of the object; both path getters read it and throw
        /// InvalidOperationException when it is null instead of returning null.
        /// </summary>
        private readonly FolderPath _folderPath;

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkspaceScanFolder"/> class.
        /// </summary>
        /// <param name="folderPath">The folder path.</param>
        /// <param name="itemState">The workspace scan item state.</param>
        /// <param name="operationType">The operation type.</param>
        public WorkspaceScanFolder(
            FolderPath folderPath,
            IWorkspaceScanResult.ItemState itemState,
            IWorkspaceScanResult.OperationType operationType)
        {
            Check.IsNotNull(folderPath, nameof(folderPath));

            _folderPath = folderPath;
            ItemState = itemState;
            OperationType = operationType;
        }

        /// <inheritdoc />
        public FileSystemPath Path
        {
            get
            {
                if (_folderPath != null)
                {
                    // Casts to FileSystemPath, takes its string form and builds a new
                    // FileSystemPath from it, so each read returns a fresh instance rather than
                    // the stored folder object.
                    return new FileSystemPath((string)(FileSystemPath)_folderPath);
                }

                throw new InvalidOperationException("FileSystemPath is not available.");
            }
        }

        /// <inheritdoc />
        public FolderPath FolderPath
        {
            get
            {
                if (_folderPath != null)
                {
                    return _folderPath;
                }

                throw new InvalidOperationException("FolderPath is not available.");
            }
        }

        /// <inheritdoc />
        public IWorkspaceScanResult.ItemState ItemState { get; }

        /// <inheritdoc />
        public IWorkspaceScanResult.OperationType OperationType { get; }
    }
}
