using Autodesk.Common.IO;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model.Store;
using System;
using System.Collections.Generic;

namespace Melvitia.Core
{
    /// <summary>
    /// Database collections being populated/modified by the "gather" phase of the workspace scanner.
    /// </summary>
    internal interface IWorkspaceScannerDatabaseCollections
    {
        #region Public Properties

        /// <summary>
        /// The collection of paths mapped to their ids based on database information.
        /// </summary>
        IDictionary<string, SyncObjectId> PathToId { get; }
        
        /// <summary>
        /// The collection of paths mapped to their hashes based on database information.
        /// </summary>
        IDictionary<string, string> PathToHash { get; }
        
        /// <summary>
        /// Lookups built during the gather phase: trees and files from the store, indexed by hash
        /// and by id.
        /// </summary>
        IReadOnlyDictionary<string, SyncStoreTree> TreeByHash { get; }
        IReadOnlyDictionary<SyncObjectId, SyncStoreTree> TreeById { get; }
        /// <summary>
        /// Files indexed by content hash. Several paths can share one hash, so the key is not
        /// unique per path.
        /// </summary>
        IReadOnlyDictionary<string, SyncStoreFile> FileByHash { get; }
        IReadOnlyDictionary<SyncObjectId, SyncStoreFile> FileById { get; }

        /// <summary>
        /// The collection of duplicates to remove from the database mapped by their paths.
        /// </summary>
        IDictionary<FileSystemPath, HashSet<SyncStoreTree.TreeItem>> DuplicatesToRemoveByPath { get; }
        
        /// <summary>
        /// Function that tries to determine the shared (online) id of a tree based on a path hash.
        /// </summary>
        Func<string, SyncObjectId?> LookupSharedTreeId { get; }
        #endregion
    }
}
