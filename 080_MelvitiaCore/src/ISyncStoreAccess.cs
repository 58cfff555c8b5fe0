using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Autodesk.Common;
using Autodesk.Common.IO;

using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

using SyncEngine;
using SyncEngine.Model;
using SyncEngine.Model.Store;

using SEModel = SyncEngine.Model;
using SyncOperations = SyncEngine.SyncOperations;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.Core
{
    /// <summary>
    /// Store-level access for one subscription: path and id lookups, local and remote state
    /// updates, and downloads, all scoped to the subscription folder.
    /// </summary>
    internal interface ISyncStoreAccess
    {
        /// <summary>
        /// Root of the subscription, and the base the relative paths passed to this interface are
        /// taken from.
        /// </summary>
        IFolderRelativePath SubscriptionPath { get; }

        IFileSystemId SubscriptionFolderId { get; }
        /// <summary>
        /// The underlying store these operations read and write.
        /// </summary>
        ISyncStore Store { get; }

        /// <summary>
        /// Looks up the id recorded on the shared (cloud) side for a file path.
        /// </summary>
        FileSystemId FindSharedFileSystemId(FileRelativePath relativePath);

        FileSystemId FindSharedFileSystemId(FolderRelativePath relativePath);

        /// <summary>
        /// Looks up the id recorded on the local side, which can differ from the shared one for the
        /// same path.
        /// </summary>
        FileSystemId FindLocalFileSystemId(FileRelativePath relativePath);

        FileSystemId FindLocalFileSystemId(FolderRelativePath relativePath);

        IFileSystemObjectInformation GetFileSystemObjectInformation(RelativePath relativePath);

        /// <summary>
        /// Batch form of the single-path lookup, keyed by the requested paths.
        /// </summary>
        IReadOnlyDictionary<IRelativePath, IFileSystemObjectInformation> GetFileSystemObjectsInformation(IEnumerable<IRelativePath> paths);

        (IFileSystemObjectInformation Remote, IFileSystemObjectInformation Local) GetTrackedFileInfosForTimestampComparison(RelativePath relativePath, DateTime diskLastWriteUtc, IFileSystemId expectedId);

        (IFileSystemObjectInformation Remote, IFileSystemObjectInformation Local) GetTrackedFileInfos(RelativePath relativePath, IFileSystemId expectedId);

        /// <summary>
        /// Takes an expected id, so a caller can compare the object at the path against the one it
        /// expects.
        /// </summary>
        IFileSystemObjectInformation GetRemoteFileSystemObjectInformation(RelativePath relativePath, IFileSystemId expectedId);

        RelativePath FindRelativePathById(FileSystemId id);

        /// <summary>
        /// Takes a store reader the caller has already locked, so the lookup runs inside the
        /// caller's lock rather than taking its own.
        /// </summary>
        IReadOnlyDictionary<SyncObjectId, RelativePath> FindLocalRelativePathsById(IEnumerable<FileSystemId> ids, ISyncStoreReader lockedStore);

        SyncFile FindSharedFileById(FileSystemId id);

        /// <summary>
        /// Batch form of the id-to-path lookup, keyed by the requested ids.
        /// </summary>
        IReadOnlyDictionary<IFileSystemId, RelativePath> FindRelativePathsById(IEnumerable<IFileSystemId> lookupIds);

        /// <summary>
        /// Writes the content into the caller's stream; the caller owns the stream and disposes it.
        /// </summary>
        Task DownloadAsync(ExecutionContext executionContext, FileRelativePath filePath, Stream outputStream, CancellationToken ct);

        Task DownloadAsync(ExecutionContext executionContext, FileSystemId fileSystemId, Stream outputStream, CancellationToken ct);

        /// <summary>
        /// The flag tells whether the response covers the whole tree or only changes since the last
        /// sync.
        /// </summary>
        SyncStoreAccess.AddRemoteSyncResult AddRemoteSync(ISyncResponse syncResponse, bool isFullSync);

        void AddLocalFolder(ExecutionContext executionContext, FolderRelativePath parentFolder, FileSystemName folderName, IFileSystemId fileId);

        void MoveOrRenameLocalFolder(ExecutionContext executionContext, FolderRelativePath oldFolderPath, FolderRelativePath newFolderPath);

        /// <summary>
        /// The boolean result tells whether an undelete happened; the metadata is applied only in
        /// that case.
        /// </summary>
        bool TryUndeleteLocalFolderAndUpdate(IFolderRelativePath folderPath, ISyncFolder syncFolder, DateTime lastModifiedDate);

        bool TryUndeleteLocalFileAndUpdate(IFileRelativePath filePath, ISyncFile syncFile, long fileSize, DateTime lastModifiedDate);

        void AddLocalFile(ExecutionContext executionContext, FileRelativePath filePath, long fileSize, DateTime lastModifiedDate, DateTime createdAt, IFileSystemId fileId);

        void UpdateLocalFile(ExecutionContext executionContext, FileRelativePath filePath, long fileSize, DateTime lastModifiedDate);

        void MoveOrRenameLocalFile(ExecutionContext executionContext, FileRelativePath oldFilePath, FileRelativePath newFilePath);

        /// <summary>
        ///     Checks internal file locations for any differences that have occurred since the last push to group. 
        /// </summary>
        /// <returns><c>True</c> if there are no changes since the last push to group, <c>False</c> if there are any changes.</returns>
        bool CheckIfLocalItemIsUnchanged(ExecutionContext executionContext, RelativePath path);

        /// <summary>
        /// Returns the removed store entry to the caller.
        /// </summary>
        ISyncFile DeleteLocalFile(IFileRelativePath filePath);

        ISyncFolder DeleteLocalFolder(IFolderRelativePath folderPath);

        /// <summary>
        /// The lookup maps a local object id to its remote id, so references can be rewritten while
        /// the change is applied.
        /// </summary>
        SyncStoreAccess.ApplyResult ApplyFileOperatedOnFromLocal(DiffRecord diffRecord, IRemoteFile remoteFile,
            Func<SyncObjectId, SyncObjectId> lookupRemoteUniqueId);

        /// <summary>
        /// Gets the folder and hash from before the operation, so the change is applied against
        /// that baseline.
        /// </summary>
        SyncStoreAccess.ApplyResult ApplyFolderOperatedOnFromLocal(SyncFolder originalSyncFolder, ObjectHash originalHash, IRemoteFolder remoteFolder, Func<SyncObjectId, SyncObjectId> lookupRemoteUniqueId);

        void ApplyFileDeletedFromLocal(SyncObjectId id);

        void ApplyFolderDeletedFromLocal(SyncObjectId id);

        /// <summary>
        /// Works out what differs between the local and shared trees.
        /// </summary>
        SyncOperations.ISyncTreesResponse CalculateChanges();

        /// <summary>
        ///     Only updates the local store state (both content db and trees) to use the given files, folders, and ID's.
        /// </summary>
        /// <remarks>
        ///     This method is to be used sparingly. Most state updates should use <see cref="UpdateLocalAndSharedState"/> which ensures
        ///     that the local and shared stores are kept in sync. This serves the same purpose as <see cref="UpdateSharedState"/>
        ///     
        ///     <b>NOTE:</b> It is assumed that the store is locked and opened. This method will dispose the given store.
        /// </remarks>
        void UpdateLocalState
        (
            IReadOnlyCollection<SyncFile> currentFiles, IReadOnlyCollection<SyncObjectId> deletedFiles,
            IReadOnlyCollection<SyncFolder> currentFolders, IReadOnlyCollection<SyncObjectId> deletedFolders, ISyncStoreActions store,
            [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "");

        /// <summary>
        ///     Updates the retrieved content and trees for the local and shared content stores with the given files,
        ///     folders, and IDs in the current workspace.
        /// </summary>
        /// <returns>Final local and shared hashes respectively after updating their respective states.</returns>
        /// <remarks>
        ///     Since the stores are being actively updated with the given data, no additional files/folders need to
        ///     be retrieved from the cloud.
        /// </remarks>
        (ObjectHash localHash, ObjectHash sharedHash) UpdateLocalAndSharedState
        (
            IReadOnlyCollection<SyncFile> currentFiles, IReadOnlyCollection<SyncObjectId> deletedFiles,
            IReadOnlyCollection<SyncFolder> currentFolders, IReadOnlyCollection<SyncObjectId> deletedFolders,
            ISyncStoreActions store,
            [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "");

        /// <summary>
        ///     Only updates the shared store state (both content db and trees) to use the given files, folder, and ID's.
        ///     
        ///     This is intended to be used when pushing to group.
        /// </summary>
        /// <remarks>
        ///     This method is to be used sparingly. Most state updates should use <see cref="UpdateLocalAndSharedState"/> which ensures
        ///     that the local and shared stores are kept in sync. This serves the same purpose as <see cref="UpdateLocalState"/>
        ///     
        ///     <b>NOTE:</b> It is assumed that the store is locked and opened.
        /// </remarks>
        void UpdateSharedState
        (
            List<SyncFile> currentFiles, List<SyncObjectId> deletedFiles,
            List<SyncFolder> currentFolders, List<SyncObjectId> deletedFolders,
            string lastCommitHash,
            [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "");
    }
}
