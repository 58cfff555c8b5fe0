/*
 * Reads and updates a sync store that keeps three commit pointers: a local commit for what is on
 * disk, a shared commit for the last agreed state, and a remote commit kept together with a server
 * sync token. Each read takes a read lock, picks the commit hash it needs, and looks items up by
 * path or id through the sync operations service; found paths get the subscription path put in
 * front. Each write takes an exclusive lock for the whole change. It builds a
 * CreateUpdatedTreeRequest from the changed and deleted items, gets a new tree hash, writes a
 * commit that links the previous commit to that tree, and moves the matching pointer. Server
 * responses feed the remote commit and local disk events feed the local commit; reconciled
 * operations touch several pointers in turn. CalculateChanges compares all three trees.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities;
using Melvitia.Core.Exceptions;
using Melvitia.Core.Utils;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;
using SyncEngine;
using SyncEngine.Exceptions;
using SyncEngine.Model;
using SyncEngine.Model.Store;
using static SyncEngine.SyncOperations;

namespace Melvitia.Core
{
    internal sealed partial class SyncStoreAccess : ISyncStoreAccess
    {
        /// <summary>
        /// Backing store. Most public methods take their own read or write lock from it and release
        /// it before they return; FindLocalRelativePathsById, UpdateLocalState and
        /// UpdateLocalAndSharedState instead work on a lock the caller already holds.
        /// </summary>
        private readonly ISyncStore _store;
        /// <summary>
        /// Used only to stream file content in DownloadAsync; all metadata comes from the store,
        /// not from this service.
        /// </summary>
        private readonly IRemoteFileSystem _remoteFileSystem;
        /// <summary>
        /// Does the tree work against a given commit hash: path and id lookups, building full or
        /// updated trees, loading a folder's tree and comparing the three trees in
        /// CalculateChanges.
        /// </summary>
        private readonly ISyncOperations _syncOperations;
        private readonly ILogger _logger;
        /// <summary>
        /// Builds sync files from remote items and rebuilt files or folders during undelete; remote
        /// folders are turned into SyncFolder objects directly rather than through this factory.
        /// </summary>
        private readonly ISyncObjectFactory _syncObjectFactory;

        /// <summary>
        /// The path relative to the appstore root that represents the root of the sync store.
        /// </summary>
        public IFolderRelativePath SubscriptionPath { get; }

        /// <summary>
        /// Kept exactly as passed to the constructor and exposed read-only; nothing else in this
        /// class reads it.
        /// </summary>
        public IFileSystemId SubscriptionFolderId { get; }

        /// <summary>
        /// The collaborators are null-checked but the two subscription values are stored as passed.
        /// SubscriptionPath must be non-null before any path lookup, because TryLookupItems joins
        /// its value onto every found path.
        /// </summary>
        public SyncStoreAccess(
            IRemoteFileSystem remoteFileSystem,
            IFolderRelativePath subscriptionPath,
            IFileSystemId subscriptionFolderId,
            ISyncStore store,
            ISyncOperations syncOperations,
            ISyncObjectFactory syncObjectFactory,
            ILogger logger)
        {
            remoteFileSystem.IsNotNull(nameof(remoteFileSystem));
            store.IsNotNull(nameof(store));
            syncOperations.IsNotNull(nameof(syncOperations));
            syncObjectFactory.IsNotNull(nameof(syncObjectFactory));
            logger.IsNotNull(nameof(logger));

            SubscriptionPath = subscriptionPath;
            SubscriptionFolderId = subscriptionFolderId;
            _store = store;
            _remoteFileSystem = remoteFileSystem;
            _syncOperations = syncOperations;
            _syncObjectFactory = syncObjectFactory;
            // Wraps the logger in a context named after the class, so the trace written when an
            // undelete is refused carries that context.
            _logger = logger.CreateContextLogger(new[] { "SyncStoreAccess" }, null);
        }

        /// <summary>
        /// Exposes the store so callers can take a lock themselves and pass it to the methods that
        /// accept an already locked store.
        /// </summary>
        public ISyncStore Store => _store;

        /// <summary>
        /// Resolves a file path against the shared commit; the SyncFile type argument means a
        /// folder at the same path does not count as a match.
        /// </summary>
        public FileSystemId FindSharedFileSystemId(FileRelativePath relativePath)
        {
            return FindSharedFileSystemId<SyncFile>(relativePath);
        }

        /// <summary>
        /// Folder form of the shared lookup; the SyncFolder type argument means a file at the path
        /// does not count as a match.
        /// </summary>
        public FileSystemId FindSharedFileSystemId(FolderRelativePath relativePath)
        {
            return FindSharedFileSystemId<SyncFolder>(relativePath);
        }

        /// <summary>
        /// Passes the shared-tree path lookup to FindFileSystemId as a delegate, so the local
        /// variant below can reuse the same routine with a different lookup.
        /// </summary>
        private FileSystemId FindSharedFileSystemId<T>(RelativePath relativePath)
            where T : SyncObject
        {
            return FindFileSystemId<T>(relativePath, TryLookupSharedFileOrFolder<T>);
        }

        public FileSystemId FindLocalFileSystemId(FileRelativePath relativePath)
        {
            return FindLocalFileSystemId<SyncFile>(relativePath);
        }

        public FileSystemId FindLocalFileSystemId(FolderRelativePath relativePath)
        {
            return FindLocalFileSystemId<SyncFolder>(relativePath);
        }

        /// <summary>
        /// Same as the shared variant, except the delegate reads the local commit, which holds disk
        /// changes not yet agreed with the server.
        /// </summary>
        private FileSystemId FindLocalFileSystemId<T>(RelativePath relativePath)
            where T : SyncObject
        {
            return FindFileSystemId<T>(relativePath, TryLookupLocalFileOrFolder<T>);
        }

        /// <summary>
        /// Single-path form of the batch lookup below; it returns null when the path is missing
        /// from the local tree or resolves to something other than a file or folder.
        /// </summary>
        public IFileSystemObjectInformation GetFileSystemObjectInformation(RelativePath relativePath)
        {
            return GetFileSystemObjectsInformation(new[] { relativePath })
                .Values.FirstOrDefault();
        }

        /// <summary>
        /// Looks every path up in the local commit under one read lock, then turns each hit into
        /// file system information after the lock has been released.
        /// </summary>
        public IReadOnlyDictionary<IRelativePath, IFileSystemObjectInformation> GetFileSystemObjectsInformation(
            IEnumerable<IRelativePath> paths)
        {
            // An empty input returns the shared empty dictionary without locking. Paths that are
            // not found are simply missing from the result rather than mapped to null. Note that
            // the sequence is enumerated here and again during the lookup.
            if (!paths.Any())
            {
                return ImmutableDictionary<IRelativePath, IFileSystemObjectInformation>.Empty;
            }

            IReadOnlyDictionary<IRelativePath, TryLookupItemsResult> tryLookupLocalItems;
            // The lock only covers the store lookup; building the info objects afterwards needs
            // nothing but the returned objects.
            using (ISyncStoreReader storeReader = _store.LockStoreForRead(nameof(GetFileSystemObjectsInformation)))
            {
                tryLookupLocalItems = TryLookupLocalItems(storeReader, paths);
            }

            var output = new Dictionary<IRelativePath, IFileSystemObjectInformation>();
            foreach (KeyValuePair<IRelativePath, TryLookupItemsResult> kvp in tryLookupLocalItems)
            {
                TryLookupItemsResult result = kvp.Value;
                ISyncObject syncObject = result.SyncObject;
                // An object that is neither SyncFile nor SyncFolder is skipped, so the output can
                // hold fewer entries than the lookup returned.
                if (syncObject is SyncFile file)
                {
                    // The found path already includes the subscription prefix added by
                    // TryLookupItems, so the info carries the full path relative to the app store
                    // root.
                    output[kvp.Key] = file.ToFileSystemInfo(result.FoundPath);
                }
                else if (syncObject is SyncFolder folder)
                {
                    // Folders take the string value of the found path, while files take the path
                    // object itself.
                    output[kvp.Key] = folder.ToFileSystemInfo(result.FoundPath.Value);
                }
            }

            return output;
        }

        /// <summary>
        /// Gets the tracked file infos for timestamp comparisons.
        /// </summary>
        /// <param name="diskLastWriteUtc">
        /// The last known write time from the filesystem. Initial implementation uses std.io to get last write time directly from filesystem.
        /// This could also supported a strategy pattern such as using System.IO, Long Path C++ DLL, or C# wrapper for the DLL by implementing disk item last write time
        /// as a function parameter.
        /// </param>
        /// <param name="expectedId">
        /// The expected file system Id. Will not return, and will exclude have changed, if the encountered file has a different file system Id.
        /// This avoids having to deal with making sure the returned file is also the same file system Id.
        /// </param>
        public (IFileSystemObjectInformation Remote, IFileSystemObjectInformation Local) GetTrackedFileInfosForTimestampComparison(
            RelativePath relativePath,
            DateTime diskLastWriteUtc,
            IFileSystemId expectedId)
        {
            // Both tree lookups share one read lock, so the remote and local answers come from the
            // same store state.
            using (ISyncStoreReader storeReader = _store.LockStoreForRead(nameof(GetTrackedFileInfosForTimestampComparison)))
            {
                // Looks the path up in the remote tree. The result is null when the path is
                // missing, is a folder, or has an id that does not share identity with expectedId.
                IFileSystemObjectInformation remoteInfo = LookupFileWithMatchingIdentity(storeReader, GetRemoteCommitHash(storeReader), relativePath, expectedId);

                // Compare timestamps to determine the actual hydration state
                if (remoteInfo == null || diskLastWriteUtc == remoteInfo.ModifiedAt.UtcDateTime)
                {
                    // No remote item, or timestamps match remote tree — item is hydrated.
                    // Return null for local info since it is unnecessary in this case.
                    return (remoteInfo, null);
                }

                // Timestamps differ from remote tree — item is dehydrated.
                // Return remote metadata for size and filesystem ID, local info for timestamps.
                IFileSystemObjectInformation localInfo = LookupLocalFileWithMatchingIdentity(storeReader, relativePath, expectedId);
                // Example: the remote tree says 10:00 UTC and the disk says 10:05 UTC, so the
                // local tree is also read and both infos are returned. The local one is still null
                // if the local tree has no file at that path with a matching identity.
                return (remoteInfo, localInfo);
            }
        }

        /// <summary>
        /// Local file system details.
        /// </summary>
        /// <param name="expectedId">
        /// The expected file system Id. Will not return, and will exclude have changed, if the encountered file has a different file system Id.
        /// This avoids having to deal with making sure the returned file is also the same file system Id.
        /// </param>
        public (IFileSystemObjectInformation Remote, IFileSystemObjectInformation Local) GetTrackedFileInfos(
            RelativePath relativePath,
            IFileSystemId expectedId)
        {
            // Both lookups run under one read lock, so they see the same state of the store.
            using (ISyncStoreReader storeReader = _store.LockStoreForRead(nameof(GetTrackedFileInfos)))
            {
                // Unlike the timestamp variant, the local tree is always read once the remote file
                // matches.
                IFileSystemObjectInformation remoteInfo = LookupFileWithMatchingIdentity(storeReader, GetRemoteCommitHash(storeReader), relativePath, expectedId);
                if (remoteInfo == null)
                {
                    // A missing or mismatched remote file returns (null, null) even when the local
                    // tree holds the file.
                    return (null, null);
                }

                IFileSystemObjectInformation localInfo = LookupLocalFileWithMatchingIdentity(storeReader, relativePath, expectedId);
                // The local info can be null on its own, for example when the file was renamed
                // locally or its identity changed.
                return (remoteInfo, localInfo);
            }
        }

        /// <summary>
        /// Gets the tracked file info representing the state of the folder or file on the server as indicated by the calculation hash.
        /// </summary>
        /// <param name="expectedId">
        /// The expected file system Id. Will not return, and will exclude have changed, if the encountered file has a different file system Id.
        /// This avoids having to deal with making sure the returned file is also the same file system Id.
        /// </param>
        public IFileSystemObjectInformation GetRemoteFileSystemObjectInformation(
            RelativePath relativePath,
            IFileSystemId expectedId)
        {
            using (ISyncStoreReader storeReader = _store.LockStoreForRead(nameof(GetRemoteFileSystemObjectInformation)))
            {
                // Reads only the remote tree and applies the same identity filter as the
                // tracked-info methods.
                return LookupFileWithMatchingIdentity(storeReader, GetRemoteCommitHash(storeReader), relativePath, expectedId);
            }
        }

        /// <summary>
        /// Shared by all the tracked-info lookups. The SyncFile type argument turns a folder at the
        /// path into null, and the identity check is left to HasSameIdentityAs on the found id.
        /// </summary>
        private IFileSystemObjectInformation LookupFileWithMatchingIdentity(
            ISyncStoreReader storeReader,
            IObjectHash commitHash,
            RelativePath relativePath,
            IFileSystemId expectedId)
        {
            IFileSystemObjectInformation fileInfo = TryLookupFileOrFolder<SyncFile>(
                    storeReader,
                    commitHash,
                    relativePath,
                    out RelativePath foundPath)
                ?.ToFileSystemInfo(foundPath);

            // Checking identity, not just the path, means a different file that has since taken
            // over the path is reported as absent rather than as this file.
            if (fileInfo == null || !fileInfo.FileId.HasSameIdentityAs(expectedId))
            {
                return null;
            }

            return fileInfo;
        }

        private IFileSystemObjectInformation LookupLocalFileWithMatchingIdentity(
            ISyncStoreReader storeReader,
            RelativePath relativePath,
            IFileSystemId expectedId)
        {
            // Same identity-checked lookup, pointed at the local commit instead of the remote one.
            return LookupFileWithMatchingIdentity(storeReader, GetLocalCommitHash(storeReader), relativePath, expectedId);
        }

        public RelativePath FindRelativePathById(FileSystemId id)
        {
            using (ISyncStoreReader storeReader = _store.LockStoreForRead(nameof(FindRelativePathById)))
            {
                // Ignore the local state, this was triggering unnecessary metadata updates after undelete operations.
                IObjectHash sharedCommitHash = GetSharedCommitHash(storeReader);
                // Returns null when the shared tree has no object with this id.
                return FindRelativePathByIdImpl(id, storeReader, sharedCommitHash);
            }
        }

        /// <summary>
        /// Takes no lock of its own: the caller must already hold one and pass it in, so this can
        /// run inside a larger locked operation. It uses LookupObjectIdsByHash against the local
        /// commit, not the server-style lookup. The result is keyed by SyncObjectId, and ids that
        /// are not found are simply missing.
        /// </summary>
        public IReadOnlyDictionary<SyncObjectId, RelativePath> FindLocalRelativePathsById(
            IEnumerable<FileSystemId> ids,
            ISyncStoreReader lockedStore)
        {
            IObjectHash localCommitHash = GetLocalCommitHash(lockedStore);
            // Only the UniqueId part of each id is used for the lookup; any metadata on the id is
            // ignored.
            IEnumerable<SyncObjectId> lookupIds = ids.Select(x => x.UniqueId);

            return _syncOperations.LookupObjectIdsByHash(lookupIds, localCommitHash.Value, lockedStore);
        }

        /// <summary>
        /// Wraps the single id in an array for the batch lookup and turns a miss into null.
        /// </summary>
        private RelativePath FindRelativePathByIdImpl(FileSystemId id, ISyncStoreReader storeReader, IObjectHash commitHash)
        {
            var innerId = id.UniqueId;
            if (!_syncOperations.LookupObjectIdsByServer(new[] { innerId }, commitHash.Value, storeReader).TryGetValue(
                    innerId,
                    out RelativePath relativePath))
            {
                return null;
            }

            return relativePath;
        }

        /// <summary>
        /// Returns null when the id is not in the shared tree or belongs to a folder.
        /// </summary>
        public SyncFile FindSharedFileById(FileSystemId id)
        {
            var innerId = id.UniqueId;
            IReadOnlyDictionary<SyncObjectId, ISyncObject> syncFilesList;
            using (ISyncStoreReader storeReader = _store.LockStoreForRead(nameof(FindSharedFileById)))
            {
                // Ignore the local state, this was triggering unnecessary metadata updates after undelete operations.
                IObjectHash sharedCommitHash = GetSharedCommitHash(storeReader);
                // Only the store lookup runs under the lock; the type check below works on the
                // returned objects.
                syncFilesList = _syncOperations.LookupObjectsById(new[] { innerId }, sharedCommitHash.Value, storeReader);
            }

            if (syncFilesList.TryGetValue(innerId, out ISyncObject syncFile) && syncFile is SyncFile item)
            {
                return item;
            }

            return null;
        }

        /// <summary>
        /// The result has exactly one key for each distinct input id, including ids that were not
        /// found.
        /// </summary>
        public IReadOnlyDictionary<IFileSystemId, RelativePath> FindRelativePathsById(IEnumerable<IFileSystemId> lookupIds)
        {
            // An empty input returns without taking a lock. The sequence is enumerated several
            // times below, so it should be stable.
            if (!lookupIds.Any())
            {
                return ImmutableDictionary<IFileSystemId, RelativePath>.Empty;
            }

            IReadOnlyDictionary<SyncObjectId, RelativePath> relativePaths;
            using (ISyncStoreReader storeReader = _store.LockStoreForRead(nameof(FindRelativePathsById)))
            {
                // Ignore the local state, this was triggering unnecessary metadata updates after undelete operations.
                IObjectHash sharedCommitHash = GetSharedCommitHash(storeReader);
                // ToArray fixes the id list before it is handed to the lookup inside the lock.
                relativePaths = _syncOperations.LookupObjectIdsByServer(
                    lookupIds.Select(x => x.UniqueId).ToArray(),
                    sharedCommitHash.Value,
                    storeReader);
            }

            // Join lookupIds with relativePaths to make sure the result keeps the same order
            // and contains an entry for every lookupId (with null value when not found)
            return lookupIds.GroupJoin(
                    relativePaths,
                    outer => outer.UniqueId,
                    inner => inner.Key,
                    (i, o) => new KeyValuePair<IFileSystemId, RelativePath>(i, o.FirstOrDefault().Value))
                .ToDictionary(k => k.Key, v => v.Value);
        }

        #region operations from Remote

        /// <summary>
        /// Resolves the path in the shared tree under a read lock. A missing path throws
        /// KeyNotFoundException from LookupFileOrFolder before any download starts, and the lock is
        /// released before the network call.
        /// </summary>
        public Task DownloadAsync(ExecutionContext executionContext, FileRelativePath filePath, Stream outputStream, CancellationToken ct)
        {
            FileSystemId fileSystemId;
            SyncFile file;
            using (ISyncStoreReader storeReader = _store.LockStoreForRead(nameof(DownloadAsync)))
            {
                file = LookupSharedFileOrFolder<SyncFile>(storeReader, filePath, out RelativePath _);
            }

            // The id is built from the shared-tree entry, so the download fetches the server
            // object that the last agreed state refers to.
            fileSystemId = file.ToFileSystemId();

            return DownloadAsync(executionContext, fileSystemId, outputStream, ct);
        }

        public Task DownloadAsync(
            ExecutionContext executionContext,
            FileSystemId fileSystemId,
            Stream outputStream,
            CancellationToken ct)
        {
            // Passes straight through to the remote file system; the caller owns the output stream
            // and its position.
            return _remoteFileSystem.DownloadAsync(executionContext, fileSystemId, outputStream, ct);
        }

        /// <summary>
        /// HadChanges means a new remote commit was written. NoChanges covers both an empty
        /// response with an unchanged token and a response whose resulting tree equals the current
        /// one. StoreEmpty means no remote state exists yet, so nothing was applied.
        /// </summary>
        public enum AddRemoteSyncResult
        {
            HadChanges,
            NoChanges,
            StoreEmpty,
        }

        /// <summary>
        /// The write lock is taken before the try and released by the finally, so reading the
        /// remote state, building the tree and saving the new state happen as one step under the
        /// lock.
        /// </summary>
        public AddRemoteSyncResult AddRemoteSync(ISyncResponse syncResponse, bool isFullSync)
        {
            RemoteState remoteState;
            // If LockStore throws, the try is never entered and nothing needs disposing.
            ISyncStoreActions store = _store.LockStore(nameof(AddRemoteSync));

            // Returns the commit hash the remote state should point to: the unchanged current
            // commit when the tree did not change, otherwise a newly written commit. It reads
            // remoteState, which the try block assigns before the only call; C# requires that
            // variable to be definitely assigned at every call of the local function.
            string UpdateTreeIfNeeded()
            {
                // Get the existing list of files and folders and create an updated structure.
                //  - The above returned structure have parentIds that are unique ids and files and folder being independent of each other.
                //  - In the future if we need to construct a tree, the full resulting contents will need to be walked progressively to build the tree as it has to have
                //    the parent available when building a new sub file or folder
                List<SyncFolder> currentFolders =
                    ConvertFromRemoteItemToSyncItemAndFlatten(syncResponse.CurrentFolders, CreateSyncFolderFromRemoteFolder);

                // Files are built through the factory and folders through the static constructor
                // helper; both lists are first reduced to one entry per remote id.
                List<ISyncFile> currentFiles =
                    ConvertFromRemoteItemToSyncItemAndFlatten<ISyncFile, IRemoteFile>(
                        syncResponse.CurrentFiles,
                        CreateSyncFileFromRemoteFile);

                // deletedFiles and deletedFolders IDs.
                List<SyncObjectId> deletedFolders = syncResponse.DeletedFolders.Select(v => v.UniqueId).ToList();
                // Deletions only need ids, so no deduplication is done and repeated ids are passed
                // through as they are.
                List<SyncObjectId> deletedFiles = syncResponse.DeletedFiles.Select(x => x.UniqueId).ToList();

                // The current remote commit is the base for the incremental update and the parent
                // of any new commit.
                var remoteCommitHash = new ObjectHash(remoteState.Commit);
                string newTreeHash;
                // A full sync rebuilds the tree from the current items alone, so anything not
                // listed is dropped; the deletion lists are not used in this branch.
                if (isFullSync)
                {
                    newTreeHash = _syncOperations.CreateTree(currentFolders, currentFiles, store, "").TreeHash.Value;
                }
                else
                {
                    // An incremental response patches the existing remote tree. It passes the
                    // FilterDateOnlyChanges option, which is handled inside the tree service.
                    var createTreeRequest = new CreateUpdatedTreeRequest(
                        currentFiles,
                        currentFolders,
                        deletedFiles,
                        deletedFolders,
                        new List<CreateUpdatedTreeRequest.Option>
                            { CreateUpdatedTreeRequest.Option.FilterDateOnlyChanges },
                        remoteCommitHash);

                    newTreeHash = _syncOperations.CreateUpdatedTree(createTreeRequest, store).TreeHash.Value;
                }

                // Example: if the rebuilt tree hash equals the tree of the current remote commit,
                // the old commit hash is returned, no commit is written and the caller reports
                // NoChanges.
                SyncStoreCommit commit = store.ReadObject<SyncStoreCommit>(remoteCommitHash);
                if (newTreeHash == commit.Tree)
                {
                    return remoteState.Commit;
                }

                // Update server commit hash points to the new value
                var newCommit = new SyncStoreCommit(
                    "Remote updated with " + nameof(AddRemoteSync) + " of type " + syncResponse.GetType().Name,
                    remoteState.Commit,
                    newTreeHash);
                // The new commit's parent is the previous remote commit, so the remote history
                // stays a chain.
                string writtenCommitHash = store.WriteObject(newCommit);
                return writtenCommitHash;
            }

            try
            {
                // With no remote state there is no tree to apply a delta to; the method returns
                // before writing anything.
                remoteState = store.GetRemoteState();
                if (remoteState == null)
                {
                    // If there is no existing server state then there is nothing to apply a delta on top of.
                    return AddRemoteSyncResult.StoreEmpty;
                }

                /*
                 * Determine remote state to be used when updating the remote store state.
                 * The server will not send a new sync token if there is no change, so a fallback is used to reuse the existing one for those situations.
                 */
                string newSyncToken = syncResponse.ResponseType switch
                {
                    SyncResponseType.Empty => remoteState.SyncToken,
                    SyncResponseType.Adhoc => remoteState.SyncToken,
                    SyncResponseType.Full full => full.SyncToken,
                    SyncResponseType.Incremental incremental => incremental.SyncToken,
                    _ => throw new InvalidOperationException(
                        "Unexpected response type `" + remoteState.GetType().Name + "`"),
                };


                // Short out if this is a no-change response.
                // AdHoc responses only contain changes for the item requested so should always be fit to modify the store state whether or not there were changes.
                if (syncResponse.IsEmpty && remoteState.SyncToken.Equals(newSyncToken, StringComparison.Ordinal))
                {
                    // Only reached when the response has no items and the sync token is unchanged.
                    // An empty response that carries a new token still goes on to save that token,
                    // even if the commit stays the same.
                    return AddRemoteSyncResult.NoChanges;
                }

                // Called only after remoteState has been assigned above, which the local function
                // relies on.
                string newCommitHash = UpdateTreeIfNeeded();

                // The remote state is saved even when the commit did not change, so a newly
                // received sync token is always kept.
                store.SetRemoteState(new RemoteState(newCommitHash, newSyncToken));
                // Example: old commit X and new commit X give NoChanges, even though the token may
                // have moved; X and then Y give HadChanges.
                return newCommitHash.Equals(remoteState.Commit, StringComparison.Ordinal)
                    ? AddRemoteSyncResult.NoChanges
                    : AddRemoteSyncResult.HadChanges;
            }
            finally
            {
                // Disposing releases the write lock on every way out of the try, including the
                // early returns and exceptions.
                store?.Dispose();
            }
        }

        /// <summary>
        /// Copies the remote fields one to one; the sync id comes from the UniqueId part of the
        /// remote id and the provider metadata from its MetaData part.
        /// </summary>
        private ISyncFile CreateSyncFileFromRemoteFile(IRemoteFile f)
        {
            return _syncObjectFactory.CreateSyncFile(
                f.Id.UniqueId,
                f.ParentId.UniqueId,
                f.Id.MetaData,
                f.Name,
                f.FileSize,
                f.Version,
                f.CreatedAt,
                f.ModifiedAt);
        }

        /// <summary>
        /// Folder counterpart of the factory call; it carries no size or version, only identity,
        /// parent, name and timestamps.
        /// </summary>
        private static SyncFolder CreateSyncFolderFromRemoteFolder(IRemoteFolder f)
        {
            return new SyncFolder(
                f.Id.UniqueId,
                f.ParentId.UniqueId,
                f.Id.MetaData,
                f.Name,
                f.CreatedAt,
                f.ModifiedAt);
        }

        /// <summary>
        /// Filters the provided remote items for the latest version of an item and converts it into the sync store representation.
        /// </summary>
        private static List<TSyncType> ConvertFromRemoteItemToSyncItemAndFlatten<TSyncType, TRemoteType>(
            IEnumerable<TRemoteType> remoteItems,
            Func<TRemoteType, TSyncType> funcCreateSyncItemFromRemoteItem)
            where TSyncType : ISyncObject
            where TRemoteType : IRemoteFileSystemItem
        {
            // When the response lists the same id more than once, Last keeps the entry that
            // appears latest in the response, not the one with the highest version. Example: id X
            // listed first as "a.txt" and then as "b.txt" yields only "b.txt". The output follows
            // the order in which each id first appears.
            return remoteItems
                .GroupBy(x => x.Id)
                .Select(x => x.Last())
                .Select(funcCreateSyncItemFromRemoteItem)
                .ToList();
        }

        #endregion  operations from Remote

        #region operations from Local

        /// <summary>
        /// The parent folder must already be in the local tree: LookupLocalFolderId maps an empty
        /// parent path to the root id and throws KeyNotFoundException for a parent that cannot be
        /// found.
        /// </summary>
        public void AddLocalFolder(
            ExecutionContext executionContext,
            FolderRelativePath parentFolder,
            FileSystemName folderName,
            IFileSystemId fileId)
        {
            using ISyncStoreActions storeActions = _store.LockStore(nameof(AddLocalFolder));

            // Read under the same write lock as the parent lookup, so both come from one local
            // state.
            IObjectHash localCommitHash = GetLocalCommitHash(storeActions);
            SyncObjectId id = LookupLocalFolderId(storeActions, parentFolder);

            // Both timestamps are set to the current time; this method receives no disk times.
            var folder = new SyncFolder(fileId.UniqueId, id, fileId.MetaData, folderName.Value, DateTimeOffset.UtcNow, DateTimeOffset.UtcNow);

            ISyncFile[] currentFiles = Array.Empty<ISyncFile>();
            var currentFolders = new List<SyncFolder>(new[] { folder });
            SyncObjectId[] deletedFiles = Array.Empty<SyncObjectId>();
            SyncObjectId[] deletedFolders = Array.Empty<SyncObjectId>();
            var request =
                new CreateUpdatedTreeRequest(currentFiles, currentFolders, deletedFiles, deletedFolders, localCommitHash);
            // The new commit's parent is the local commit read above, and the local pointer moves
            // to it.
            UpdateAndCommitLocalTree(storeActions, request, localCommitHash.Value);
        }

        /// <summary>
        /// Keeps the folder's id, metadata and timestamps and changes only its parent and name, so
        /// the updated tree moves the same object rather than adding a new one.
        /// </summary>
        public void MoveOrRenameLocalFolder(
            ExecutionContext executionContext,
            FolderRelativePath oldFolderPath,
            FolderRelativePath newFolderPath)
        {
            using ISyncStoreActions storeActions = _store.LockStore(nameof(MoveOrRenameLocalFolder));

            // Throws KeyNotFoundException when the old path is not in the local tree, or is a file
            // rather than a folder.
            SyncFolder oldFolder = LookupLocalFileOrFolder<SyncFolder>(
                storeActions,
                oldFolderPath,
                out RelativePath _);
            // The destination's parent must already be tracked locally, otherwise the lookup below
            // throws.
            var parentFolderPath = new FolderRelativePath(newFolderPath.GetParentFolder());
            SyncObjectId parentFolderId = LookupLocalFolderId(storeActions, parentFolderPath);
            // The name is the last segment of the new path, for example "c" for "a/b/c".
            SyncFolder newFolder = new SyncFolder(
                oldFolder.Id,
                parentFolderId,
                oldFolder.ProviderMetadata,
                new FileInfo(newFolderPath).Name,
                oldFolder.CreatedAt,
                oldFolder.ModifiedAt);

            IObjectHash localCommitHash = GetLocalCommitHash(storeActions);

            // does not modify files or folder to remove
            ISyncFile[] currentFiles = Array.Empty<ISyncFile>();
            var currentFolders = new List<SyncFolder>(new[] { newFolder });
            SyncObjectId[] deletedFiles = Array.Empty<SyncObjectId>();
            SyncObjectId[] deletedFolders = Array.Empty<SyncObjectId>();
            var request =
                new CreateUpdatedTreeRequest(currentFiles, currentFolders, deletedFiles, deletedFolders, localCommitHash);
            UpdateAndCommitLocalTree(storeActions, request, localCommitHash.Value);
        }

        public bool TryUndeleteLocalFolderAndUpdate(
            IFolderRelativePath folderPath,
            ISyncFolder syncFolder,
            DateTime lastModifiedDate)
        {
            return TryUndeleteLocalFileOrFolderAndUpdate(
                folderPath,
                syncFolder,
                (existingFolder, parentId) =>
                {
                    // Example: "docs/reports" gives "reports". The factory rebuilds the existing
                    // folder under the parent id it is handed, with this name and the given
                    // modified date.
                    string folderName = new DirectoryInfo(folderPath.Value).Name;
                    return _syncObjectFactory.CreateSyncFolderFromExistingSyncObject(
                        existingFolder,
                        parentId,
                        folderName,
                        lastModifiedDate);
                }
            );
        }

        /// <summary>
        /// File counterpart of folder undelete; the rebuilt file also receives the size reported
        /// from disk.
        /// </summary>
        public bool TryUndeleteLocalFileAndUpdate(
            IFileRelativePath filePath,
            ISyncFile syncFile,
            long fileSize,
            DateTime lastModifiedDate)
        {
            return TryUndeleteLocalFileOrFolderAndUpdate(
                filePath,
                syncFile,
                (existingFile, parentId) =>
                {
                    // The file name is the last segment of the path, taken through FileInfo.
                    string fileName = new FileInfo(filePath.Value).Name;
                    return _syncObjectFactory.CreateSyncFileFromExistingSyncObject(
                        existingFile,
                        parentId,
                        fileName,
                        fileSize,
                        lastModifiedDate);
                }
            );
        }

        /// <summary>
        /// Undeletes the specified object into the store and updates the local tree with the item.
        /// The provided object will have its parent id updated to the signal folder in the folder path.
        /// </summary>
        /// <returns>True if the object was added, false if there was already an object with the same path in the tree.</returns>
        private bool TryUndeleteLocalFileOrFolderAndUpdate<TSyncObject>(
            IRelativePath path,
            TSyncObject syncObject,
            Func<ISyncObject, SyncObjectId, TSyncObject> CreateNewSyncObjectFromObjectAndParentIdFunc)
            where TSyncObject : class, ISyncObject // Not a record so its not cloneable with a modified field
        {
            using ISyncStoreActions storeActions = _store.LockStore(nameof(TryUndeleteLocalFileOrFolderAndUpdate));

            // Get the shared tree hash and the read tree hash
            // Shared represents the last agreed upon state by all devices
            IObjectHash sharedCommitHash = storeActions.GetSharedCommitHash();
            // Read under the same lock as the shared hash, so both describe one store state.
            IObjectHash localCommitHash = GetLocalCommitHash(storeActions);

            // Parent folder of the item being restored; it must exist in the local tree.
            var folderPath = new FolderRelativePath(path.GetParentFolder().Value);

            // Do we can apply this item by the Id?
            // If there is a matching Id in the remote state then we can just restore the item and add it back in.
            TryLookupFileOrFolderById<TSyncObject>(storeActions, sharedCommitHash, syncObject.Id, out TSyncObject remoteSyncObject);

            // Also looks the path up in the shared tree, which finds an item at that path even
            // when its id differs from the one supplied.
            TSyncObject localItem = TryLookupFileOrFolder<TSyncObject>(storeActions, sharedCommitHash, path);
            // Order of preference: the shared object with the same id, then the shared object at
            // the same path, then the object passed in. Example: if the shared tree has the id
            // under an older name, that entry is the base and is renamed by the factory.
            TSyncObject syncObjectToAdjust = remoteSyncObject ?? localItem ?? syncObject;

            // Before doing anything validate that the item doesn't already exist as this will create some weird conflicts
            if (TryLookupFileOrFolderById<TSyncObject>(storeActions, localCommitHash, syncObjectToAdjust.Id)
                || TryLookupLocalFileOrFolder<SyncObject>(storeActions, path) != null)
            {
                // Refused when the local tree already holds the chosen id anywhere, or holds any
                // file or folder at the path, because SyncObject matches both kinds. Nothing is
                // written in that case.
                _logger.Log(
                    LogType.Trace,
                    "Attempt to undelete local file/folder but that file/folder existed already or the id was another name {requestedPath} {id}",
                    path.Value,
                    syncObject.Id);
                return false;
            }

            // If we didn't find the object in the shared tree just undelete it
            // The parent folder must exist to insert the item.
            SyncObjectId parentFolderId = LookupLocalFolderId(storeActions, folderPath);

            // The factory works on the interface type, so the chosen object is passed as
            // ISyncObject.
            ISyncObject existingSyncObject = (syncObjectToAdjust as ISyncObject);
            // The factory puts the object under the current local parent; the result is then split
            // into a one-item file list or folder list for the request.
            var (syncFilesField, syncFoldersField) =
                GetSingleItemAsSyncFilesOrFolders(
                    CreateNewSyncObjectFromObjectAndParentIdFunc(existingSyncObject, parentFolderId));
            // The restore only adds or replaces this one item; no deletions are requested.
            CreateUpdatedTreeRequest request = new CreateUpdatedTreeRequest(
                syncFilesField,
                syncFoldersField,
                Array.Empty<SyncObjectId>(),
                Array.Empty<SyncObjectId>(),
                localCommitHash);

            UpdateAndCommitLocalTree(storeActions, request, localCommitHash.Value);

            return true;
        }

        /// <summary>
        /// A file goes into the first sequence and a folder into the second. An object that
        /// implements neither interface gives two empty sequences, so a request built from them
        /// changes nothing.
        /// </summary>
        private static (IEnumerable<ISyncFile> SyncFilesField, IEnumerable<ISyncFolder> SyncFoldersField)
            GetSingleItemAsSyncFilesOrFolders(ISyncObject syncObject)
        {
            IEnumerable<ISyncFile> filesField =
                (syncObject as ISyncFile) is ISyncFile item ? new[] { item } : Array.Empty<ISyncFile>();
            IEnumerable<ISyncFolder> foldersField =
                (syncObject as ISyncFolder) is ISyncFolder folder ? new[] { folder } : Array.Empty<ISyncFolder>();
            return (
                filesField,
                foldersField
            );
        }

        /// <summary>
        /// Records a file that appeared on disk. If the local tree already has a file at the path,
        /// that entry is updated in place rather than replaced.
        /// </summary>
        public void AddLocalFile(
            ExecutionContext executionContext,
            FileRelativePath filePath,
            long fileSize,
            DateTime lastModifiedDate,
            DateTime createdAt,
            IFileSystemId fileId)
        {
            using ISyncStoreActions storeActions = _store.LockStore(nameof(AddLocalFile));

            var folderPath = new FolderRelativePath(filePath.GetParentFolder());
            // Throws KeyNotFoundException when the parent folder is not tracked locally. The
            // branch that updates an existing file keeps that file's stored ParentId instead of
            // this id.
            SyncObjectId folderId = LookupLocalFolderId(storeActions, folderPath);
            SyncFile file;
            SyncObject syncObject =
                TryLookupLocalFileOrFolder<SyncObject>(storeActions, filePath, out RelativePath _);
            // The lookup accepts both kinds of object, so a folder at the path is found and
            // rejected below.
            if (syncObject != null)
            {
                var syncFile = syncObject as SyncFile;
                if (syncFile != null)
                {
                    // Keeps the id, parent, metadata and name; it takes the new size and both
                    // timestamps and raises the version by one, for example from 4 to 5. The
                    // fileId argument is not used in this branch.
                    file = new SyncFile(
                        syncFile.Id,
                        syncFile.ParentId,
                        syncFile.ProviderMetadata,
                        syncFile.Name,
                        fileSize,
                        syncFile.Version + 1,
                        createdAt,
                        lastModifiedDate);
                }
                else
                {
                    // Thrown before any tree is built, so the local commit stays unchanged.
                    throw new InvalidOperationException(
                        "Attempt to add local file when there is an existing folder of the same name");
                }
            }
            else
            {
                // A newly tracked file starts at version 0 with the id and metadata from fileId,
                // and its name is the last segment of the path.
                file = new SyncFile(
                    fileId.UniqueId,
                    folderId,
                    fileId.MetaData,
                    new FileInfo(filePath).Name,
                    fileSize,
                    0,
                    createdAt,
                    lastModifiedDate);
            }

            IObjectHash localCommitHash = GetLocalCommitHash(storeActions);
            ISyncFile[] currentFiles = { file };
            ISyncFolder[] currentFolders = Array.Empty<ISyncFolder>();
            SyncObjectId[] deletedFiles = Array.Empty<SyncObjectId>();
            SyncObjectId[] deletedFolders = Array.Empty<SyncObjectId>();
            var request = new CreateUpdatedTreeRequest(currentFiles,
                currentFolders,
                deletedFiles,
                deletedFolders,
                localCommitHash);
            UpdateAndCommitLocalTree(storeActions, request, localCommitHash.Value);
        }

        /// <summary>
        /// Throws KeyNotFoundException when the path is not a tracked local file. It keeps id,
        /// metadata and creation time, and takes the new size and modified date.
        /// </summary>
        public void UpdateLocalFile(ExecutionContext executionContext, FileRelativePath filePath, long fileSize, DateTime lastModifiedDate)
        {
            using ISyncStoreActions storeActions = _store.LockStore(nameof(UpdateLocalFile));

            var folderPath = new FolderRelativePath(filePath.GetParentFolder());
            SyncObjectId folderId = LookupLocalFolderId(storeActions, folderPath);
            SyncFile syncFile = LookupLocalFileOrFolder<SyncFile>(storeActions, filePath, out RelativePath _);
            // Parent and name come from the same path that was looked up, so they normally match
            // the stored ones; the version goes up by one, so 2 becomes 3.
            var file = new SyncFile(
                syncFile.Id,
                folderId,
                syncFile.ProviderMetadata,
                new FileInfo(filePath).Name,
                fileSize,
                syncFile.Version + 1,
                syncFile.CreatedAt,
                lastModifiedDate);

            IObjectHash localCommitHash = GetLocalCommitHash(storeActions);

            var currentFiles = new List<SyncFile> { file };
            ISyncFolder[] currentFolders = Array.Empty<ISyncFolder>();
            SyncObjectId[] deletedFiles = Array.Empty<SyncObjectId>();
            SyncObjectId[] deletedFolders = Array.Empty<SyncObjectId>();
            var request =
                new CreateUpdatedTreeRequest(currentFiles, currentFolders, deletedFiles, deletedFolders, localCommitHash);
            UpdateAndCommitLocalTree(storeActions, request, localCommitHash.Value);
        }

        /// <summary>
        /// A move or rename keeps id, size, version and both timestamps and changes only parent and
        /// name. It throws when the old path is not a tracked file or when the new parent is not
        /// tracked.
        /// </summary>
        public void MoveOrRenameLocalFile(
            ExecutionContext executionContext,
            FileRelativePath oldFilePath,
            FileRelativePath newFilePath)
        {
            using ISyncStoreActions storeActions = _store.LockStore(nameof(MoveOrRenameLocalFile));

            SyncFile syncFile = LookupLocalFileOrFolder<SyncFile>(storeActions, oldFilePath, out RelativePath _);
            var folderPath = new FolderRelativePath(newFilePath.GetParentFolder());
            SyncObjectId folderId = LookupLocalFolderId(storeActions, folderPath);
            var file = new SyncFile(
                syncFile.Id,
                folderId,
                syncFile.ProviderMetadata,
                new FileInfo(newFilePath).Name,
                syncFile.Size,
                syncFile.Version,
                syncFile.CreatedAt,
                syncFile.ModifiedAt);

            IObjectHash localCommitHash = GetLocalCommitHash(storeActions);

            // does not modify files or folder to remove
            var currentFiles = new List<SyncFile> { file };
            ISyncFolder[] currentFolders = Array.Empty<ISyncFolder>();
            SyncObjectId[] deletedFiles = Array.Empty<SyncObjectId>();
            SyncObjectId[] deletedFolders = Array.Empty<SyncObjectId>();
            var request =
                new CreateUpdatedTreeRequest(currentFiles, currentFolders, deletedFiles, deletedFolders, localCommitHash);
            UpdateAndCommitLocalTree(storeActions, request, localCommitHash.Value);
        }

        /// <summary>
        /// Compares the local tree with the shared tree at one path, under a single read lock so
        /// both reads see the same state.
        /// </summary>
        public bool CheckIfLocalItemIsUnchanged(ExecutionContext executionContext, RelativePath path)
        {
            // Lock the local store and the remote store
            using ISyncStoreReader storeReader = _store.LockStoreForRead(nameof(CheckIfLocalItemIsUnchanged));
            ISyncObject localSyncObject =
                TryLookupLocalFileOrFolder<SyncObject>(storeReader, path, out RelativePath _);
            // The variable named remoteSyncObject is read from the shared commit, not from the
            // remote commit.
            ISyncObject remoteSyncObject =
                TryLookupSharedFileOrFolder<SyncObject>(storeReader, path, out RelativePath _);

            // If the file/folder doesn't exist locally or remotely it has changed.
            if (localSyncObject == null || remoteSyncObject == null)
            {
                return false;
            }

            // Check to see if there are changes between the two
            bool hasSameParents = localSyncObject.ParentId == remoteSyncObject.ParentId;
            bool hasSameNames = localSyncObject.Name.Equals(remoteSyncObject.Name, StringComparison.Ordinal);
            bool hasSameModifiedAt = localSyncObject.ModifiedAt == remoteSyncObject.ModifiedAt;
            // Size and version are not compared. Example: same parent, same name with ordinal
            // case, same modified time, but a different size still counts as unchanged.
            return hasSameParents && hasSameNames && hasSameModifiedAt;
        }

        /// <summary>
        /// Returns null when no file exists at the path; a folder at that path also yields null.
        /// </summary>
        public ISyncFile DeleteLocalFile(IFileRelativePath filePath)
        {
            return DeleteLocalFileOrFolder<ISyncFile>(filePath);
        }
        /// <summary>
        /// Returns null when no folder exists at the path; a file at that path also yields null.
        /// </summary>
        public ISyncFolder DeleteLocalFolder(IFolderRelativePath folderPath)
        {
            return DeleteLocalFileOrFolder<ISyncFolder>(folderPath);
        }

        /// <summary>
        /// Removes the item from the local tree only. When nothing of the requested kind exists at
        /// the path, no commit is written.
        /// </summary>
        public TSyncObject DeleteLocalFileOrFolder<TSyncObject>(
            IRelativePath path)
            where TSyncObject : class, ISyncObject
        {
            using ISyncStoreActions storeActions =
                _store.LockStore(nameof(DeleteLocalFileOrFolder));
            // The type argument filters by kind, so asking for a file where a folder exists
            // returns null and deletes nothing.
            TSyncObject syncObjectToDelete =
                TryLookupLocalFileOrFolder<TSyncObject>(storeActions, path, out RelativePath _);
            if (syncObjectToDelete == null)
            {
                return default;
            }

            IObjectHash localCommitHash = GetLocalCommitHash(storeActions);

            // Exactly one of the two id lists gets the item's id, depending on whether it is a
            // file or a folder.
            var (syncFileItems, syncFolderItems) = GetSingleItemAsSyncFilesOrFolders(syncObjectToDelete);
            var deletedFiles = syncFileItems.Select(f => f.Id).ToList();
            var deletedFolders = syncFolderItems.Select(f => f.Id).ToList();

            var request = new CreateUpdatedTreeRequest(
                Array.Empty<ISyncFile>(),
                Array.Empty<ISyncFolder>(),
                deletedFiles,
                deletedFolders,
                localCommitHash);
            UpdateAndCommitLocalTree(storeActions, request, localCommitHash.Value);
            // Returns the object as it was before deletion, so the caller can still read its id
            // and metadata.
            return syncObjectToDelete;
        }

        #endregion operations from Local

        #region operations from both local and remote

        /// <summary>
        /// Result of applying a reconciled local operation; InSync is settable, so callers can
        /// change it after the apply methods return it.
        /// </summary>
        public sealed class ApplyResult
        {
            public ApplyResult(bool inSync)
            {
                InSync = inSync;
            }

            public bool InSync { get; set; }
        }

        /// <summary>
        /// Records a local file operation once the server has confirmed it. The local tree gets the
        /// server-shaped file when appropriate, an id patch links the local id to the server id,
        /// and the shared and remote trees both get the server's version of the file. All three
        /// commits move under one write lock.
        /// </summary>
        public ApplyResult ApplyFileOperatedOnFromLocal(
            DiffRecord diffRecord,
            IRemoteFile remoteFile,
            Func<SyncObjectId, SyncObjectId> lookupRemoteUniqueId)
        {
            // Takes identity, parent, name and timestamps from the server but keeps the moved
            // local object's size and version. The cast throws InvalidCastException if the move's
            // object is not a SyncFile.
            SyncFile CreateLocalSyncFileForMove(DiffRecord.Move move)
            {
                var movedFile = (SyncFile)move.Object.SyncObject;
                return new SyncFile(
                    remoteFile.Id.UniqueId,
                    remoteFile.ParentId.UniqueId,
                    remoteFile.Id.MetaData,
                    remoteFile.Name.Value,
                    movedFile.Size,
                    movedFile.Version,
                    remoteFile.CreatedAt,
                    remoteFile.ModifiedAt);
            }

            // Checked before the lock is taken, so a wrong record fails without touching the
            // store.
            if (!diffRecord.IsFileOperation)
            {
                throw new ArgumentOutOfRangeException(nameof(diffRecord), "The supplied Diff Record must be a file operation");
            }

            using ISyncStoreActions storeActions =
                _store.LockStore(nameof(ApplyFileOperatedOnFromLocal));
            // Mirrors the server item exactly; this is what the shared and remote trees record.
            var originalFile = new SyncFile(
                remoteFile.Id.UniqueId,
                remoteFile.ParentId.UniqueId,
                remoteFile.Id.MetaData,
                remoteFile.Name.Value,
                remoteFile.FileSize,
                remoteFile.Version,
                remoteFile.CreatedAt,
                remoteFile.ModifiedAt);

            // Only moves produce a different final file; for any other file operation it is the
            // same object as the server copy.
            var finalFile = diffRecord is DiffRecord.Move move ? CreateLocalSyncFileForMove(move) : originalFile;

            IObjectHash localCommitHash = GetLocalCommitHash(storeActions);

            // Always true when the final file is the server copy. For a move it depends on what
            // Diff reports for size and version. Example: server size 100 at version 2 against a
            // moved file of size 120 gives false.
            var filesMatch = SyncObject.Diff(originalFile, finalFile) == SyncObject.ChangedFields.None;

            bool objectIsUnchanged =
                IsObjectUnchanged(
                    diffRecord.Object.SyncObject,
                    diffRecord.Object.Hash,
                    storeActions,
                    localCommitHash,
                    lookupRemoteUniqueId);

            var files = new List<SyncFile>();
            // If neither check holds, no file is written into the local tree and only the id patch
            // below is applied.
            if (objectIsUnchanged | filesMatch)
            {
                files.Add(finalFile);
            }

            // Maps the diff object's local id to the server id and metadata, so later lookups in
            // the local tree find it under the server identity.
            var idsSet =
                new List<KeyValuePair<SyncObjectId, SyncObjectPatch>>
                {
                    new KeyValuePair<SyncObjectId, SyncObjectPatch>(
                        diffRecord.Object.SyncObject.Id,
                        new SyncObjectPatch(
                            originalFile.Id,
                            originalFile.ProviderMetadata))
                };

            var request =
                new CreateUpdatedTreeRequest(
                    files,
                    Array.Empty<ISyncFolder>(),
                    Array.Empty<SyncObjectId>(),
                    Array.Empty<SyncObjectId>(),
                    idsSet,
                    new List<CreateUpdatedTreeRequest.Option>(),
                    localCommitHash);
            // The local commit goes first, then shared, then remote; each step reads its own
            // pointer right before updating it.
            UpdateAndCommitLocalTree(storeActions, request, localCommitHash.Value);

            IObjectHash sharedCommitHash = GetSharedCommitHash(storeActions);
            var sharedRequest = new CreateUpdatedTreeRequest(
                new[] { originalFile },
                Array.Empty<ISyncFolder>(),
                Array.Empty<SyncObjectId>(),
                Array.Empty<SyncObjectId>(),
                sharedCommitHash);
            UpdateAndCommitSharedTree(storeActions, sharedRequest, sharedCommitHash.Value);

            // The remote commit is read from the remote state, and its update keeps the stored
            // sync token.
            ObjectHash remoteCommitHash = GetRemoteCommitHash(storeActions);
            var remoteRequest = new CreateUpdatedTreeRequest(
                new[] { originalFile },
                Array.Empty<ISyncFolder>(),
                Array.Empty<SyncObjectId>(),
                Array.Empty<SyncObjectId>(),
                remoteCommitHash);
            UpdateAndCommitRemoteTree(storeActions, remoteRequest, remoteCommitHash);

            // InSync reflects only whether the files match, not whether the object was unchanged,
            // so a moved file whose size differs returns false even when it was written to the
            // local tree.
            return new ApplyResult(filesMatch);
        }

        /// <summary>
        /// Looks in the local commit for the tree of the object's parent, using the parent id
        /// mapped through the delegate. It then searches that tree for an entry with the original
        /// content hash and compares names with ==, which is ordinal. It returns false when that
        /// tree cannot be loaded.
        /// </summary>
        private bool IsObjectUnchanged(
            SyncObject originalSyncObject,
            IObjectHash originalHash,
            ISyncStoreReader storeReader,
            IObjectHash localHash,
            Func<SyncObjectId, SyncObjectId> lookupRemoteUniqueId)
        {
            // Or is the is the item referred to by the hash the same and the name the same (meaning the issue is with the parent folder not matching being dirty and no other changes)
            var foundTheSameItem = false;
            SyncObjectId unMappedRemoteParentId = lookupRemoteUniqueId(originalSyncObject.ParentId);
            if (_syncOperations.TryLoadTreeById(unMappedRemoteParentId, localHash.Value, storeReader, out SyncStoreTree tree))
            {
                // Previous Hash should not be the same.
                // Previous items name should be the same
                SyncStoreTree.TreeItem item = tree.GetObjectByHash(originalHash.Value);
                // Example: the parent tree still holds the original hash under the same name, so
                // the object itself is unchanged and any mismatch lies elsewhere.
                foundTheSameItem = item != null && item.Name == originalSyncObject.Name;
            }

            return foundTheSameItem;
        }

        /// <summary>
        /// Folder counterpart of the file apply: the server-shaped folder enters the local tree
        /// only when the object is unchanged, and the id patch is always applied.
        /// </summary>
        public ApplyResult ApplyFolderOperatedOnFromLocal(
            SyncFolder originalSyncFolder,
            ObjectHash originalHash,
            IRemoteFolder remoteFolder,
            Func<SyncObjectId, SyncObjectId> lookupRemoteUniqueId)
        {
            using ISyncStoreActions storeActions =
                _store.LockStore(nameof(ApplyFolderOperatedOnFromLocal));

            // The folder record mirrors the server item and is used for all three trees.
            var folder = new SyncFolder(
                remoteFolder.Id.UniqueId,
                remoteFolder.ParentId.UniqueId,
                remoteFolder.Id.MetaData,
                remoteFolder.Name.Value,
                remoteFolder.CreatedAt,
                remoteFolder.ModifiedAt);

            IObjectHash localCommitHash = GetLocalCommitHash(storeActions);

            bool objectIsUnchanged =
                IsObjectUnchanged(
                    originalSyncFolder,
                    originalHash,
                    storeActions,
                    localCommitHash,
                    lookupRemoteUniqueId);


            var folders = new List<SyncFolder>();
            // Unlike the file variant, there is no field comparison here; the unchanged check
            // alone decides.
            if (objectIsUnchanged)
            {
                folders.Add(folder);
            }

            // Maps the original local folder id to the server id and metadata.
            var idsSet =
                new List<KeyValuePair<SyncObjectId, SyncObjectPatch>>
                {
                    new KeyValuePair<SyncObjectId, SyncObjectPatch>(
                        originalSyncFolder.Id,
                        new SyncObjectPatch(
                            folder.Id,
                            folder.ProviderMetadata))
                };

            var request = new CreateUpdatedTreeRequest(
                Array.Empty<ISyncFile>(),
                folders,
                Array.Empty<SyncObjectId>(),
                Array.Empty<SyncObjectId>(),
                idsSet,
                new List<CreateUpdatedTreeRequest.Option>(),
                localCommitHash);
            UpdateAndCommitLocalTree(storeActions, request, localCommitHash.Value);

            // Do the same to the other commit hashes
            IObjectHash sharedCommitHash = GetSharedCommitHash(storeActions);
            var sharedRequest = new CreateUpdatedTreeRequest(
                Array.Empty<ISyncFile>(),
                new[] { folder },
                Array.Empty<SyncObjectId>(),
                Array.Empty<SyncObjectId>(),
                sharedCommitHash);
            UpdateAndCommitSharedTree(storeActions, sharedRequest, sharedCommitHash.Value);

            ObjectHash remoteCommitHash = GetRemoteCommitHash(storeActions);
            var remoteRequest = new CreateUpdatedTreeRequest(
                Array.Empty<ISyncFile>(),
                new[] { folder },
                Array.Empty<SyncObjectId>(),
                Array.Empty<SyncObjectId>(),
                remoteCommitHash);
            UpdateAndCommitRemoteTree(storeActions, remoteRequest, remoteCommitHash);

            // InSync here equals the unchanged check.
            return new ApplyResult(objectIsUnchanged);
        }

        /// <summary>
        /// Removes a file id from the shared and remote trees; the local tree is left as it is.
        /// </summary>
        public void ApplyFileDeletedFromLocal(SyncObjectId id)
        {
            using ISyncStoreActions storeActions = GetLockStoreOrThrow();

            IObjectHash sharedCommitHash = GetSharedCommitHash(storeActions);

            var sharedRequest = new CreateUpdatedTreeRequest(
                Array.Empty<ISyncFile>(),
                Array.Empty<ISyncFolder>(),
                new List<SyncObjectId> { id },
                Array.Empty<SyncObjectId>(),
                sharedCommitHash);
            UpdateAndCommitSharedTree(storeActions, sharedRequest, sharedCommitHash.Value);

            ObjectHash remoteCommitHash = GetRemoteCommitHash(storeActions);
            var remoteRequest = new CreateUpdatedTreeRequest(
                Array.Empty<ISyncFile>(),
                Array.Empty<ISyncFolder>(),
                new List<SyncObjectId> { id },
                Array.Empty<SyncObjectId>(),
                remoteCommitHash);
            UpdateAndCommitRemoteTree(storeActions, remoteRequest, remoteCommitHash);
        }

        /// <summary>
        /// Turns a shutdown of the underlying database into UnableToAcquireDatabaseLockException so
        /// callers handle a single lock failure type. Only the file-deletion apply uses this
        /// helper.
        /// </summary>
        private ISyncStoreActions GetLockStoreOrThrow()
        {
            try
            {
                return _store.LockStore(nameof(GetLockStoreOrThrow));
            }
            catch (DatabaseShutdownException exception)
            {
                throw new UnableToAcquireDatabaseLockException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Folder counterpart of the deletion apply. It takes the lock directly, so a
        /// DatabaseShutdownException reaches the caller unchanged.
        /// </summary>
        public void ApplyFolderDeletedFromLocal(SyncObjectId id)
        {
            using ISyncStoreActions storeActions =
                _store.LockStore(nameof(ApplyFolderDeletedFromLocal));
            IObjectHash sharedCommitHash = GetSharedCommitHash(storeActions);
            var sharedRequest = new CreateUpdatedTreeRequest(
                Array.Empty<ISyncFile>(),
                Array.Empty<ISyncFolder>(),
                Array.Empty<SyncObjectId>(),
                new List<SyncObjectId> { id },
                sharedCommitHash);
            UpdateAndCommitSharedTree(storeActions, sharedRequest, sharedCommitHash.Value);

            ObjectHash remoteCommitHash = GetRemoteCommitHash(storeActions);
            var remoteRequest = new CreateUpdatedTreeRequest(
                Array.Empty<ISyncFile>(),
                Array.Empty<ISyncFolder>(),
                Array.Empty<SyncObjectId>(),
                new List<SyncObjectId> { id },
                remoteCommitHash);
            UpdateAndCommitRemoteTree(storeActions, remoteRequest, remoteCommitHash);
        }

        #endregion operations from both local and remote

        /// <summary>
        /// Takes a read lock and compares the shared, remote and local trees in one go.
        /// </summary>
        public ISyncTreesResponse CalculateChanges()
        {
            using ISyncStoreReader storeReader = _store.LockStoreForRead(nameof(CalculateChanges));
            return CalculateChanges(storeReader);
        }

        /// <summary>
        /// Wrapped in a performance log, so disposing it records how long the three-way comparison
        /// took.
        /// </summary>
        private ISyncTreesResponse CalculateChanges(ISyncStoreReader storeReader)
        {
            using IPerformanceLog performanceLogger = _logger.CreatePerformanceLog(
                LogType.Info,
                Tags.Telemetry,
                ActivityKind.Internal,
                null,
                "CalculateSyncStoreDelta");
            IObjectHash sharedCommitHash = storeReader.GetSharedCommitHash();

            // Assumes a remote state exists; with none, reading Commit fails before the comparison
            // starts.
            RemoteState remoteState = storeReader.GetRemoteState();
            string remoteCommitHash = remoteState.Commit;

            IObjectHash localCommitHash = storeReader.GetLocalCommitHash();
            // The argument order is shared, remote, local, as the request constructor expects.
            var request = new SyncTreesRequest(sharedCommitHash.Value, remoteCommitHash, localCommitHash.Value);
            return _syncOperations.SyncTrees(request, storeReader);
        }

        /// <summary>
        /// Works on a store the caller has already locked. The caller's member name goes into the
        /// commit message.
        /// </summary>
        public void UpdateLocalState(
            IReadOnlyCollection<SyncFile> currentFiles,
            IReadOnlyCollection<SyncObjectId> deletedFiles,
            IReadOnlyCollection<SyncFolder> currentFolders,
            IReadOnlyCollection<SyncObjectId> deletedFolders,
            ISyncStoreActions store,
            [CallerMemberName] string callerMemberName = "")
        {
            IObjectHash localCommitHash = store.GetLocalCommitHash();
            // Fails before any tree is built when the store has no local commit yet.
            localCommitHash.GetNonNullOrThrow(nameof(localCommitHash), nameof(UpdateLocalState));

            var request = new CreateUpdatedTreeRequest(
                currentFiles,
                currentFolders,
                deletedFiles,
                deletedFolders,
                localCommitHash);
            ICreateUpdatedTreeResponse response = _syncOperations.CreateUpdatedTree(request, store);
            SyncStoreCommit previousCommit = store.ReadObject<SyncStoreCommit>(localCommitHash);
            // Comparing tree hashes avoids writing an empty commit when the changes leave the tree
            // as it was.
            if (new ObjectHash(previousCommit.Tree).Equals(response.TreeHash))
            {
                // Don't create a new commit if the resulting tree and hash are the same
                return;
            }

            // The new commit's parent is the local commit the request was based on.
            var localCommit = new SyncStoreCommit(
                "Local tree updated by " + callerMemberName,
                request.CommitHash.Value,
                response.TreeHash.Value);
            ObjectHash localWrittenCommitHash = store.WriteObject(localCommit);
            store.SetLocalCommitHash(localWrittenCommitHash);
        }

        /// <summary>
        /// Applies the same changes to both the local and shared trees and returns the two new
        /// commit hashes in that order. Unlike UpdateLocalState it writes both commits even when a
        /// tree did not change.
        /// </summary>
        public (ObjectHash, ObjectHash) UpdateLocalAndSharedState(
            IReadOnlyCollection<SyncFile> currentFiles,
            IReadOnlyCollection<SyncObjectId> deletedFiles,
            IReadOnlyCollection<SyncFolder> currentFolders,
            IReadOnlyCollection<SyncObjectId> deletedFolders,
            ISyncStoreActions store,
            [CallerMemberName] string callerMemberName = "")
        {
            IObjectHash localCommitHash = store.GetLocalCommitHash();
            localCommitHash.GetNonNullOrThrow(nameof(localCommitHash), nameof(UpdateLocalAndSharedState));

            var request =
                new CreateUpdatedTreeRequest(currentFiles, currentFolders, deletedFiles, deletedFolders, localCommitHash);

            IObjectHash sharedCommitHash = store.GetSharedCommitHash();
            // Both pointers are checked before either tree is built, so a missing shared commit
            // leaves the local commit untouched.
            sharedCommitHash.GetNonNullOrThrow(nameof(sharedCommitHash), nameof(UpdateLocalAndSharedState));

            var sharedRequest =
                new CreateUpdatedTreeRequest(currentFiles, currentFolders, deletedFiles, deletedFolders, sharedCommitHash);
            ICreateUpdatedTreeResponse localResponse = _syncOperations.CreateUpdatedTree(request, store);
            // Both trees are built before either commit is written.
            ICreateUpdatedTreeResponse sharedResponse = _syncOperations.CreateUpdatedTree(sharedRequest, store);

            // Example: 2 deleted files, 1 deleted folder, 4 current files and no current folders
            // give "(-3 +4)".
            string changes = $"(-{deletedFiles.Count + deletedFolders.Count} +{currentFiles.Count + currentFolders.Count})";

            var localCommit = new SyncStoreCommit(
                "Local tree updated by " + callerMemberName + " " + changes,
                request.CommitHash.Value,
                localResponse.TreeHash.Value);
            ObjectHash localWrittenCommitHash = store.WriteObject(localCommit);
            store.SetLocalCommitHash(localWrittenCommitHash);

            var sharedCommit = new SyncStoreCommit(
                "Shared tree updated by " + callerMemberName + " " + changes,
                sharedRequest.CommitHash.Value,
                sharedResponse.TreeHash.Value);
            ObjectHash sharedWrittenCommitHash = store.WriteObject(sharedCommit);
            store.SetSharedCommitHash(sharedWrittenCommitHash);

            return (localWrittenCommitHash, sharedWrittenCommitHash);
        }

        /// <summary>
        /// The lastCommitHash argument protects against concurrent changes: the shared tree is
        /// updated only if it still points to the commit the caller based its changes on.
        /// </summary>
        public void UpdateSharedState(
            List<SyncFile> currentFiles,
            List<SyncObjectId> deletedFiles,
            List<SyncFolder> currentFolders,
            List<SyncObjectId> deletedFolders,
            string lastCommitHash,
            [CallerMemberName] string callerMemberName = "")
        {
            using ISyncStoreActions storeActions = _store.LockStore(nameof(UpdateSharedState));
            IObjectHash sharedCommitHash = storeActions.GetSharedCommitHash();
            // A shared pointer that has moved since the caller read it throws
            // InvalidDataException, and nothing is written.
            if (!sharedCommitHash.Equals(new ObjectHash(lastCommitHash)))
            {
                throw new InvalidDataException("The shared state did not match the expected shared state");
            }

            var sharedRequest =
                new CreateUpdatedTreeRequest(
                    currentFiles,
                    currentFolders,
                    deletedFiles,
                    deletedFolders,
                    sharedCommitHash);
            ICreateUpdatedTreeResponse sharedResponse =
                _syncOperations.CreateUpdatedTree(sharedRequest, storeActions);

            var sharedCommit = new SyncStoreCommit(
                "Shared tree updated by " + callerMemberName,
                sharedRequest.CommitHash.Value,
                sharedResponse.TreeHash.Value);
            ObjectHash sharedWrittenCommitHash = storeActions.WriteObject(sharedCommit);
            storeActions.SetSharedCommitHash(sharedWrittenCommitHash);
        }

        /// <summary>
        /// Builds the updated tree and writes a commit whose message names the tree and the calling
        /// public method, for example "Local tree updated by AddLocalFile". It does not compare
        /// with the previous tree, so a new commit is written every time.
        /// </summary>
        private ObjectHash UpdateAndCreateCommit(
            ISyncStoreActions store,
            CreateUpdatedTreeRequest request,
            string previousCommitHash,
            string tree,
            [CallerMemberName] string callerMemberName = "")
        {
            ICreateUpdatedTreeResponse response =
                _syncOperations.CreateUpdatedTree(request, store);
            var commit = new SyncStoreCommit(
                tree + " tree updated by " + callerMemberName,
                previousCommitHash,
                response.TreeHash.Value);
            return store.WriteObject(commit);
        }

        /// <summary>
        /// The wrappers forward callerMemberName explicitly, so the commit message names the public
        /// method rather than this helper. Undelete commits show
        /// TryUndeleteLocalFileOrFolderAndUpdate.
        /// </summary>
        private void UpdateAndCommitLocalTree(
            ISyncStoreActions store,
            CreateUpdatedTreeRequest request,
            string previousCommitHash,
            [CallerMemberName] string callerMemberName = "")
        {
            ObjectHash commitHash = UpdateAndCreateCommit(store, request, previousCommitHash, "Local", callerMemberName);
            store.SetLocalCommitHash(commitHash);
        }

        /// <summary>
        /// Same as the local wrapper, but moves the shared pointer.
        /// </summary>
        private void UpdateAndCommitSharedTree(
            ISyncStoreActions store,
            CreateUpdatedTreeRequest request,
            string previousCommitHash,
            [CallerMemberName] string callerMemberName = "")
        {
            ObjectHash commitHash = UpdateAndCreateCommit(store, request, previousCommitHash, "Shared", callerMemberName);
            store.SetSharedCommitHash(commitHash);
        }

        private void UpdateAndCommitRemoteTree(
            ISyncStoreActions store,
            CreateUpdatedTreeRequest request,
            string previousCommitHash,
            [CallerMemberName] string callerMemberName = "")
        {
            ObjectHash commitHash = UpdateAndCreateCommit(store, request, previousCommitHash, "Remote", callerMemberName);
            // Only the commit changes; the stored sync token stays as it was.
            store.SetRemoteStateKeepingSyncToken(commitHash);
        }

        #region get helpers

        /// <summary>
        /// Throwing variant for the local tree: a missing path, or an object of another kind,
        /// raises KeyNotFoundException.
        /// </summary>
        private T LookupLocalFileOrFolder<T>(
            ISyncStoreReader storeReader,
            IRelativePath folderPath,
            out RelativePath foundPath)
            where T : SyncObject
        {
            IObjectHash localCommitHash = GetLocalCommitHash(storeReader);
            return LookupFileOrFolder<T>(storeReader, localCommitHash, folderPath, out foundPath);
        }

        /// <summary>
        /// Convenience overload for callers that do not need the found path.
        /// </summary>
        private T TryLookupLocalFileOrFolder<T>(
            ISyncStoreReader storeReader,
            IRelativePath path)
            where T : class, ISyncObject
        {
            return TryLookupLocalFileOrFolder<T>(storeReader, path, out RelativePath _);
        }

        /// <summary>
        /// Returns null instead of throwing, for callers that handle a missing item themselves.
        /// </summary>
        private T TryLookupLocalFileOrFolder<T>(
            ISyncStoreReader storeReader,
            IRelativePath path,
            out RelativePath foundPath)
            where T : class, ISyncObject
        {
            IObjectHash localCommitHash = GetLocalCommitHash(storeReader);
            return TryLookupFileOrFolder<T>(storeReader, localCommitHash, path, out foundPath);
        }

        /// <summary>
        /// Batch form against the local commit, used by GetFileSystemObjectsInformation.
        /// </summary>
        private IReadOnlyDictionary<IRelativePath, TryLookupItemsResult> TryLookupLocalItems(
            ISyncStoreReader storeReader,
            IEnumerable<IRelativePath> folderPaths)
        {
            IObjectHash localCommitHash = GetLocalCommitHash(storeReader);
            return TryLookupItems(storeReader, localCommitHash, folderPaths);
        }

        /// <summary>
        /// Throwing lookup in the shared tree, used by DownloadAsync.
        /// </summary>
        private T LookupSharedFileOrFolder<T>(
            ISyncStoreReader storeReader,
            IRelativePath folderPath,
            out RelativePath foundPath)
            where T : SyncObject
        {
            IObjectHash sharedCommitHash = GetSharedCommitHash(storeReader);
            return LookupFileOrFolder<T>(storeReader, sharedCommitHash, folderPath, out foundPath);
        }

        private T TryLookupSharedFileOrFolder<T>(
            ISyncStoreReader storeReader,
            IRelativePath folderPath)
            where T : SyncObject
        {
            return TryLookupSharedFileOrFolder<T>(storeReader, folderPath, out RelativePath _);
        }

        /// <summary>
        /// Non-throwing lookup in the shared tree; a miss or an object of another kind gives null.
        /// </summary>
        private T TryLookupSharedFileOrFolder<T>(
            ISyncStoreReader storeReader,
            IRelativePath folderPath,
            out RelativePath foundPath)
            where T : SyncObject
        {
            IObjectHash sharedCommitHash = GetSharedCommitHash(storeReader);
            return TryLookupFileOrFolder<T>(storeReader, sharedCommitHash, folderPath, out foundPath);
        }

        /// <summary>
        /// Turns a null from the try variant into KeyNotFoundException, so a wrong kind of object
        /// at the path also throws.
        /// </summary>
        private T LookupFileOrFolder<T>(
            ISyncStoreReader storeReader,
            IObjectHash commitHash,
            IRelativePath folderPath,
            out RelativePath foundPath)
            where T : SyncObject
        {
            T item = TryLookupFileOrFolder<T>(storeReader, commitHash, folderPath, out foundPath);
            if (item != null)
            {
                return item;
            }

            throw new KeyNotFoundException($"File '{folderPath.Value}' was not found in the sync store.");
        }

        private T TryLookupFileOrFolder<T>(
            ISyncStoreReader storeReader,
            IObjectHash hash,
            IRelativePath path) where T : class, ISyncObject
        {
            return TryLookupFileOrFolder<T>(storeReader, hash, path, out RelativePath _);
        }

        /// <summary>
        /// foundPath is set to an empty path first so it is assigned even on a miss. On a hit of
        /// the wrong kind, foundPath holds the real path while the returned object is null.
        /// </summary>
        private T TryLookupFileOrFolder<T>(
            ISyncStoreReader storeReader,
            IObjectHash commitHash,
            IRelativePath path,
            out RelativePath foundPath) where T : class, ISyncObject
        {
            foundPath = new RelativePath(string.Empty);

            TryLookupItemsResult result = TryLookupItems(
                storeReader,
                commitHash,
                new[] { path }).Values.FirstOrDefault();
            if (result == null)
            {
                return default;
            }

            foundPath = result.FoundPath;
            // The as cast makes a type mismatch look the same as a miss, for example a folder
            // found when T is SyncFile.
            return result.SyncObject as T;
        }

        private bool TryLookupFileOrFolderById<T>(
            ISyncStoreReader storeReader,
            IObjectHash commitHash,
            SyncObjectId objectId) where T : class, ISyncObject
        {
            return TryLookupFileOrFolderById<T>(storeReader, commitHash, objectId, out _);
        }

        /// <summary>
        /// NotNullWhen lets callers use output without a null check after a true result. Objects of
        /// another type count as not found.
        /// </summary>
        private bool TryLookupFileOrFolderById<T>(
            ISyncStoreReader storeReader,
            IObjectHash commitHash,
            SyncObjectId objectId,
            [NotNullWhen(true)]
            out T output) where T : class, ISyncObject
        {
            IReadOnlyDictionary<SyncObjectId, ISyncObject> tryLookupObjectsById =
                _syncOperations.LookupObjectsById(new[] { objectId }, commitHash.Value, storeReader);
            if (tryLookupObjectsById.TryGetValue(objectId, out ISyncObject gotItem) && gotItem is T found)
            {
                output = found;
                return true;
            }

            output = default;
            return false;
        }

        /// <summary>
        /// Results stay keyed by the caller's path objects. Each found path is joined onto the
        /// subscription path with Path.Combine, for example "projects/alpha" and "docs/a.txt"
        /// joined by the platform separator. Paths that are not found are missing from the result.
        /// </summary>
        private IReadOnlyDictionary<IRelativePath, TryLookupItemsResult> TryLookupItems(
            ISyncStoreReader storeReader,
            IObjectHash commitHash,
            IEnumerable<IRelativePath> paths)
        {
            // An empty input skips the store call and returns the shared empty dictionary.
            if (!paths.Any())
            {
                return ImmutableDictionary<IRelativePath, TryLookupItemsResult>.Empty;
            }

            IReadOnlyDictionary<IRelativePath, ILookupSyncObjectResult> lookupSyncObjects =
                _syncOperations.LookupSyncObjects(paths, commitHash.Value, storeReader);

            var output = new Dictionary<IRelativePath, TryLookupItemsResult>();

            foreach (KeyValuePair<IRelativePath, ILookupSyncObjectResult> kvp in lookupSyncObjects)
            {
                var path = new RelativePath(Path.Combine(
                    SubscriptionPath.Value,
                    kvp.Value.RelativePath.Value));
                output[kvp.Key] = new TryLookupItemsResult(kvp.Value.SyncObject, path);
            }

            return output;
        }

        /// <summary>
        /// Pairs a found object with its full path; both are required to be non-null when
        /// constructed.
        /// </summary>
        internal class TryLookupItemsResult
        {
            public TryLookupItemsResult(ISyncObject syncObject, RelativePath foundPath)
            {
                syncObject.IsNotNull(nameof(syncObject));
                foundPath.IsNotNull(nameof(foundPath));
                SyncObject = syncObject;
                FoundPath = foundPath;
            }

            public ISyncObject SyncObject { get; }

            public RelativePath FoundPath { get; }
        }

        /// <summary>
        /// Returns the store's root id for an empty or null path. Otherwise it resolves the folder
        /// in the local tree and throws KeyNotFoundException when it is missing.
        /// </summary>
        private SyncObjectId LookupLocalFolderId(
            ISyncStoreReader storeReader,
            FolderRelativePath folderPath)
        {
            if (String.IsNullOrEmpty(folderPath))
            {
                return storeReader.TreeObjectRootId;
            }

            IObjectHash localCommitHash = GetLocalCommitHash(storeReader);
            ILookupSyncObjectResult response = _syncOperations.LookupSyncObject(folderPath, localCommitHash.Value, storeReader);
            if (response != null)
            {
                // No type check is made here, so a file found at the path would also return its
                // id.
                return response.SyncObject.Id;
            }

            throw new KeyNotFoundException($"Parent folder '{folderPath.Value}' was not found in the sync store.");
        }

        /// <summary>
        /// These helpers only read the current pointers; they do not lock or validate anything.
        /// </summary>
        private static IObjectHash GetLocalCommitHash(ISyncStoreReader storeReader)
        {
            return storeReader.GetLocalCommitHash();
        }

        private static IObjectHash GetSharedCommitHash(ISyncStoreReader storeReader)
        {
            return storeReader.GetSharedCommitHash();
        }

        /// <summary>
        /// Takes the remote commit from the remote state; when no remote state exists, reading
        /// Commit fails.
        /// </summary>
        private static ObjectHash GetRemoteCommitHash(ISyncStoreReader storeReader)
        {
            RemoteState remoteState = storeReader.GetRemoteState();
            return remoteState.Commit;
        }

        #endregion
    }
}
