/*
 * Reads and initializes a content-addressed sync store made of commit, tree and file objects, each
 * addressed by an ObjectHash. Most lookups start from a commit hash, read that commit, then its
 * root tree, then walk child trees by hash through the supplied store reader. They map object ids
 * to relative paths or to rebuilt folder and file objects, find a subtree by id, or resolve
 * relative paths through a single walker object. InitStore seeds a store with an empty root
 * commit, and DiffCommit compares two commits by handing their root trees to DiffTree.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;

using Autodesk.Algorithms.Graphs;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Autodesk.Extensions.Collections;

using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;

using SyncEngine.Model;
using SyncEngine.Model.Store;

using static System.Array;

namespace SyncEngine
{
    public sealed partial class SyncOperations : ISyncOperations
    {
        private readonly SyncOperations.ITreeLoader _treeLoader;

        public const int MaxPathDefault = 260;
        /// <summary>
        /// Rejects a null loader before storing it; the public parameterless constructor chains
        /// here with a new TreeLoader.
        /// </summary>
        internal SyncOperations(SyncOperations.ITreeLoader treeLoader)
        {
            Check.IsNotNull(treeLoader, "treeLoader");
            this._treeLoader = treeLoader;
        }

        public SyncOperations()
            : this(new TreeLoader())
        {
        }

        /// <summary>
        /// Builds an empty tree (no folders, no files, empty name) and commits it with
        /// CommitRootHash as its parent. Local and shared commit pointers then both name this first
        /// commit.
        /// </summary>
        public void InitStore(ISyncStoreActions store)
        {
            Check.IsNotNull(store, "store");
            SyncOperations.ICreateTreeResponse createTreeResponse = this.CreateTree(new ISyncFolder[0], new ISyncFile[0], store, "");
            SyncStoreCommit objToWrite = new SyncStoreCommit("Initial commit", SyncStoreCommit.CommitRootHash, createTreeResponse.TreeHash.Value);
            // The write must come first because its returned hash is what every setter below
            // records.
            ObjectHash hash = store.WriteObject(objToWrite);
            store.SetLocalCommitHash(hash);
            store.SetSharedCommitHash(hash);
            // Remote state holds the initial commit hash as a string, with an empty second value.
            RemoteState remoteState = new RemoteState((string)hash, string.Empty);
            store.SetRemoteState(remoteState);
        }

        /// <summary>
        /// Resolves ids against the reader's active tree model rather than reading a commit, so
        /// commitHash plays no part in the result.
        /// </summary>
        public IReadOnlyDictionary<SyncObjectId, RelativePath> LookupObjectIdsByServer(IEnumerable<SyncObjectId> objectIds, string commitHash, ISyncStoreReader storeReader)
        {
            ISyncTreeModel activeTreeModel = storeReader.GetActiveTreeModel();
            SyncObjectId[] ids = objectIds.ToArray<SyncObjectId>();
            // Each id maps to a nullable model index, and a null index means the id is absent from
            // the model. The array stays parallel to ids.
            System.Nullable<int>[] indices = ids.Select<SyncObjectId, int?>(new Func<SyncObjectId, int?>(activeTreeModel.LookupObjectIdAsModelIndex)).ToArray<int?>();
            Dictionary<SyncObjectId, RelativePath> result = new Dictionary<SyncObjectId, RelativePath>();
            // If no id was found, return the empty map without building any name paths.
            if (Array.TrueForAll(indices, (int? idx) => !idx.HasValue))
            {
                return result;
            }
            // Missing ids get an empty name sequence so that the zip below stays aligned with ids.
            IEnumerable<string>[] namePaths = indices.Select<int?, IEnumerable<string>>(delegate(int? idx)
            {
                if (!idx.HasValue)
                {
                    return Array.Empty<string>();
                }
                return activeTreeModel.GetNamesFromRootToIndex(idx.Value);
            }).ToArray<IEnumerable<string>>();
            foreach (var pair in ids.Zip(namePaths, (SyncObjectId i, IEnumerable<string> p) => new
            {
                id = i,
                path = p
            }))
            {
                SyncObjectId id = pair.id;
                IEnumerable<string> path = pair.path;
                // Ids whose name sequence is empty are left out, so the result holds only located
                // ids. For example, names ["Docs", "a.txt"] are joined by Path.Combine into a path
                // such as Docs\a.txt.
                if (path.Any<string>())
                {
                    string combinedPath = Path.Combine(path.ToArray<string>());
                    result[id] = combinedPath.ToRelativePath();
                }
            }
            return result;
        }

        /// <summary>
        /// Walks the whole tree of the given commit depth-first, reading every subtree object.
        /// Duplicate ids collapse in the hash set, and ids that are never found are simply absent
        /// from the result.
        /// </summary>
        public IReadOnlyDictionary<SyncObjectId, RelativePath> LookupObjectIdsByHash(IEnumerable<SyncObjectId> objectIds, string commitHash, ISyncStoreReader storeReader)
        {
            ObjectHash objHash = new ObjectHash(commitHash);
            SyncStoreCommit objectAndCheck = storeReader.ReadObject<SyncStoreCommit>(objHash);
            Dictionary<SyncObjectId, RelativePath> result = new Dictionary<SyncObjectId, RelativePath>();
            HashSet<SyncObjectId> searchTerms = objectIds.AsHashSet<SyncObjectId>();
            // The root starts with an empty name and no parent. Each level appends "\\" plus the
            // child name, so paths begin with a backslash, e.g. \Docs\a.txt.
            RecursiveSearch(objectAndCheck.Tree, string.Empty, null);
            return result;
            void RecursiveSearch(string hash, string name, SyncObjectId? parentId)
            {
                ObjectHash objectHash = new ObjectHash(hash);
                SyncStoreTree storeTree = storeReader.ReadObject<SyncStoreTree>(objectHash);
                // Only the root has a null parentId, so the root tree is never reported even if
                // its id is searched.
                if (searchTerms.Contains(storeTree.Id) && parentId != null)
                {
                    result[storeTree.Id] = name.ToRelativePath();
                }
                using (IEnumerator<SyncStoreTree.TreeItem> enumerator = storeTree.Objects.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        SyncStoreTree.TreeItem child = enumerator.Current;
                        if (child.Type == TreeItemType.Tree)
                        {
                            // Every subtree is visited and nothing is pruned, so the cost grows
                            // with the size of the whole tree, not with the number of ids sought.
                            RecursiveSearch(child.Hash, name + "\\" + child.Name, new SyncObjectId?(storeTree.Id));
                        }
                        else if (child.Type == TreeItemType.File && searchTerms.Contains(child.Id))
                        {
                            // File objects are read only for matching entries. The key comes from
                            // the file object's own Id rather than the tree entry's Id.
                            objectHash = new ObjectHash(child.Hash);
                            SyncStoreFile storeFile = storeReader.ReadObject<SyncStoreFile>(objectHash);
                            result[storeFile.Id] = (name + "\\" + child.Name).ToRelativePath();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same depth-first walk as LookupObjectsByHash but returns folder and file
        /// objects. Their metadata must be non-null, or GetNonNullOrThrow throws.
        /// </summary>
        public IReadOnlyDictionary<SyncObjectId, ISyncObject> LookupObjectsById(IEnumerable<SyncObjectId> objectIds, string commitHash, ISyncStoreReader storeReader)
        {
            ObjectHash objHash = new ObjectHash(commitHash);
            SyncStoreCommit objectAndCheck = storeReader.ReadObject<SyncStoreCommit>(objHash);
            Dictionary<SyncObjectId, ISyncObject> result = new Dictionary<SyncObjectId, ISyncObject>();
            HashSet<SyncObjectId> searchTerms = objectIds.AsHashSet<SyncObjectId>();
            RecursiveSearch(objectAndCheck.Tree, string.Empty, null);
            return result;
            void RecursiveSearch(string hash, string name, SyncObjectId? parentId)
            {
                ObjectHash objectHash = new ObjectHash(hash);
                SyncStoreTree storeTree = storeReader.ReadObject<SyncStoreTree>(objectHash);
                if (searchTerms.Contains(storeTree.Id) && parentId != null)
                {
                    // A matching folder records its parent's id and only its own entry name,
                    // because the recursion at 146 passes child.Name rather than a combined path.
                    result[storeTree.Id] = new SyncFolder(storeTree.Id, parentId.Value, storeTree.ProviderMetadata.GetNonNullOrThrow<string>("ProviderMetadata", "LookupObjectsById"), name, storeTree.CreatedAt, storeTree.ModifiedAt);
                }
                using (IEnumerator<SyncStoreTree.TreeItem> enumerator = storeTree.Objects.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        SyncStoreTree.TreeItem child = enumerator.Current;
                        if (child.Type == TreeItemType.Tree)
                        {
                            RecursiveSearch(child.Hash, child.Name, new SyncObjectId?(storeTree.Id));
                        }
                        else if (child.Type == TreeItemType.File && searchTerms.Contains(child.Id))
                        {
                            objectHash = new ObjectHash(child.Hash);
                            SyncStoreFile storeFile = storeReader.ReadObject<SyncStoreFile>(objectHash);
                            // A file's parent is the tree currently being walked, and its name is
                            // the tree entry's name. Size, version and timestamps come from the
                            // stored file object.
                            result[storeFile.Id] = new SyncFile(storeFile.Id, storeTree.Id, storeFile.ProviderMetadata.GetNonNullOrThrow<string>("ProviderMetadata", "LookupObjectsById"), child.Name, storeFile.Size, storeFile.Version, storeFile.CreatedAt, storeFile.ModifiedAt);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches depth-first for a tree whose Id equals objectId, starting at the commit's root,
        /// which can match here. It returns true and the tree on the first hit; otherwise it
        /// returns false and null.
        /// </summary>
        public bool TryLoadTreeById(SyncObjectId objectId, string commitHash, ISyncStoreReader storeReader, [NotNullWhen(true)] out SyncStoreTree? treeOut)
        {
            ObjectHash objHash = new ObjectHash(commitHash);
            SyncStoreCommit objectAndCheck = storeReader.ReadObject<SyncStoreCommit>(objHash);
            ObjectHash treeHash = new ObjectHash(objectAndCheck.Tree);
            SyncStoreTree tree = storeReader.ReadObject<SyncStoreTree>(treeHash);
            treeOut = RecursiveSearch(tree);
            return treeOut != null;
            SyncStoreTree? RecursiveSearch(SyncStoreTree t)
            {
                if (t.Id == objectId)
                {
                    return t;
                }
                // File entries are skipped. Subtrees are read lazily, and the search stops once a
                // match is returned, so later siblings are never read.
                using (IEnumerator<SyncStoreTree.TreeItem> enumerator = t.Objects.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        SyncStoreTree.TreeItem item = enumerator.Current;
                        if (item.Type == TreeItemType.Tree)
                        {
                            ObjectHash childHash = new ObjectHash(item.Hash);
                            SyncStoreTree child = storeReader.ReadObject<SyncStoreTree>(childHash);
                            SyncStoreTree res = RecursiveSearch(child);
                            if (res != null)
                            {
                                return res;
                            }
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// On a miss the dictionary is empty, and FirstOrDefault yields a default pair whose Value
        /// is null, so the method returns null.
        /// </summary>
        public ILookupSyncObjectResult? LookupSyncObject(RelativePath relativePath, string commitHash, ISyncStoreReader storeReader)
        {
            return this.LookupSyncObjects(new RelativePath[] { relativePath }, commitHash, storeReader).FirstOrDefault<KeyValuePair<IRelativePath, ILookupSyncObjectResult>>().Value;
        }

        public IReadOnlyDictionary<IRelativePath, ILookupSyncObjectResult> LookupSyncObjects(IEnumerable<IRelativePath> relativePaths, string commitHash, ISyncStoreReader storeReader)
        {
            ObjectHash objHash = new ObjectHash(commitHash);
            SyncStoreCommit objectAndCheck = storeReader.ReadObject<SyncStoreCommit>(objHash);
            ObjectHash treeHash = new ObjectHash(objectAndCheck.Tree);
            SyncStoreTree treeModel = storeReader.ReadObject<SyncStoreTree>(treeHash);
            // One walker instance serves every requested path against the same root tree.
            CachedSyncTreeLookup cachedTreeWalker = new CachedSyncTreeLookup(storeReader, treeModel);
            Dictionary<IRelativePath, ILookupSyncObjectResult> results = new Dictionary<IRelativePath, ILookupSyncObjectResult>();
            foreach (IRelativePath item in relativePaths)
            {
                LookupSyncObjectResult? lsor = cachedTreeWalker.LookupObject(item);
                if (lsor != null)
                {
                    // Keys come from the result's RelativePath rather than the input item.
                    // Unresolved paths are absent, and a later result with the same key overwrites
                    // an earlier one.
                    results[lsor.RelativePath] = lsor;
                }
            }
            return results;
        }

        public List<DiffRecord> DiffCommit(ObjectHash from, ObjectHash to, ISyncStoreReader storeReader)
        {
            SyncStoreCommit fromCommit;
            SyncStoreCommit toCommit;
            // The && short-circuits, so `to` is read only if `from` was read successfully. Failing
            // either read throws.
            if (storeReader.TryReadObject(from, out fromCommit) && storeReader.TryReadObject(to, out toCommit))
            {
                return this.DiffCommit(fromCommit, toCommit, storeReader);
            }
            throw new System.InvalidOperationException("Invalid commit hashes");
        }

        /// <summary>
        /// Compares only the two root trees through DiffTree; commit messages and parents do not
        /// affect the diff.
        /// </summary>
        public List<DiffRecord> DiffCommit(SyncStoreCommit from, SyncStoreCommit to, ISyncStoreReader storeReader)
        {
            return this.DiffTree((ObjectHash)from.Tree, (ObjectHash)to.Tree, storeReader);
        }
    }
}
