/*
 * Contract for the operations on a project sync store. It covers initialising a store, resolving
 * object ids and paths within a commit, diffing commits and trees, building or updating trees, and
 * checking paths in a tree. It also covers sorting and de-overlapping diff records. Most read
 * operations take an ISyncStoreReader, while those that create or write objects take
 * ISyncStoreActions, so callers choose between a read lock and a write lock accordingly.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Autodesk.Algorithms.Graphs;
using Autodesk.Common.IO;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model;
using SyncEngine.Model.Store;

namespace SyncEngine
{
    /// <summary>
    /// Common sync operations to interact with a project sync store.
    /// </summary>
    public interface ISyncOperations
    {
        void InitStore(ISyncStoreActions store);
        /// <summary>
        /// Takes two stores, a source and a destination, rather than a single one.
        /// </summary>
        void InitStoreFrom(ISyncStoreActions sourceStore, ISyncStoreActions destinationStore);
        /// <summary>
        /// Both lookups return a map from each requested id to its path in the given commit.
        /// </summary>
        IReadOnlyDictionary<SyncObjectId, RelativePath> LookupObjectIdsByServer(IEnumerable<SyncObjectId> objectIds, string commitHash, ISyncStoreReader storeReader);
        IReadOnlyDictionary<SyncObjectId, RelativePath> LookupObjectIdsByHash(IEnumerable<SyncObjectId> objectIds, string commitHash, ISyncStoreReader storeReader);
        IReadOnlyDictionary<SyncObjectId, ISyncObject> LookupObjectsById(IEnumerable<SyncObjectId> objectIds, string commitHash, ISyncStoreReader storeReader);
        /// <summary>
        /// When this returns true, treeOut is non-null; when it returns false, callers must not use
        /// it.
        /// </summary>
        bool TryLoadTreeById(SyncObjectId objectId, string commitHash, ISyncStoreReader storeReader, [NotNullWhen(true)] out SyncStoreTree treeOut);
        ILookupSyncObjectResult LookupSyncObject(RelativePath relativePath, string commitHash, ISyncStoreReader storeReader);
        IReadOnlyDictionary<IRelativePath, ILookupSyncObjectResult> LookupSyncObjects(IEnumerable<IRelativePath> relativePaths, string commitHash, ISyncStoreReader storeReader);
        /// <summary>
        /// This overload takes commit hashes; the overload below takes already loaded commit
        /// records.
        /// </summary>
        List<DiffRecord> DiffCommit(ObjectHash from, ObjectHash to, ISyncStoreReader storeReader);
        List<DiffRecord> DiffCommit(SyncStoreCommit from, SyncStoreCommit to, ISyncStoreReader storeReader);
        List<DiffRecord> DiffTree(ObjectHash from, ObjectHash to, ISyncStoreReader storeReader);
        /// <summary>
        /// Works on existing diff records and needs both the shared commit and the local commit
        /// hashes.
        /// </summary>
        IReadOnlyCollection<CalculateDependenciesResult> CalculateRevertDependencies(IEnumerable<DiffRecord> diffRecords, string sharedCommit, string localCommit, ISyncStoreReader storeReader);
        SyncOperations.ISyncTreesResponse SyncTrees(SyncOperations.SyncTreesRequest request, ISyncStoreReader storeReader);
        SyncOperations.ICreateUpdatedTreeResponse CreateUpdatedTree(SyncOperations.CreateUpdatedTreeRequest request, ISyncStoreActions store);
        SyncOperations.ICreateTreeResponse CreateTree(IReadOnlyCollection<ISyncFolder> projectFolders, IReadOnlyCollection<ISyncFile> projectFiles, ISyncStoreActions store, string providerMetadata);
        /// <summary>
        /// When the caller omits maxPathLength, the limit is 260 characters; TreeLongPaths uses the
        /// same default.
        /// </summary>
        bool TreeHasLongPath(string subscriptionRoot, string treeHash, ISyncStoreReader storeReader, int maxPathLength = 260);
        IEnumerable<string> TreeLongPaths(string subscriptionRoot, string treeHash, ISyncStoreReader storeReader, int maxPathLength = 260);
        IEnumerable<string> TreeTrailingWhitespacePaths(string subscriptionRoot, string treeHash, ISyncStoreReader storeReader);
        /// <summary>
        /// Takes write access to the store even though it returns a list of object names.
        /// </summary>
        IList<string> GetAccessibleObjects(IEnumerable<ObjectHash> commits, ISyncStoreActions store);

        /// <summary>
        /// Sort diff records into a list. For a graph of the records, use <see cref="SortDiffRecordsAsGraph"/>.
        /// </summary>
        List<DiffRecord> SortDiffRecords(IReadOnlyCollection<DiffRecord> diffs);

        /// <summary>
        /// Flattens an already built graph of records into a sequence, instead of sorting a plain
        /// collection.
        /// </summary>
        IEnumerable<DiffRecord> SortDiffRecords(IReadOnlyGraph<DiffRecord> diffs);

        IGraph<DiffRecord> SortDiffRecordsAsGraph(IReadOnlyCollection<DiffRecord> diffs);
        OverlappingRecordsResult FixOverlappingRecords(IReadOnlyCollection<DiffRecord> records);
    }
}
