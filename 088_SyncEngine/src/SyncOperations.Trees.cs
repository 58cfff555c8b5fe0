/*
 * Builds, walks and inspects folder trees kept as hashed objects in the sync store. CreateTree
 * writes each file object, groups the resulting tree items by parent, and CreateTreeInternal
 * assembles the root tree, rejects names that clash case-insensitively, writes it, and reports
 * input ids that cannot be reached from the root. LoadFoldersAndParseTreeItems,
 * GetAccessibleObjects and FindTreeById each start from a stored tree and recursively read nested
 * trees through the store. The nested types carry tree objects, request and response values, and
 * move cycles, and the remaining public methods pass path checks and diff sorting on to the active
 * tree model or to DiffRecordsSorter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.Exceptions;
using Autodesk.Extensions;
using Autodesk.Algorithms.Graphs;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using NullableReferenceTypesSupport;
using SyncEngine.Model;
using SyncEngine.Model.Store;

namespace SyncEngine
{
    /// <summary>
    /// Provides <see cref="SyncEngine.SyncOperations"/>
    /// </summary>
    public sealed partial class SyncOperations : ISyncOperations
    {
        /// <summary>
        /// Reads the tree at hash and every nested tree, returning folder infos keyed by tree id
        /// plus a map from each child id to the id of its containing folder. The root gets an empty
        /// name and no parent entry. A repeated id throws, from parentMap.Add during the walk or
        /// from ToDictionary at the end.
        /// </summary>
        private static (Dictionary<SyncObjectId, SyncFolderInfo>, Dictionary<SyncObjectId, SyncObjectId>) LoadFoldersAndParseTreeItems(string hash,
            ISyncStoreActions store)
        {
            var syncTrees = new List<SyncFolderInfo>();
            var parentMap = new Dictionary<SyncObjectId, SyncObjectId>();
            // Starts the recursion at the root, which has no parent id and an empty name.
            LoadFoldersAndParseTreeItems(hash);

            void LoadFoldersAndParseTreeItems(string hash, SyncObjectId? parentId = null, string name = "")
            {
                var folder = store.ReadObject<SyncStoreTree>(new ObjectHash(hash));
                // Rebuilds the tree from its own fields, with the item sequence materialized by
                // ToList before the loop below iterates it.
                folder = new SyncStoreTree(folder.Id, folder.Objects.ToList(), folder.CreatedAt, folder.ModifiedAt, folder.ProviderMetadata);

                syncTrees.Add(new SyncFolderInfo(folder, name, hash, parentId));

                // Only nested trees receive a parent entry; the root is the one folder missing
                // from parentMap.
                if (parentId.HasValue)
                {
                    parentMap.Add(folder.Id, parentId.Value);
                }

                foreach (var item in folder.Objects)
                {
                    switch (item.Type)
                    {
                        // The recursion goes as deep as the folders are nested, and it reads one
                        // store object per subfolder.
                        case TreeItemType.Tree:
                            LoadFoldersAndParseTreeItems(item.Hash, folder.Id, item.Name);
                            break;
                        case TreeItemType.File when parentId?.Value != name:
                            {
                                parentMap.Add(item.Id, folder.Id);
                                break;
                            }
                        // Reached by any item not matched above; the walk stops with an exception
                        // instead of skipping the item.
                        default:
                            throw new InvalidOperationException("Invalid object type found in tree!");
                    }
                }
            }

            // ToDictionary throws if two folder infos share a tree id, so each tree id must appear
            // once in the walked hierarchy.
            return (syncTrees.ToDictionary(k =>
                k.Tree.Id, v => v), parentMap);
        }

        /// <summary>
        ///     Build a local state. With this method you can build a tree of the files and folders
        ///     you(or your tool) already have locally in the file system. This is relevant, for instance, for sync, because you
        ///     want your local state in the format of a tree so you can easily compare it to the remote state.
        /// </summary>
        /// <param name="projectFiles">The collection of files to put into the tree.</param>
        /// <param name="store">The object store information for the object store for the <paramref name="projectFiles" /></param>
        /// <param name="projectFolders">The collection of folders to put into the tree.</param>
        /// <param name="providerMetadata">The providers metadata for the directory.</param>
        /// <returns>The result of the creation.</returns>
        public ICreateTreeResponse CreateTree(IReadOnlyCollection<ISyncFolder> projectFolders,
            IReadOnlyCollection<ISyncFile> projectFiles, ISyncStoreActions store, string providerMetadata)
        {
            // Each file object is written to the store while it is mapped, before any tree exists.
            // Those writes stay in place even if CreateTreeInternal throws later. Example: files A
            // and B with ParentId F become a single group keyed F.
            var groupedFiles = projectFiles.GroupBy(k => k.ParentId,
                v => FileToTreeItem(MapSyncFileToSyncStoreFile(v), v.Name, store))
                .ToDictionary(k => k.Key, v => v);

            return CreateTreeInternal(projectFolders, groupedFiles, store, providerMetadata);
        }

        /// <summary>
        /// Builds and writes only the root tree; child folders are written by CreateFolderTreeItem.
        /// Returns the root hash and the ids of input folders and files that were not placed
        /// anywhere under the root.
        /// </summary>
        internal static CreateTreeResponse CreateTreeInternal(
            IReadOnlyCollection<ISyncFolder> projectFolders,
            Dictionary<SyncObjectId, IGrouping<SyncObjectId, SyncStoreTree.TreeItem>> groupedFiles,
            ISyncStoreActions store,
            string providerMetadata)
        {
            var items = new List<SyncStoreTree.TreeItem>();
            var objectsSeen = new HashSet<SyncObjectId>();
            // Folders are grouped by parent id so that each folder's direct children can be looked
            // up while the tree is built and while placement is marked.
            var groupedFolders = projectFolders.GroupBy(x => x.ParentId).ToDictionary(key => key.Key,
                value => value.ToList());

            // Top-level folders are those whose ParentId equals the store's root id;
            // GetListOrEmpty supplies the group for that key.
            foreach (var folder in groupedFolders.GetListOrEmpty(store.TreeObjectRootId))
            {
                // Marks this folder and everything beneath it as placed before its tree item is
                // built.
                MarkPlaced(folder.Id);
                items.Add(CreateFolderTreeItem(folder, groupedFolders, groupedFiles, store));
            }

            // Files whose parent is the root go directly into the root tree; without such files
            // the sequence is empty.
            var folderFiles = groupedFiles.TryGetValue(store.TreeObjectRootId, out var folder1)
                ? folder1
                : Enumerable.Empty<SyncStoreTree.TreeItem>();

            items.AddRange(folderFiles);
            // Root-level files count as placed, so they are never reported as absent.
            objectsSeen.UnionWith(folderFiles.Select(x => x.Id));

            // Sorting by id gives the items a fixed order whatever the order of the input
            // collections.
            items.Sort((x, y) => x.Id.CompareTo(y.Id));
            // The root tree is written with DateTimeOffset.MinValue for both timestamps.
            var tree = new SyncStoreTree(store.TreeObjectRootId, items, DateTimeOffset.MinValue, DateTimeOffset.MinValue,
                providerMetadata);
            // Runs before WriteObject, so a root with clashing names is never stored.
            ThrowIfDuplicates(tree);
            var objectHash = store.WriteObject(tree);

            // objectsSeen holds every folder and file reachable from the root, so only objects
            // whose parent never appears are reported as absent here.
            var allIds = projectFolders.Select(x => x.Id).Concat(groupedFiles.Values.SelectMany(v => v.Select(z => z.Id)));
            // Example: folder X whose ParentId is neither the root nor any input folder is never
            // marked, so X and the files grouped under X all appear in absentObjects.
            var absentObjects = allIds.Where(e => !objectsSeen.Contains(e)).ToList();

            return new CreateTreeResponse(objectHash, absentObjects);

            // Recursively adds a folder, its files and its subfolders to objectsSeen. Add returns
            // false for a folder already recorded, and that ends the branch, so a folder is never
            // visited twice even when parent links form a loop.
            void MarkPlaced(SyncObjectId folderId)
            {
                if (!objectsSeen.Add(folderId))
                    return;
                if (groupedFiles.TryGetValue(folderId, out var nestedFiles))
                    objectsSeen.UnionWith(nestedFiles.Select(x => x.Id));
                foreach (var childFolder in groupedFolders.GetListOrEmpty(folderId))
                    MarkPlaced(childFolder.Id);
            }
        }

        /// <summary>
        /// Compares only the direct items of one tree, using lowercase invariant names. Example:
        /// "Readme.md" and "README.md" in the same folder throw ArgumentException.
        /// </summary>
        private static void ThrowIfDuplicates(SyncStoreTree tree)
        {
            if (tree.Objects.AnyDuplicates(x => x.Name.ToLowerInvariant()))
            {
                throw new ArgumentException("Tree contained object with a duplicate name");
            }
        }

        /// <summary>
        /// Holds a stored tree or file together with its name, id, parent id and its own and its
        /// parent's hashes, and turns it into sync and diff objects.
        /// </summary>
        private sealed class SyncTreeObject : ISyncTreeObject
        {
            public SyncTreeObject(string name, SyncObjectId id, SyncObjectId? parentId, string hash, string parentHash,
                ISyncStoreObject syncObject)
            {
                // Name and the stored object are required; a null ParentId is allowed and stands
                // for the store root.
                Check.IsNotNull(name, nameof(name));
                Check.IsNotNull(syncObject, nameof(syncObject));

                Name = name;
                Id = id;
                ParentId = parentId;
                Hash = hash;
                ParentHash = parentHash;
                Object = syncObject;
            }

            public string Name { get; }

            public SyncObjectId Id { get; }

            public SyncObjectId? ParentId { get; }

            public string Hash { get; }

            public string ParentHash { get; }

            public ISyncStoreObject Object { get; }

            /// <summary>
            /// A null ParentId resolves to the reader's root id. Trees become SyncFolder; every
            /// other object goes down the file path. Missing provider metadata throws in either
            /// case.
            /// </summary>
            public SyncObject ToSyncObject(ISyncStoreReader reader)
            {
                Check.IsNotNull(reader, nameof(reader));

                var parentId = ParentId ?? reader.TreeObjectRootId;

                if (Object is SyncStoreTree tree)
                {
                    return new SyncFolder(Id, parentId,
                        ExceptionUtils.GetNonNullOrThrow(tree.ProviderMetadata, nameof(tree.ProviderMetadata), "ToSyncObject"),
                        Name, tree.CreatedAt, tree.ModifiedAt);
                }

                // Objects that are not trees are cast directly, so an object that is neither tree
                // nor file throws InvalidCastException here.
                var file = (SyncStoreFile)Object;
                return new SyncFile(Id, ParentId ?? reader.TreeObjectRootId,
                    providerMetadata: ExceptionUtils.GetNonNullOrThrow(file.ProviderMetadata, nameof(file.ProviderMetadata),
                        "ToSyncObject"), name: Name, size: file.Size,
                    version: file.Version, createdAt: file.CreatedAt,
                    modifiedAt: file.ModifiedAt);
            }

            /// <summary>
            /// The parent is converted with the same reader. The `as` cast passes it through only
            /// when it becomes a SyncFolder, and null otherwise or when no parent is given.
            /// </summary>
            public DiffObject ToDiffObject(ISyncTreeObject? parent, ISyncStoreReader reader)
            {
                var syncObject = ToSyncObject(reader);

                return new DiffObject(new ObjectHash(Hash), new ObjectHash(ParentHash), syncObject,
                    parent?.ToSyncObject(reader) as SyncFolder);
            }
        }

        /// <summary>
        /// Carries the three commit hashes, shared, remote and local, that identify the states to
        /// compare. The constructor does not validate them.
        /// </summary>
        public class SyncTreesRequest
        {
            public SyncTreesRequest(string sharedStateCommitHash, string remoteStateCommitHash, string localStateCommitHash)
            {
                SharedStateCommitHash = sharedStateCommitHash;
                RemoteStateCommitHash = remoteStateCommitHash;
                LocalStateCommitHash = localStateCommitHash;
            }

            public string SharedStateCommitHash { get; }
            public string RemoteStateCommitHash { get; }
            public string LocalStateCommitHash { get; }
        }

        /// <summary>
        /// Holds the conflicts and the change lists for each side, along with the commit hashes
        /// turned into strings by explicit conversion from ObjectHash.
        /// </summary>
        private sealed class SyncTreesResponse : ISyncTreesResponse
        {
            public SyncTreesResponse(IReadOnlyCollection<DiffConflict> conflicts,
                IReadOnlyCollection<DiffRecord> changesToRemote, ObjectHash remoteHash,
                IReadOnlyCollection<DiffRecord> changesToLocal, ObjectHash localHash,
                IReadOnlyCollection<DiffRecord> changesToShared, ObjectHash sharedHash)
            {
                Conflicts = conflicts;
                ChangesToRemote = changesToRemote;
                ChangesToLocal = changesToLocal;
                ChangesToShared = changesToShared;
                RemoteStateCommitHash = (string)remoteHash;
                LocalStateCommitHash = (string)localHash;
                SharedStateCommitHash = (string)sharedHash;
            }

            public IReadOnlyCollection<DiffConflict> Conflicts { get; }
            public IReadOnlyCollection<DiffRecord> ChangesToRemote { get; }
            public IReadOnlyCollection<DiffRecord> ChangesToLocal { get; }
            public IReadOnlyCollection<DiffRecord> ChangesToShared { get; }
            public string SharedStateCommitHash { get; }
            public string RemoteStateCommitHash { get; }
            public string LocalStateCommitHash { get; }
        }

        internal sealed partial class MoveCycle
        {
            /// <summary>
            /// Holds the moves that make up one cycle, filled once by the constructor.
            /// </summary>
            private readonly List<DiffRecord.Move> _moves;

            public IReadOnlyList<DiffRecord.Move> Moves => _moves;

            /// <summary>
            /// Collects both the source and the destination path of every move. Paths are compared
            /// case-insensitively, so "A/x" and "a/X" count as one entry.
            /// </summary>
            public ISet<string> GetInvolvedPaths()
            {
                return new HashSet<string>(
                    _moves.SelectMany(move => new[] {move.Path.Value, move.PrevPath.Value}),
                    StringComparer.OrdinalIgnoreCase);
            }

            public MoveCycle(IEnumerable<DiffRecord.Move> moves)
            {
                Check.IsNotNull(moves, nameof(moves));

                // ToList takes the moves into a list of this object's own, so later changes to the
                // source sequence do not affect it.
                _moves = moves.ToList();
            }
        }

        /// <summary>
        /// Delegates to the reader's active tree model, using MaxPathDefault when no limit is
        /// passed.
        /// </summary>
        public bool TreeHasLongPath(string subscriptionRoot, string treeHash, ISyncStoreReader storeReader,
            int maxPathLength = MaxPathDefault)
        {
            var tree = storeReader.GetActiveTreeModel();

            return tree.HasLongPath(subscriptionRoot, treeHash, maxPathLength);
        }

        public IEnumerable<string> TreeLongPaths(string subscriptionRoot, string treeHash, ISyncStoreReader storeReader,
            int maxPathLength = MaxPathDefault)
        {
            var tree = storeReader.GetActiveTreeModel();

            return tree.GetLongPaths(subscriptionRoot, treeHash, maxPathLength);
        }

        public IEnumerable<string> TreeTrailingWhitespacePaths(string subscriptionRoot, string treeHash, ISyncStoreReader storeReader)
        {
            var tree = storeReader.GetActiveTreeModel();

            return tree.GetTrailingWhitespacePaths(subscriptionRoot, treeHash);
        }

        /// <summary>
        /// Returns the commit hashes passed in plus every tree and file hash reachable from them. A
        /// commit hash that cannot be read as a commit is still listed but contributes nothing. The
        /// set is shared across commits, so the returned list follows HashSet order.
        /// </summary>
        public IList<string> GetAccessibleObjects(IEnumerable<ObjectHash> commits, ISyncStoreActions store)
        {
            var reachableObjects = new HashSet<string>();

            foreach (var commitHash in commits)
            {
                if (reachableObjects.Add(commitHash.Value) &&
                    store.TryReadObject<SyncStoreCommit>(commitHash, out var commit))
                {
                    // TryReadObject succeeded, so commit is non-null here, and its root tree hash
                    // starts the walk.
                    GetAccessibleObjectsInner(commit!.Tree);
                }
            }

            return reachableObjects.ToList();

            void GetAccessibleObjectsInner(string hash)
            {
                // A tree that was already walked is skipped with its whole subtree. Example: two
                // commits share tree T; the second commit stops at T.
                if (!reachableObjects.Add(hash))
                    return;

                var tree = store.ReadObject<SyncStoreTree>(new ObjectHash(hash));

                foreach (var item in tree.Objects)
                {
                    switch (item.Type)
                    {
                        case TreeItemType.Tree:
                            GetAccessibleObjectsInner(item.Hash);
                            break;
                        case TreeItemType.File:
                            // File hashes are recorded without reading the file objects from the
                            // store.
                            reachableObjects.Add(item.Hash);
                            break;
                        default:
                            throw new InvalidOperationException("Invalid object type found in tree!");
                    }
                }
            }
        }

        /// <summary>
        /// Copies the id, version, size, timestamps and provider metadata into the store's file
        /// type.
        /// </summary>
        private static SyncStoreFile MapSyncFileToSyncStoreFile(ISyncFile item)
        {
            return new SyncStoreFile(item.Id, item.Version, item.Size, item.CreatedAt, item.ModifiedAt,
                item.ProviderMetadata);
        }

        private static SyncStoreTree.TreeItem FileToTreeItem(SyncStoreFile file, string name, ISyncStoreActions store)
        {
            // Writes the file object and uses the hash the store returns as the tree item's
            // reference.
            var fileHash = store.WriteObject(file);
            return new SyncStoreTree.TreeItem(name, file.Id, TreeItemType.File, fileHash.Value);
        }

        /// <summary>
        /// Builds a sorter over the diffs and copies its sorted sequence into a new list.
        /// </summary>
        public List<DiffRecord> SortDiffRecords(IReadOnlyCollection<DiffRecord> diffs)
        {
            var diffRecordSorter = new DiffRecordsSorter(diffs);
            return diffRecordSorter.Sorted.Value.ToList();
        }

        /// <summary>
        /// Sorts an existing dependency graph of diff records using the sorter's static routine.
        /// </summary>
        public IEnumerable<DiffRecord> SortDiffRecords(IReadOnlyGraph<DiffRecord> diffs)
        {
            return DiffRecordsSorter.SortGraph(diffs);
        }

        /// <summary>
        /// Returns the sorter's dependency graph instead of a flattened order.
        /// </summary>
        public IGraph<DiffRecord> SortDiffRecordsAsGraph(IReadOnlyCollection<DiffRecord> diffs)
        {
            var diffRecordSorter = new DiffRecordsSorter(diffs);
            return diffRecordSorter.Graph;
        }

        /// <summary>
        /// Depth-first search that reads each child tree from the store as it descends and returns
        /// the first tree whose id matches. Returns null when searchTree is null or nothing
        /// matches, after visiting every nested tree.
        /// </summary>
        private static SyncStoreTree? FindTreeById(SyncStoreTree? searchTree, SyncObjectId objectId, ISyncStoreReader storeReader)
        {
            if (searchTree == null)
            {
                return null;
            }

            if (searchTree.Id == objectId)
            {
                return searchTree;
            }

            foreach (var childTreeItem in searchTree.Objects.Where(x => x.Type == TreeItemType.Tree))
            {
                var childTreeHash = new ObjectHash(childTreeItem.Hash);
                var childTree = FindTreeById(storeReader.ReadObject<SyncStoreTree>(childTreeHash), objectId, storeReader);

                if (childTree != null)
                {
                    return childTree;
                }
            }

            return null;
        }

        /// <summary>
        /// Copies every object of type T from the source store into the destination through
        /// WriteObject.
        /// </summary>
        private static void WriteObjectsOfType<T>(ISyncStoreActions sourceStore, ISyncStoreActions destinationStore) where T : class, ISyncStoreObject
        {
            foreach (var @object in sourceStore.GetAllObjects<T>())
            {
                destinationStore.WriteObject(@object);
            }
        }

        /// <summary>
        /// Builds a tree item that points at the folder's stored hash; a folder info without a hash
        /// throws.
        /// </summary>
        private static SyncStoreTree.TreeItem CreateUpdatedTree(SyncFolderInfo folderInfo)
        {
            var objectHash = ExceptionUtils.GetNonNullOrThrow(folderInfo.Hash, nameof(folderInfo.Hash), nameof(CreateUpdatedTree));
            return new SyncStoreTree.TreeItem(folderInfo.Name, folderInfo.Tree.Id, TreeItemType.Tree, objectHash);
        }

    }
}
