/*
 * Holds in-memory indexes over the sync store used during a workspace scan. Trees and files are
 * looked up both by content hash and by id, with two-way maps between paths and hashes and between
 * paths and ids. It also keeps the set of known ids and the tree items queued for removal as
 * duplicates, grouped by path. The interface exposes the tree and file indexes read-only but the
 * path maps and duplicate map as mutable dictionaries, all backed by the same instances.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Autodesk.Common.IO;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model.Store;
using static SyncEngine.Model.Store.SyncStoreTree;

namespace Melvitia.Core
{
    internal sealed class WorkspaceScannerDatabaseCollections : IWorkspaceScannerDatabaseCollections
    {
        public string TreeHash { get; set; } = String.Empty;
        public SyncObjectId TreeId { get; set; } = new SyncObjectId(String.Empty);
        /// <summary>
        /// Hash keys compare ordinally, so hashes that differ only in letter case are separate
        /// entries.
        /// </summary>
        public Dictionary<string, SyncStoreTree> TreeByHash { get; } = new Dictionary<string, SyncStoreTree>(StringComparer.Ordinal);
        public Dictionary<SyncObjectId, SyncStoreTree> TreeById { get; } = new Dictionary<SyncObjectId, SyncStoreTree>();

        public Dictionary<string, SyncStoreFile> FileByHash { get; } = new Dictionary<string, SyncStoreFile>(StringComparer.Ordinal);
        public Dictionary<SyncObjectId, SyncStoreFile> FileById { get; } = new Dictionary<SyncObjectId, SyncStoreFile>();

        public Dictionary<string, string> HashToPath { get; } = new Dictionary<string, string>(StringComparer.Ordinal);
        /// <summary>
        /// Path keys ignore case, so "A\b.txt" and "a\B.TXT" share one entry, while hash keys in
        /// HashToPath stay case-sensitive.
        /// </summary>
        public Dictionary<string, string> PathToHash { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public Dictionary<string, SyncObjectId> PathToId { get; } = new Dictionary<string, SyncObjectId>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<SyncObjectId, string> IdToPath { get; } = new Dictionary<SyncObjectId, string>();

        /// <summary>
        /// This delegate is assigned by the owner rather than built here. It stays null until set,
        /// and the interface property returns whatever is current at each read.
        /// </summary>
        public Func<string, SyncObjectId?> LookupSharedTreeId { get; set; }

        
        public HashSet<SyncObjectId> Ids { get; } = new HashSet<SyncObjectId>();

        // Cleanup
        public Dictionary<FileSystemPath, HashSet<TreeItem>> DuplicatesToRemove { get; } = new Dictionary<FileSystemPath, HashSet<TreeItem>>();

        IDictionary<string, SyncObjectId> IWorkspaceScannerDatabaseCollections.PathToId => PathToId;
        IDictionary<string, string> IWorkspaceScannerDatabaseCollections.PathToHash => PathToHash;

        IReadOnlyDictionary<string, SyncStoreTree> IWorkspaceScannerDatabaseCollections.TreeByHash => TreeByHash;
        IReadOnlyDictionary<SyncObjectId, SyncStoreTree> IWorkspaceScannerDatabaseCollections.TreeById => TreeById;
        IReadOnlyDictionary<string, SyncStoreFile> IWorkspaceScannerDatabaseCollections.FileByHash => FileByHash;
        IReadOnlyDictionary<SyncObjectId, SyncStoreFile> IWorkspaceScannerDatabaseCollections.FileById => FileById;

        // Cleanup
        IDictionary<FileSystemPath, HashSet<TreeItem>> IWorkspaceScannerDatabaseCollections.DuplicatesToRemoveByPath => DuplicatesToRemove;

        Func<string, SyncObjectId?> IWorkspaceScannerDatabaseCollections.LookupSharedTreeId => LookupSharedTreeId;
    }
}
