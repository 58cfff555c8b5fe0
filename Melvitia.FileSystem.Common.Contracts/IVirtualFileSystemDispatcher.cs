using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.FileSystem.Common.Contracts.Currency;
using Melvitia.FileSystem.Common.Contracts.Notifications;
using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;
using IFileSystemObjectExtendedInformation = Melvitia.FileSystem.Common.Contracts.IFileSystemObjectExtendedInformation;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>
    /// What the drive's file system layer asks of the sync engine: the tracked state of items,
    /// and the local changes it queues for syncing.
    /// </summary>
    public interface IVirtualFileSystemDispatcher
    {
        event EventHandler<LockObtainedEventArgs> LockObtained;

        event EventHandler<LockFailureEventArgs> LockFailed;

        event EventHandler<FileEventArgs> FileUpdatedLocally;

        Task<IWorkspaceScanResult> ScanWorkspaceAsync(ExecutionContext executionContext, ScanSource scanSource, FolderPath folderPath, IPathsRequiringScanTracker pathsRequiringScanTracker, CancellationToken cancellationToken);

        Task ApplyWorkspaceScanResultAsync(ExecutionContext executionContext, FolderPath folderPath, IPathsRequiringScanTracker pathsRequiringScanTracker, IWorkspaceScanResult workspaceScanResult);

        bool CheckIfLocalItemIsUnchanged(ExecutionContext executionContext, FileSystemPath path);

        Task<IFileSystemObjectInformation> CreateRemoteFolderAsync(FolderPath parentFolder, FileSystemName folderName, CancellationToken ct);

        string GetAppHandlerUri(FileSystemPath fullFilePath);

        IFileSystemObjectInformation? GetItemByServerId(string serverId);

        Task<IFileSystemObjectInformation> GetItemFromDataAsync(string data, CancellationToken cancellationToken);

        Task<IReadOnlyDictionary<string, IFileSystemObjectInformation>> GetItemsByPermanentIdsAsync(IEnumerable<string> ids, CancellationToken ct);

        IFileSystemObjectInformation? GetLocalItemByFileSystemId(FileSystemId fileSystemId);

        IDictionary<FileSystemPath, IFileSystemObjectExtendedInformation> GetLocallyTrackedFileExtendedInfo(IEnumerable<FileSystemPath> filePaths);

        IFileSystemObjectInformation GetLocallyTrackedFileInfo(IFileSystemPath filePath);

        IFileSystemObjectInformation GetLocallyTrackedFileInfo(FileSystemPath filePath, out FileSystemPath longFilePath);

        IReadOnlyDictionary<FileSystemPath, string> GetPermanentIdsForItems(IEnumerable<FileSystemPath> items);

        Task<IEnumerable<IReferencedItemInfoResult>> GetReferencedItemsAsync(FilePath filePath, CancellationToken ct);

        IFileSystemObjectInformation GetRemoteTrackedFileInfo(FileSystemPath filePath, IFileSystemId expectedId);

        Melvitia.Common.Contracts.TrackedFileInfosResult GetTrackedFileInfos(FileSystemPath filePath, IFileSystemId expectedId);

        Melvitia.Common.Contracts.TrackedFileInfosResult GetTrackedFileInfosForTimestampComparison(FileSystemPath filePath, DateTime diskLastWriteUtc, IFileSystemId expectedId);

        FolderRelativePath GetSubscriptionFolderPath(FileSystemPath targetPath);

        Task<IFileLockInformation> LockFileAsync(ExecutionContext executionContext, FilePath filePath, CancellationToken ct, bool isImplicit = false);

        Task<IFileLockInformation> LockFileAsync(ExecutionContext executionContext, IFileSystemObjectInformation info, CancellationToken ct, bool isImplicit = false);

        Task<IFileLockInformation> UnlockFileAsync(ExecutionContext executionContext, FilePath filePath, CancellationToken ct, bool isImplicit = false);

        Task<IFileLockInformation> UnlockFileAsync(ExecutionContext executionContext, IFileSystemObjectInformation info, CancellationToken ct, bool isImplicit = false);

        IFileLockInformation TryGetServerLockInformation(IFileSystemObjectInformation info);

        void OnFileOpened(FilePath filePath);

        Task DownloadFileToStreamAsync(ExecutionContext executionContext, FilePath filePath, FileSystemId fileSystemId, System.IO.Stream outputStream, bool isFileOpen, CancellationToken ct);

        void QueueCheckFileStatusAndDownloadOrFree(FilePath filePath);

        void QueueCreateFile(ExecutionContext executionContext, FilePath filePath, IFileSystemId fileId);

        void QueueCreateFolder(ExecutionContext executionContext, FolderPath parentFolder, FileSystemName folderName, IFileSystemId fileId);

        void QueueDeleteFile(FilePath filePath);

        void QueueDeleteFolder(FolderPath folderPath);

        void QueueMoveFileTo(ExecutionContext executionContext, FilePath sourceFilePath, FilePath targetFilePath);

        void QueueMoveFolderTo(ExecutionContext executionContext, FolderPath sourceFolderPath, FolderPath targetFolderPath);

        void QueueUpdateFile(ExecutionContext executionContext, FilePath filePath);

        bool ShouldAllowMove(IFileSystemPath fullPath);
    }
}
