/*
 * Holds the tree-diff, store-copy and revert-dependency parts of SyncOperations. DiffTree loads
 * every tree under two root hashes and sets aside trees whose hash appears on both sides. It
 * expands only the remaining trees into file objects, then matches objects by SyncObjectId to emit
 * deletes, creates, modifies and moves. Paths come from PathForObject, which climbs ParentId links
 * through the per-side tree dictionaries. InitStoreFrom copies objects and commit pointers between
 * stores. CalculateRevertDependencies diffs the shared and local commits in both directions and
 * walks the reverse diff for each requested record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Autodesk.Extensions.Collections;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model;
using SyncEngine.Model.Store;

namespace SyncEngine
{
    public sealed partial class SyncOperations : ISyncOperations
    {

        #region Diff

        /// <summary>
        /// Computes the diff between two trees.
        /// </summary>
        /// <param name="from">The start tree.</param>
        /// <param name="to">The tree to compare to.</param>
        /// <param name="storeReader">Objects reader</param>
        /// <returns>The differences: deletions and creations first, then modifications and moves.</returns>
        public List<DiffRecord> DiffTree(ObjectHash from, ObjectHash to, ISyncStoreReader storeReader)
        {
            // Also the result when both roots are equal; records are appended in the order
            // deletes, creates, then per matched object a modify and/or move.
            var changes = new List<DiffRecord>();

            // Equal root hashes mean identical content, so no trees are loaded at all.
            if (from.Equals(to))
            {
                return changes;
            }

            var fromTrees = _treeLoader.LoadTrees(from, storeReader);
            var toTrees = _treeLoader.LoadTrees(to, storeReader);

            // A tree hash present on both sides has identical content, so its file entries never
            // need to be expanded or compared.
            HashSet<string> sameHashes = fromTrees.Select(x => x.Hash).Intersect(toTrees.Select(x => x.Hash)).AsHashSet();

            var fromTreesList = fromTrees.Where(t => !sameHashes.Contains(t.Hash)).ToList();
            var toTreesList = toTrees.Where(t => !sameHashes.Contains(t.Hash)).ToList();

            // Only changed trees are keyed here, so parent lookups for objects placed under an
            // unchanged tree find nothing; ToDictionary throws if an id repeats within one side.
            var fromTreesDict = fromTreesList.ToDictionary(k => k.Id, v => v);
            var toTreesDict = toTreesList.ToDictionary(k => k.Id, v => v);

            // Every file hash referenced by a changed tree on either side is collected and
            // deduplicated, so each file object is read once for both sides.
            List<string> fileHashes = fromTreesList.Concat(toTreesList).Select(x => (SyncStoreTree)x.Object)
                                                   .SelectMany(x => x.Objects.Where(c => c.Type == TreeItemType.File))
                                                   .Select(x => x.Hash)
                                                   .Distinct()
                                                   .ToList();

            Dictionary<string, SyncStoreFile> files = ReadFiles(storeReader, fileHashes);

            // A file entry whose hash is missing from files makes the indexer inside FilterFiles
            // throw KeyNotFoundException.
            List<ISyncTreeObject> fromObjects = FilterFiles(fromTreesList, files);
            List<ISyncTreeObject> toObjects = FilterFiles(toTreesList, files);

            // Unfiltered trees are concatenated here, so unchanged trees still take part in id
            // matching and can still be reported as moved or renamed.
            List<ISyncTreeObject> allFromTreeObjects = fromTrees.Concat(fromObjects).ToList();
            List<ISyncTreeObject> allToTreeObjects = toTrees.Concat(toObjects).ToList();

            // Objects are identified across the two sides by SyncObjectId alone, not by hash or
            // path.
            HashSet<SyncObjectId> commonIds = allFromTreeObjects.Select(x => x.Id).Intersect(allToTreeObjects.Select(x => x.Id)).AsHashSet();

            // Ids found only on the from side become deletes, with parent and path resolved
            // against the from-side dictionary.
            changes.AddRange(allFromTreeObjects.Where(x => !commonIds.Contains(x.Id)).Select(k => new DiffRecord.Delete(k.ToDiffObject(ParentIn(k, fromTreesDict), storeReader), PathForObject(k, fromTreesDict))));

            // Ids found only on the to side become creates, resolved against the to-side
            // dictionary.
            changes.AddRange(allToTreeObjects.Where(x => !commonIds.Contains(x.Id)).Select(c => new DiffRecord.Create(c.ToDiffObject(ParentIn(c, toTreesDict), storeReader), PathForObject(c, toTreesDict))));


            // Both sequences hold the common ids sorted the same way, so Zip pairs counterparts,
            // e.g. from ids [3,1] and to ids [1,3] both sort to [1,3], giving pairs (1,1) and
            // (3,3); this relies on each id appearing once per side.
            List<(ISyncTreeObject From, ISyncTreeObject To)> zipped = allFromTreeObjects.Where(x => commonIds.Contains(x.Id))
                                                                                        .OrderBy(x => x.Id)
                                                                                        .Zip(allToTreeObjects.Where(x => commonIds.Contains(x.Id)).OrderBy(x => x.Id),
                                                                                             (First, Second) => (First, Second))
                                                                                        .ToList();

            foreach (( ISyncTreeObject From, ISyncTreeObject To) in zipped)
            {
                // Stays null for a root object or when the parent is not among the changed
                // from-side trees.
                ISyncTreeObject fromParent = null;
                if (From.ParentId is var fromParentId && fromParentId.HasValue)
                {
                    fromTreesDict.TryGetValue(fromParentId.Value, out fromParent);
                }

                ISyncTreeObject toParent = null;
                if (To.ParentId is var toParentId && toParentId.HasValue)
                {
                    toTreesDict.TryGetValue(toParentId.Value, out toParent);
                }

                // Only files yield Modify records; a tree whose hash changed is covered by the
                // records of its changed children.
                if (From.Hash != To.Hash && From.Object is SyncStoreFile)
                {
                    changes.Add(new DiffRecord.Modify(
                                                      To.ToDiffObject(toParent, storeReader),
                                                      PathForObject(To, toTreesDict),
                                                      From.ToDiffObject(fromParent, storeReader)));
                }

                // A rename counts as a move, and one object can get both a Modify and a Move
                // record.
                if (From.ParentId != To.ParentId || From.Name != To.Name)
                {
                    changes.Add(new DiffRecord.Move(To.ToDiffObject(toParent, storeReader),
                                                    PathForObject(To, toTreesDict),
                                                    From.ToDiffObject(fromParent, storeReader),
                                                    PathForObject(From, fromTreesDict)));
                }
            }

            return changes;

            // Turns each File entry of a tree into a SyncTreeObject whose id comes from the stored
            // file, whose parent is the containing tree, and which carries both the entry hash and
            // the tree hash.
            List<ISyncTreeObject> FilterFiles(List<ISyncTreeObject> trees, Dictionary<string, SyncStoreFile> files)
            {
                var allItems = new List<ISyncTreeObject>();

                foreach (ISyncTreeObject tree in trees)
                {
                    IEnumerable<SyncTreeObject> items = ((SyncStoreTree)tree.Object).Objects.Where(x => x.Type == TreeItemType.File)
                                                                                    .Select(x => (TreeItem: x, Obj: files[x.Hash]))
                                                                                    .Select(x => new SyncTreeObject(x.TreeItem.Name,
                                                                                                                    x.Obj.Id,
                                                                                                                    tree.Id,
                                                                                                                    x.TreeItem.Hash,
                                                                                                                    tree.Hash,
                                                                                                                    x.Obj));
                    allItems.AddRange(items);
                }

                return allItems;
            }

            // Returns null when the object has no parent id or its parent is not in the given
            // dictionary.
            static ISyncTreeObject ParentIn(ISyncTreeObject o, Dictionary<SyncObjectId, ISyncTreeObject> trees) =>
                o.ParentId.HasValue && trees.TryGetValue(o.ParentId.Value, out var parent) ? parent : null;
        }
        #endregion

        #region calling implementation

        /// <summary>
        /// Joins names from the topmost ancestor down to the object, e.g. c under b under root a
        /// yields ancestors b, a, reversed to a, b, then c, giving Path.Combine("a", "b", "c").
        /// </summary>
        private static RelativePath PathForObject(ISyncTreeObject o, Dictionary<SyncObjectId, ISyncTreeObject> trees)
        {
            Check.IsNotNull(o, nameof(o));

            return new RelativePath(System.IO.Path.Combine(GetAncestors(o, trees)
                                                     .Reverse()
                                                     .Append(o)
                                                     .Select(obj => obj.Name)
                                                     .ToArray()));

            static IEnumerable<ISyncTreeObject> GetAncestors(ISyncTreeObject syncTreeObject, IReadOnlyDictionary<SyncObjectId, ISyncTreeObject> trees)
            {
                // Lazily climbs parent links; an ancestor absent from trees makes the indexer
                // throw KeyNotFoundException.
                while (syncTreeObject.ParentId is var parentId && parentId.HasValue)
                {
                    syncTreeObject = trees[parentId.Value];
                    yield return syncTreeObject;
                }
            }
        }
        #endregion

        #region New merge

        /// <summary>
        /// Syncs two stores.
        /// Should be called when there are no local changes.
        /// </summary>
        /// <param name="sourceStore"> The store from where the transaction occurs</param>
        /// <param name="destinationStore"> The store that will receive the transaction</param>
        public void InitStoreFrom(ISyncStoreActions sourceStore, ISyncStoreActions destinationStore)
        {
            // The source's pointers and remote state are read before any object is copied.
            IObjectHash localCommitHash = sourceStore.GetLocalCommitHash();
            IObjectHash sharedCommitHash = sourceStore.GetSharedCommitHash();
            RemoteState remoteState = sourceStore.GetRemoteState();

            // Files, then trees, then commits are written, and the pointers are set only after
            // every object has been copied.
            WriteObjectsOfType<SyncStoreFile>(sourceStore, destinationStore);
            WriteObjectsOfType<SyncStoreTree>(sourceStore, destinationStore);
            WriteObjectsOfType<SyncStoreCommit>(sourceStore, destinationStore);

            // The local hash is rebuilt as an ObjectHash from its Value, while the shared hash is
            // passed on as the interface instance.
            destinationStore.SetLocalCommitHash((ObjectHash)localCommitHash.Value);
            destinationStore.SetSharedCommitHash(sharedCommitHash);
            destinationStore.SetRemoteState(remoteState);
        }
        #endregion

        /// <inheritdoc cref="ISyncOperations.CalculateRevertDependencies" />
        public IReadOnlyCollection<CalculateDependenciesResult> CalculateRevertDependencies(IEnumerable<DiffRecord> diffRecords, string sharedCommit, string localCommit, ISyncStoreReader storeReader)
        {
            // The forward diff is used only for the membership check; the reverse diff supplies
            // the records that are returned.
            var localDiffRecords = DiffCommit(sharedCommit, localCommit, storeReader);
            var reverseDiffRecords = DiffCommit(localCommit, sharedCommit, storeReader);

            List<DiffRecord> sortedDiffRecords = null;
            var result = new List<CalculateDependenciesResult>();

            foreach (var recordToRevert in diffRecords)
            {
                // A record not in the local diff gets a false result with three empty lists, so
                // results stay aligned one to one with the input order.
                if (!localDiffRecords.Contains(recordToRevert))
                {
                    result.Add(new CalculateDependenciesResult(false, new List<DiffRecord>(), new List<DiffRecord>(), new List<DiffRecord>()));
                    continue;
                }

                // The reverse diff is sorted lazily, once, and only if at least one record needs
                // it.
                sortedDiffRecords ??= SortDiffRecords(reverseDiffRecords);

                result.Add(CalculateDependenciesInternal(recordToRevert.Object.SyncObject.Id, sortedDiffRecords));
            }

            return result;
        }

        #region calculate revert dependencies:
        /// <summary>
        ///     Calculates the object which must be modified in the shared commit as well,
        ///     in order to merge the specified object from the local commit (revert local commit diff).
        /// </summary>
        /// <param name="objectId">The object to find the dependencies to.</param>
        /// <param name="reverseDiff">
        ///     The local commit diff to share commit.
        /// </param>
        /// <returns>
        ///     The records of the objects which must be changed; parents which must be restored; and siblings
        ///     which are changed together with the specified object.
        /// </returns>
        private CalculateDependenciesResult CalculateDependenciesInternal(SyncObjectId objectId, IReadOnlyCollection<DiffRecord> reverseDiff)
        {
            // changesNeeded also serves as the visited set, which stops the recursion when parents
            // and siblings refer back to each other.
            var changesNeeded = new HashSet<SyncObjectId>();
            var restoredParents = new HashSet<SyncObjectId>();
            var changedSiblings = new HashSet<SyncObjectId>();

            StepIntoObject(objectId, false, false);

            // Needed changes exclude Delete records, restored parents keep only Create records,
            // and siblings keep every record for their ids.
            return new CalculateDependenciesResult(true, reverseDiff.Where(r => changesNeeded.Contains(r.Object.SyncObject.Id) && !(r is DiffRecord.Delete)).ToList(),
                                                   reverseDiff.Where(r => restoredParents.Contains(r.Object.SyncObject.Id) && r is DiffRecord.Create).ToList(),
                                                   reverseDiff.Where(r => changedSiblings.Contains(r.Object.SyncObject.Id))
                                                              .ToList());

            // An object's records are needed; a parent it is placed under that the revert must
            // recreate is needed as a restored parent; a record of another object on the same
            // path is changed together with it as a sibling.
            void StepIntoObject(SyncObjectId id, bool isParent, bool isSibling)
            {
                // The flags are recorded before the visited check, so an object first reached
                // directly and later as a parent or sibling is still marked.
                if (isParent) restoredParents.Add(id);
                if (isSibling) changedSiblings.Add(id);
                if (!changesNeeded.Add(id))
                {
                    return;
                }

                foreach (DiffRecord record in reverseDiff.Where(r => r.Object.SyncObject.Id.Equals(id)).ToList())
                {
                    SyncObjectId parentId = record.Object.SyncObject.ParentId;
                    // The parent is followed only when this record is not a delete and the reverse
                    // diff creates that parent.
                    if (!(record is DiffRecord.Delete) && reverseDiff.Any(r => r is DiffRecord.Create && r.Object.SyncObject.Id.Equals(parentId)))
                    {
                        StepIntoObject(parentId, true, false);
                    }

                    // Records of other objects at the same path count as siblings, compared
                    // case-insensitively, so "Docs/a.txt" matches "docs/A.TXT".
                    foreach (DiffRecord sibling in reverseDiff.Where(r => !r.Object.SyncObject.Id.Equals(id)
                                 && string.Equals(r.Path.Value, record.Path.Value, StringComparison.OrdinalIgnoreCase)).ToList())
                    {
                        StepIntoObject(sibling.Object.SyncObject.Id, false, true);
                    }
                }
            }
        }
        #endregion
    }
}
