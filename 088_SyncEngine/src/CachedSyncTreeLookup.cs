/*
 * Resolves a relative path to a folder or file in a sync store tree. It walks the path components
 * from a starting tree, matching each name case-insensitively against the current tree's entries
 * and reading child trees and files through the store reader. Every folder reached on a walk is
 * remembered under the path built from the names actually stored, so later lookups can start from
 * the deepest remembered ancestor instead of the root. LookupObject drives the walk,
 * GetInitialTree picks the starting tree from that cache, and CreateSyncObject turns the final
 * store object into a SyncFolder or SyncFile.
 */
using NullableReferenceTypesSupport;

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Extensions;

using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model;
using SyncEngine.Model.Store;

namespace SyncEngine {
    /// <summary>
    /// A data structure for efficient lookups into a sync tree.
    /// Designed for one-at-a-time lookups.
    /// </summary>
    internal class CachedSyncTreeLookup {
        private readonly ISyncStoreReader _storeReader;
        private readonly SyncStoreTree _rootTree;
        /// <summary>
        /// Keyed by the path joined from stored names; each value keeps the tree plus those same
        /// names, so a lookup resuming from it can rebuild the full result path.
        /// </summary>
        private readonly Dictionary<RelativePath, (SyncStoreTree tree, IEnumerable<string> components)> _cachedTreesByPath = new Dictionary<RelativePath, (SyncStoreTree tree, IEnumerable<string> components)>();

        internal CachedSyncTreeLookup(ISyncStoreReader storeReader, SyncStoreTree tree) {
            Check.IsNotNull(storeReader, nameof(storeReader));
            Check.IsNotNull(tree, nameof(tree));

            _storeReader = storeReader;
            _rootTree = tree;
        }

        /// <summary>
        /// Returns null when a component has no match, when a file appears before the last
        /// component, or when the final object is neither a tree nor a file. Otherwise the result
        /// carries the object and a path spelled with the stored names, which may differ in casing
        /// from the input.
        /// </summary>
        public LookupSyncObjectResult? LookupObject(IRelativePath relativePath) {
            SyncObjectId parentId = default;
            string targetName = string.Empty;
            ISyncStoreObject targetObject = null;

            var initialTree = GetInitialTree(relativePath);
            var tree = initialTree.Tree;
            var leftoverComponents = initialTree.RemainingComponents;
            var consumedComponents = new Queue<string>(initialTree.SkipComponents);

            foreach(var (component, index) in leftoverComponents.Select((c, i) => (c, i))) {
                var candidate = tree.Objects.FirstOrDefault(x => string.Equals(x.Name, component, StringComparison.OrdinalIgnoreCase));
                // No entry matched this component, or the match has no name, so the path does not
                // exist.
                if (candidate?.Name == null) {
                    targetObject = null;
                    break;
                }

                // Parent and name are overwritten on every step, so after the loop they describe
                // only the last component matched.
                parentId = tree.Id;
                targetName = candidate.Name;
                consumedComponents.Enqueue(targetName);
                var targetHash = new ObjectHash(candidate.Hash);

                if (candidate.Type == TreeItemType.File) {
                    // A file can only end the path: for components a, b, c, a file named b makes
                    // the lookup fail.
                    if(index != leftoverComponents.Length - 1) {
                        targetObject = null;
                        break;
                    }
                    // this is the last thing in the path, so this is the file.
                    targetObject = _storeReader.ReadObject<SyncStoreFile>(targetHash);
                }
                else {
                    tree = _storeReader.ReadObject<SyncStoreTree>(targetHash);
                    targetObject = tree; // this is the last thing we found so far

                    // Cache all trees starting from the root. We can use these later if
                    // a lookup starts from this tree.
                    CacheTree(tree, consumedComponents.ToArray());
                }
            }

            if(targetObject == null) {
                return null;
            }

            var syncObject = CreateSyncObject(targetObject, parentId, targetName);
            if (syncObject == null) {
                return null;
            }

            // Construct the path that actually references the sync object
            var resultPath = ConstructPathFromComponents(consumedComponents);

            return new LookupSyncObjectResult(syncObject, resultPath);
        }

        private class GetInitialTreeResults {
            public GetInitialTreeResults(SyncStoreTree tree, string[] skipComponents, string[] remainingComponents) {
                Tree = tree;
                SkipComponents = skipComponents;
                RemainingComponents = remainingComponents;
            }

            public SyncStoreTree Tree { get; }
            public string[] SkipComponents { get; }
            public string[] RemainingComponents { get; }
        }

        private static RelativePath ConstructPathFromComponents(IEnumerable<string> components) {
            return new RelativePath(string.Join(Path.DirectorySeparatorChar.ToString(), components));
        }

        private void CacheTree(SyncStoreTree tree, IEnumerable<string> components) {
            var path = ConstructPathFromComponents(components);
            _cachedTreesByPath[path] = (tree, components);
        }

        /// <summary>
        /// Any other store object type yields null, which LookupObject passes on as a failed
        /// lookup.
        /// </summary>
        private static SyncObject? CreateSyncObject(ISyncStoreObject syncStoreObject, SyncObjectId parentId, string name) {
            switch (syncStoreObject) {
                case SyncStoreTree tree:
                    return new SyncFolder(tree.Id, parentId, tree.ProviderMetadata.GetNonNullOrThrow(nameof(tree.ProviderMetadata), nameof(CreateSyncObject)), name, tree.CreatedAt, tree.ModifiedAt);
                case SyncStoreFile file:
                    return new SyncFile(file.Id, parentId, file.ProviderMetadata.GetNonNullOrThrow(nameof(file.ProviderMetadata), nameof(CreateSyncObject)), name, file.Size, file.Version, file.CreatedAt, file.ModifiedAt);
            }

            return null;
        }

        /// <summary>
        /// Scans prefixes from longest to shortest and stops at the first cached one. The full path
        /// is never tried because i starts at Length - 2, so at least the last component is always
        /// left to walk, and that walk is what sets the parent id and name. With a/b cached and
        /// input a/b/c, i = 1 hits, giving skipped [a, b] and remaining [c].
        /// </summary>
        private GetInitialTreeResults GetInitialTree(IRelativePath path) {
            var tree = _rootTree;

            // An empty path splits into one empty component, which is then matched like any other
            // name.
            var pathComponents = path.Value.Split(Path.DirectorySeparatorChar).ToArray();
            
            // these are tree components skipped using caching
            IEnumerable<string> skippedComponents = Enumerable.Empty<string>();

            var remainingPathComponents = pathComponents;

            // If we have tree objects cached trying finding a related root node to get us closer to what we need to return
            if(_cachedTreesByPath.Any()) {
                // iterate over the components of the path backwards trying to find a cached tree to use instead of the root
                for (var i = pathComponents.Length - 2; i >= 0; i--) {
                    var partialPath = ConstructPathFromComponents(pathComponents.Take(i + 1));
                    if (_cachedTreesByPath.TryGetValue(partialPath, out var cachedStep)) {
                        (tree, skippedComponents) = cachedStep;
                        remainingPathComponents = pathComponents.Skip(i + 1).ToArray();
                        break;
                    }
                }
            }

            return new GetInitialTreeResults(tree, skippedComponents.ToArray(), remainingPathComponents);
        }
    }
}
