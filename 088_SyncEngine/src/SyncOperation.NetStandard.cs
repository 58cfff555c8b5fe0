using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Algorithms.Graphs;
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model;
using SyncEngine.Model.Store;
#if !WINDOWS_UWP
using Newtonsoft.Json;
#endif
namespace SyncEngine
{
    public sealed partial class SyncOperations
    {

        private static partial class SyncTreesInternal
        {
            public class DiffRecordEqualityComparer : IEqualityComparer<DiffRecord>
            {
                /// <summary>
                /// Determines whether the specified objects are equal.
                /// </summary>
                /// <param name="x">The first object to compare.</param>
                /// <param name="y">The second object to compare.</param>
                /// <returns>true if the specified objects are equal; otherwise, false.</returns>
                public bool Equals(DiffRecord x, DiffRecord y)
                {
                    return x.GetType() == y.GetType()
                        && x.Object.Hash.Equals(y.Object.Hash)
                        && StringIdentifierBase.Equals(x.Object.ParentHash, y.Object.ParentHash);
                }

                /// <summary>
                /// Returns a hash code for the specified object.
                /// </summary>
                /// <param name="obj">The Object for which a hash code is to be returned.</param>
                /// <returns>A hash code for the specified object.</returns>
                public int GetHashCode(DiffRecord obj)
                {
                    return (obj.GetType().Name, obj.Object.Hash, obj.Object.ParentHash).GetHashCode();
                }
            }

            public class DiffConflictEqualityComparer : IEqualityComparer<DiffConflict>
            {
                /// <summary>
                /// Determines whether the specified objects are equal.
                /// </summary>
                /// <param name="x">The first object to compare.</param>
                /// <param name="y">The second object to compare.</param>
                /// <returns><c>true</c> if the specified objects are equal; otherwise, <c>false</c>.</returns>
                public bool Equals(DiffConflict x, DiffConflict y)
                {
                    return Drec.Equals(x.Local, y.Local)
                        && Drec.Equals(x.Remote, y.Remote);
                }

                /// <summary>
                /// Returns a hash code for the specified object.
                /// </summary>
                /// <param name="obj">The <see cref="T:System.Object"/> for which a hash code is to be returned.</param>
                /// <returns>A hash code for the specified object.</returns>
                public int GetHashCode(DiffConflict obj)
                {
                    return (Drec.GetHashCode(obj.Local), Drec.GetHashCode(obj.Remote)).GetHashCode();
                }
                private readonly DiffRecordEqualityComparer Drec = new DiffRecordEqualityComparer();
            }

            public static void ProcessObjectNameConflict(Dictionary<SyncObjectId, List<DiffRecord>> leftChanges, Dictionary<SyncObjectId, List<DiffRecord>> rightChanges, 
                Func<DiffRecord, DiffRecord, DiffConflict> makeConflict, 
                List<DiffConflict> conflicts, HashSet<SyncObjectId> conflictingIds)
            {
                var leftChangesByParentId = leftChanges.Values.SelectMany(x => x).Where(x => !(x is DiffRecord.Delete)) // Exclude parents we deleted.
                    .GroupBy(x => x.Object.SyncObject.ParentId);
                var rightChangesByParentId = rightChanges.Values.SelectMany(x => x).Where(x => !(x is DiffRecord.Delete)) // Exclude parents we deleted.
                    .GroupBy(x => x.Object.SyncObject.ParentId);

                foreach (var g in leftChangesByParentId.Join(rightChangesByParentId, left => left.Key, right => right.Key, (left, right) => (left, right)))
                {
                    foreach (var pair in g.Item1.Join(g.Item2, left => left.Object.SyncObject.Name,
                        right => right.Object.SyncObject.Name, (left, right) => (left, right)))
                    {
                        if (pair.left.Object.SyncObject.Id != pair.right.Object.SyncObject.Id)
                        {
                            conflicts.Add(makeConflict(pair.left, pair.right));
                            conflictingIds.Add(pair.left.Object.SyncObject.Id);
                            conflictingIds.Add(pair.right.Object.SyncObject.Id);
                        }
                    }
                }
            }

            public static void MarkChildrenInConflict(SyncObjectId parentId, Dictionary<SyncObjectId, List<DiffRecord>> changesByParent, DiffRecord conflictingRecord, Func<DiffRecord, DiffRecord, DiffConflict> makeRecord,
                List<DiffConflict> conflicts, HashSet<SyncObjectId> conflictingIds)
            {
                if(changesByParent.TryGetValue(parentId, out var children))
                {
                    foreach(var child in children.Where(x => !conflictingIds.Contains(x.Object.SyncObject.Id)))
                    {
                        conflictingIds.Add(child.Object.SyncObject.Id);
                        conflicts.Add(makeRecord(child, conflictingRecord));
                        if (child.Object.SyncObject is SyncFolder)
                        {
                            MarkChildrenInConflict(child.Object.SyncObject.Id, changesByParent, conflictingRecord, makeRecord, conflicts, conflictingIds);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Patch of a <see cref="SyncObject"/>
        /// </summary>
        public class SyncObjectPatch
        {
            public SyncObjectPatch(SyncObjectId id, string providerMetadata)
            {
                Id = id;
                ProviderMetadata = providerMetadata;
            }
            public SyncObjectId Id { get; }
            public string ProviderMetadata { get; }
        }

        /// <summary>
        /// Request object to create updated sync tree.
        /// </summary>
        public class CreateUpdatedTreeRequest
        {
            public enum Option
            {
                FilterDateOnlyChanges
            }

            /// <summary>
            /// Creates an instance of <see cref="CreateUpdatedTreeRequest"/>
            /// </summary>
            /// <param name="projectFiles">Files to include.</param>
            /// <param name="projectFolders">Folders to include.</param>
            /// <param name="deletedProjectFiles">Files that were deleted.</param>
            /// <param name="deletedProjectFolders">Folders that were deleted.</param>
            /// <param name="commitHash">The commit source hash.</param>
            public CreateUpdatedTreeRequest(IEnumerable<ISyncFile> projectFiles, IEnumerable<ISyncFolder> projectFolders,
                IEnumerable<SyncObjectId> deletedProjectFiles, IEnumerable<SyncObjectId> deletedProjectFolders, IObjectHash commitHash)
                : this(projectFiles, projectFolders, deletedProjectFiles, deletedProjectFolders, new List<KeyValuePair<SyncObjectId, SyncObjectPatch>>(), new List<Option>(), commitHash)
            {
            }

            public CreateUpdatedTreeRequest(IEnumerable<ISyncFile> projectFiles, IEnumerable<ISyncFolder> projectFolders,
                IEnumerable<SyncObjectId> deletedProjectFiles, IEnumerable<SyncObjectId> deletedProjectFolders, IList<Option> options, IObjectHash commitHash)
                : this(projectFiles, projectFolders, deletedProjectFiles, deletedProjectFolders, new List<KeyValuePair<SyncObjectId, SyncObjectPatch>>(), options, commitHash)
            {
            }

            /// <summary>
            /// Creates an instance of <see cref="CreateUpdatedTreeRequest"/>
            /// </summary>
            /// <param name="projectFiles">Files to include.</param>
            /// <param name="projectFolders">Folders to include.</param>
            /// <param name="deletedProjectFiles">Files that were deleted.</param>
            /// <param name="deletedProjectFolders">Folders that were deleted.</param>
            /// <param name="commitHash">The commit source hash.</param>
            public CreateUpdatedTreeRequest(IEnumerable<ISyncFile> projectFiles, IEnumerable<ISyncFolder> projectFolders, 
                IEnumerable<SyncObjectId> deletedProjectFiles, IEnumerable<SyncObjectId> deletedProjectFolders, 
                IList<KeyValuePair<SyncObjectId,SyncObjectPatch>> patchedProjectIds, IList<Option> options, IObjectHash commitHash)
            {
                ProjectFiles = projectFiles;
                ProjectFolders = projectFolders;
                DeletedProjectFiles = deletedProjectFiles;
                DeletedProjectFolders = deletedProjectFolders;
                PatchedProjectIds = patchedProjectIds;
                CommitHash = commitHash;
                Options = options;
            }


            /// <summary>
            /// Gets the project's list of files to create the sync tree.
            /// </summary>
            public IEnumerable<ISyncFile> ProjectFiles { get; }

            /// <summary>
            /// Gets the project's list of folders to create the sync tree.
            /// </summary>
            public IEnumerable<ISyncFolder> ProjectFolders { get; }

            /// <summary>
            /// Gets list of files that have been deleted.
            /// </summary>
            public IEnumerable<SyncObjectId> DeletedProjectFiles { get; }

            /// <summary>
            /// Gets list of folders that have been deleted.
            /// </summary>
            public IEnumerable<SyncObjectId> DeletedProjectFolders { get; }

            /// <summary>
            /// Gets list of objects that have been patched.
            /// </summary>
            public IList<KeyValuePair<SyncObjectId, SyncObjectPatch>> PatchedProjectIds { get; }

            /// <summary>
            /// Gets or sets the hashes of objects to delete.
            /// </summary>
            public IEnumerable<string> ObjectHashesToDelete { get; set; } = Enumerable.Empty<string>();

            /// <summary>
            /// Gets the commit source hash.
            /// </summary>
            public IObjectHash CommitHash { get; }

            /// <summary>
            /// Gets list of option to configure creating a tree
            /// </summary>
            public IList<Option> Options { get; }
        }

        /// <summary>
        /// Response object to creating a sync tree.
        /// </summary>
        public class CreateTreeResponse : ICreateTreeResponse
        {
            /// <summary>
            /// Creates an instance of <see cref="CreateTreeResponse"/>
            /// </summary>
            /// <param name="treeHash">Hash of the root-level created tree.</param>
            /// <param name="orphanedObjectIds">Objects that should be deleted due to parents being deleted.</param>
            public CreateTreeResponse(IObjectHash treeHash, IReadOnlyCollection<SyncObjectId> orphanedObjectIds)
            {
                TreeHash = treeHash;
                OrphanedObjectIds = orphanedObjectIds;
            }

            /// <summary>
            /// Gets hash of the root-level created tree.
            /// </summary>
            public IObjectHash TreeHash
            {
                get;
            }

            /// <summary>
            /// Gets sync objects that should be deleted due to parents being deleted.
            /// </summary>
            public IReadOnlyCollection<SyncObjectId> OrphanedObjectIds
            {
                get;
            }
        }

        /// <summary>
        /// Response object to creating an updated sync tree.
        /// </summary>
        public sealed class CreateUpdatedTreeResponse : CreateTreeResponse, ICreateUpdatedTreeResponse
        {
            /// <summary>
            /// Creates an instance of <see cref="CreateUpdatedTreeResponse"/>
            /// </summary>
            /// <param name="treeHash">Hash of the root-level created tree.</param>
            /// <param name="orphanedObjectIds">Objects that should be deleted due to parents being deleted.</param>
            /// <param name="orphanedDeletes">Deleted objects (or children) already being deleted in upstream commit(s).</param>
            public CreateUpdatedTreeResponse(ObjectHash treeHash, IReadOnlyCollection<SyncObjectId> orphanedObjectIds, IReadOnlyCollection<SyncObjectId> orphanedDeletes) 
                : base(treeHash, orphanedObjectIds)
            {
                OrphanedDeletes = orphanedDeletes;
            }

            /// <summary>
            /// Gets objects  that are already being deleted in upstream commit(s).
            /// </summary>
            public IReadOnlyCollection<SyncObjectId> OrphanedDeletes
            {
                get;
            }
        }

        private sealed class SyncFolderInfo
        {
            public SyncFolderInfo(SyncStoreTree tree, string name, string hash, SyncObjectId? parent)
            {
                Check.IsNotNull(tree, nameof(tree));
                Check.IsNotNull(name, nameof(name));

                Tree = tree;
                Name = name;
                Hash = hash;
                Parent = parent;
            }

            public SyncStoreTree Tree;
            public string Name;
            public string Hash;
            public SyncObjectId? Parent;
        }

        private sealed class TreeLoader : ITreeLoader
        {
            public IList<ISyncTreeObject> LoadTrees(string tree, ISyncStoreReader storeReader)
            {
                var res = new List<ISyncTreeObject>();
                LoadTrees(tree, storeReader, res);
                return res;
            }


            private static void LoadTrees(string treeHash, ISyncStoreReader storeReader, List<ISyncTreeObject> res, string name = null, SyncStoreTree parent = null, string parentHash = null)
            {
                if (storeReader.TryReadObject(new ObjectHash(treeHash), out SyncStoreTree tree))
                {
                    res.Add(new SyncTreeObject(name ?? string.Empty, tree.Id, parent?.Id, treeHash, parentHash, tree));
                    foreach (var obj in tree.Objects.Where(o => o.Type == TreeItemType.Tree))
                    {
                        LoadTrees(obj.Hash, storeReader, res, obj.Name, tree, treeHash);
                    }
                }
            }
        }

        private sealed partial class DiffRecordsSorter
        {
            private readonly IEnumerable<DiffRecord> _diffs;
            private readonly IReadOnlyCollection<DiffRecord.Move> _moveDiffs;

            private readonly ILookup<SyncObjectId, DiffRecord.Create> _createDiffsById;
            private readonly ILookup<SyncObjectId, DiffRecord.Move> _moveDiffsById;
            private readonly ILookup<SyncObjectId, DiffRecord.Move> _moveDiffsByPrevParentId;
            private readonly ILookup<SyncObjectId, DiffRecord.Delete> _deleteDiffsByParentId;

            public Lazy<IEnumerable<DiffRecord>> Sorted
            {
                get
                {
                    return new Lazy<IEnumerable<DiffRecord>>(() => SortGraph());
                }
            }

            public IGraph<DiffRecord> Graph
            {
                get
                {
                    return _graph;
                }
            }
        }
    }
}
