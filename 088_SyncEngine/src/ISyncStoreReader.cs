using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model.Store;

namespace SyncEngine
{
    /// <summary>
    /// Interface for reading the store.
    /// </summary>
    public interface ISyncStoreReader : IDisposable
    {
        /// <summary>
        /// Gets the root tree identifier or subscriptions
        /// </summary>
        SyncObjectId TreeObjectRootId { get; }

        /// <summary>
        /// Get the remote state for this store for the shared team document.
        /// </summary>
        RemoteState GetRemoteState();

        /// <summary>
        /// The shared (forked) commit for syncing up.
        /// </summary>
        IObjectHash GetSharedCommitHash();

        /// <summary>
        /// Gets all objects of a specific type from the underlying store.
        /// </summary>
        /// <typeparam name="T">The type of object to return</typeparam>
        IEnumerable<T> GetAllObjects<T>() where T : class, ISyncStoreObject;

        /// <summary>
        /// Gets all objects of a specific type from the underlying store, along with each object's hash.
        /// </summary>
        /// <typeparam name="T">The type of object to return</typeparam>
        IEnumerable<SyncStoreObjectWithHash<T>> GetAllObjectsWithHashes<T>() where T : class, ISyncStoreObject;

        /// <summary>
        /// The most recent head for this client (updates with every workspace update as the skinny tree)
        /// </summary>
        IObjectHash GetLocalCommitHash();

        /// <summary>
        /// The synthetic commit set by SetWorkspaceScanCommitHash.
        /// </summary>
        IObjectHash GetWorkspaceScanCommitHash();
        
        /// <summary>
        /// Reads an object from the store with a lookup by hash. May throw a db exception. Use <see cref="ISyncStore.LockStore"/> and/or <see cref="ISyncStore.LockStoreForRead"/> to ensure thread
        /// safety.
        /// </summary>
        /// <typeparam name="T">The type of object to return</typeparam>
        /// <param name="hash">Object primary key lookup hash to read</param>
        /// <param name="value">The value to get from the store or null if not found</param>
        /// <returns>True if the item is found or false otherwise</returns>
        bool TryReadObject<T>(IObjectHash hash, [NotNullWhen(true)] out T value) where T : class, ISyncStoreObject;
        
        /// <summary>
        /// Try to read an object from the store. Returns null if the object isn't found.
        /// </summary>
        T ReadObject<T>(IObjectHash hash) where T : class, ISyncStoreObject;

        /// <summary>
        /// Gets an object for the document cache.
        /// </summary>
        ISyncDocumentCache GetActiveDocumentCache();

        /// <summary>
        /// Gets a tree model for editing the current store and not having access to the underlying tree or file cache (like
        /// in the server)
        /// </summary>
        ISyncTreeModel GetActiveTreeModel();
    }
}
