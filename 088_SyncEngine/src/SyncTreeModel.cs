/*
 * Builds an immutable, integer-indexed snapshot of the store's tree graph from the document cache,
 * then answers path queries against it. The constructor walks every tree reachable from the active
 * commits breadth-first and gives each hash an index. It fills parallel lists by that index: the
 * listed item, the child indices of each loaded tree, and the parent index. Queries climb parents
 * to rebuild a name path, or recurse down children to find paths that are too long or folders with
 * trailing whitespace. The factory creates a new snapshot on each call, so later cache changes
 * need a new model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Extensions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model.Store;
using SyncEngine.Utilities;

namespace SyncEngine
{
    /// <summary>
    /// Provides a basis for tree model querying, where this implementation captures the state of the model at initialization and cannot be modified.
    /// </summary>
    internal sealed class SyncTreeModelReadOnly : ISyncTreeModel
    {
        // In _parentIndex, this indicates that there are no parents for a tree index.
        private const int INVALID_TREE_PARENT = -1;

        /// <summary>
        /// Listed item for each model index, or null for a hash that was only seeded as a root and
        /// never listed inside a tree.
        /// </summary>
        private readonly List<SyncStoreTree.TreeItem> _treeItems;

        /// <summary>
        /// Maps every seen hash, tree or item, to its model index; loaded trees take the lowest
        /// indices.
        /// </summary>
        private readonly Dictionary<string, int> _hashToIndex;

        /// <summary>
        /// Child index lists, one per loaded tree; an index at or beyond its count has no children
        /// here.
        /// </summary>
        private readonly List<List<int>> _treeModel;

        /// <summary>
        /// Maps a tree or file object id to the model index of the hash recorded for it first.
        /// </summary>
        private readonly Dictionary<SyncObjectId, int> _permIdsToHashes;

        /// <summary>
        /// Parent model index for every index, INVALID_TREE_PARENT for hashes never listed as a
        /// child.
        /// </summary>
        private readonly List<int> _parentIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncTreeModelReadOnly"/> class.
        /// </summary>
        /// <param name="docs">The model document data source.</param>
        public SyncTreeModelReadOnly(ISyncDocumentCache docs)
        {
            // tree hash to item hashes
            var treeToItems = new Dictionary<string, List<string>>(StringComparer.Ordinal);

            // Object id to hash; it also marks trees already walked, so a second hash with the
            // same tree id is skipped along with its contents.
            var allLiveTreeIds = new Dictionary<SyncObjectId, string>();

            // hash <-> parent hash
            var parentLookup = new Dictionary<string, string>(StringComparer.Ordinal);
            // Hash to the first TreeItem that listed it; it supplies names and types for the index
            // lists.
            var listedItemLookup = new Dictionary<string, SyncStoreTree.TreeItem>(StringComparer.Ordinal);

            // The queue is seeded with the active commit hashes, which are loaded as tree objects
            // and become the roots of the walk.
            var treesToLoad = new Queue<string>();
            foreach (var commitHash in docs.GetActiveCommits())
            {
                treesToLoad.Enqueue(commitHash);
            }

            while (treesToLoad.Count > 0)
            {
                var currentHash = treesToLoad.Dequeue();
                var tree = docs.LoadTreeObject(currentHash);
                // A missing tree, or one whose id is already recorded, adds nothing, so its
                // children are never queued.
                if (tree == null || allLiveTreeIds.ContainsKey(tree.Id))
                {
                    continue;
                }

                allLiveTreeIds.Add(tree.Id, currentHash);
                treeToItems.Add(currentHash, new List<string>(tree.Objects.Count));

                foreach (var item in tree.Objects)
                {
                    // An item hash listed more than once across the loaded trees keeps the first
                    // item and parent seen in walk order.
                    if (!listedItemLookup.ContainsKey(item.Hash))
                    {
                        listedItemLookup.Add(item.Hash, item);
                    }

                    treeToItems[currentHash].Add(item.Hash);
                    if (!parentLookup.ContainsKey(item.Hash))
                    {
                        parentLookup.Add(item.Hash, currentHash);
                    }
                    if (item.Type == TreeItemType.Tree)
                    {
                        treesToLoad.Enqueue(item.Hash);
                    }

                    // File ids are recorded only if absent, so the first hash seen for an id wins.
                    // For example, if two trees list different hashes with the same file id, the
                    // one reached first in breadth-first order is kept.
                    if (item.Type == TreeItemType.File && !allLiveTreeIds.ContainsKey(item.Id))
                    {
                        allLiveTreeIds[item.Id] = item.Hash;
                    }
                }
            }

            // Indices are dealt out as the next toAdd count, so each new hash takes 0, 1, 2 and so
            // on in order.
            var toAdd = new HashSet<string>();
            _hashToIndex = new Dictionary<string, int>();

            // Loaded trees are numbered before their items. This keeps each tree's index below
            // treeToItems.Count, which the recursive queries use to tell trees with children from
            // leaves.
            foreach (var hash in treeToItems.Keys)
            {
                if (!_hashToIndex.ContainsKey(hash))
                {
                    _hashToIndex.Add(hash, toAdd.Count);
                    toAdd.Add(hash);
                }
            }

            // Only item hashes not already numbered as loaded trees get new indices, after every
            // tree index.
            foreach (var hashEntryPair in treeToItems)
            {
                foreach (var hash in hashEntryPair.Value)
                {
                    if (!_hashToIndex.ContainsKey(hash))
                    {
                        _hashToIndex.Add(hash, toAdd.Count);
                        toAdd.Add(hash);
                    }
                }
            }

            _treeItems = new List<SyncStoreTree.TreeItem>();
            foreach (var hash in toAdd)
            {
                if (listedItemLookup.TryGetValue(hash, out var treeItem))
                {
                    _treeItems.Add(treeItem);
                }
                else
                {
                    // A null placeholder keeps _treeItems aligned with the indices when a hash was
                    // never listed as an item.
                    _treeItems.Add(null);
                }
            }

            // Exactly one child list for each loaded tree, which matches the tree indices 0 to
            // treeToItems.Count - 1.
            _treeModel = new List<List<int>>();
            for (var i = 0; i < treeToItems.Count; i++)
            {
                _treeModel.Add(new List<int>());
            }

            foreach (var hashEntryPair in treeToItems)
            {
                var point = _hashToIndex[hashEntryPair.Key];
                foreach (var hash in hashEntryPair.Value)
                {
                    _treeModel[point].Add(_hashToIndex[hash]);
                }
            }

            // Every index starts without a parent; only hashes listed as children get a real
            // parent below.
            _parentIndex = new List<int>();
            for (var i = 0; i < _hashToIndex.Count; i++)
            {
                _parentIndex.Add(INVALID_TREE_PARENT);
            }

            foreach (var parentPair in parentLookup)
            {
                _parentIndex[_hashToIndex[parentPair.Key]] = _hashToIndex[parentPair.Value];
            }

            // Translates the id-to-hash map into an id-to-index map used by
            // LookupObjectIdAsModelIndex.
            _permIdsToHashes = new Dictionary<SyncObjectId, int>();
            foreach (var treeId in allLiveTreeIds)
            {
                if (!_permIdsToHashes.ContainsKey(treeId.Key))
                {
                    _permIdsToHashes.Add(treeId.Key, _hashToIndex[treeId.Value]);
                }
            }
        }

        /// <inheritdoc/>
        public int? LookupObjectIdAsModelIndex(SyncObjectId permId)
        {
            // An id not reached from the active commits gives null rather than an index.
            if (!_permIdsToHashes.TryGetValue(permId, out var modelIndex))
            {
                return null;
            }

            return modelIndex;
        }

        /// <inheritdoc/>
        public IEnumerable<string> GetNamesFromRootToIndex(int modelIndex)
        {
            // Climbing parents yields names leaf first; the stack reverses them. For example, file
            // "b.txt" under folder "a" under a seeded root gives ["a", "b.txt"], because the
            // root's null item adds no name.
            var parts = new Stack<string>();
            while (modelIndex != INVALID_TREE_PARENT)
            {
                var treeItem = _treeItems[modelIndex];
                if (treeItem != null)
                {
                    parts.Push(treeItem.Name);
                }

                modelIndex = _parentIndex[modelIndex];
            }

            return parts.ToList();
        }

        /// <inheritdoc/>
        public bool HasLongPath(string pathRoot, string treeHash, int maxPathLength)
        {
            bool HasLongPathRecursive(int treeIndex, string currentPath)
            {
                // An index outside the child lists is a leaf or an unwalked tree, so it has
                // nothing to check.
                if (treeIndex >= _treeModel.Count)
                {
                    return false;
                }

                foreach (var childIndex in _treeModel[treeIndex])
                {
                    var treeItem = _treeItems[childIndex];
                    if (treeItem == null)
                    {
                        continue;
                    }

                    // The length counts the separator that Path.Combine inserts. For example, root
                    // "C:\w" plus child "abc" gives "C:\w\abc", 8 characters, which is over a
                    // maximum of 7.
                    var childPath = Path.Combine(currentPath, treeItem.Name);
                    if (childPath.Length > maxPathLength)
                    {
                        return true;
                    }

                    // Only folders are descended, and the first path over the limit stops the
                    // whole search with true.
                    if (treeItem.Type == TreeItemType.Tree
                        && HasLongPathRecursive(childIndex, childPath))
                    {
                        return true;
                    }
                }

                return false;
            }

            // A tree hash that is not in the snapshot reports no long paths.
            if (!_hashToIndex.TryGetValue(treeHash, out var initialTreeIndex))
            {
                return false;
            }

            return HasLongPathRecursive(initialTreeIndex, pathRoot);
        }

        /// <inheritdoc/>
        public IEnumerable<string> GetLongPaths(string pathRoot, string treeHash, int maxPathLength)
        {
            if (!_hashToIndex.TryGetValue(treeHash, out var initialTreeIndex))
            {
                return Enumerable.Empty<string>();
            }

            var results = new List<string>();
            void GetLongPathRecursive(int treeIndex, string currentPath)
            {
                if (treeIndex >= _treeModel.Count)
                {
                    return;
                }

                foreach (var childIndex in _treeModel[treeIndex])
                {
                    var treeItem = _treeItems[childIndex];
                    if (treeItem == null)
                    {
                        continue;
                    }

                    var childPath = Path.Combine(currentPath, treeItem.Name);
                    if (childPath.Length > maxPathLength)
                    {
                        results.Add(childPath);
                    }

                    // The walk descends even below a path already over the limit, so a long folder
                    // and each of its descendants are all listed.
                    if (treeItem.Type == TreeItemType.Tree)
                    {
                        GetLongPathRecursive(childIndex, childPath);
                    }
                }
            }

            GetLongPathRecursive(initialTreeIndex, pathRoot);
            return results;
        }

        /// <inheritdoc/>
        public IEnumerable<string> GetTrailingWhitespacePaths(string pathRoot, string treeHash)
        {
            if (!_hashToIndex.TryGetValue(treeHash, out var initialTreeIndex))
            {
                return Enumerable.Empty<string>();
            }

            var foundPaths = new List<string>();
            // parts holds the folder names from the starting tree down to the current depth; each
            // push is matched by the pop after the child is handled.
            void FindTrailingWhitespacePathsRecursive(int treeIndex, Stack<string> parts)
            {
                if (treeIndex >= _treeModel.Count)
                {
                    return;
                }

                foreach (var childIndex in _treeModel[treeIndex])
                {
                    var treeItem = _treeItems[childIndex];
                    // Files are skipped, so only folder names are tested and only folders are
                    // descended.
                    if (treeItem == null || treeItem.Type != TreeItemType.Tree)
                    {
                        continue;
                    }

                    var hasWhitespace = treeItem.Name.HasTrailingWhitespace();

                    parts.Push(treeItem.Name);

                    if (hasWhitespace)
                    {
                        var fullPathParts = new string[1 + parts.Count];
                        fullPathParts[0] = pathRoot;

                        // Reversing the stack puts names in root-first order after pathRoot before
                        // they are combined.
                        Array.Copy(parts.Reverse().ToArray(), 0, fullPathParts, 1, parts.Count);

                        foundPaths.Add(Path.Combine(fullPathParts));
                    }
                    else
                    {
                        // A folder with trailing whitespace is reported but not entered, so
                        // flagged folders nested below it are not reported separately.
                        FindTrailingWhitespacePathsRecursive(childIndex, parts);
                    }

                    parts.Pop();
                }
            }

            FindTrailingWhitespacePathsRecursive(initialTreeIndex, new Stack<string>());

            return foundPaths;
        }
    }

    /// <summary>
    /// Provides an implementation of <see cref="ISyncTreeModelFactory"/> for constructing a SyncEngine <see cref="ISyncTreeModel"/> object.
    /// </summary>
    public sealed class SyncTreeModelFactory : ISyncTreeModelFactory
    {
        /// <inheritdoc/>
        public ISyncTreeModel Create(ISyncDocumentCache documentCache)
        {
            // Each call builds a new snapshot from the cache's current state.
            return new SyncTreeModelReadOnly(documentCache);
        }
    }
}
