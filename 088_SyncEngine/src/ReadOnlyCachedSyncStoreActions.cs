/*
 * Answers store reads from an in-memory document cache first and falls back to the wrapped
 * ISyncStoreReader, forwarding every commit-hash, remote-state and model query straight to that
 * reader. Only TryReadObject and ReadObject consult the cache, and only when the requested type is
 * exactly SyncStoreTree or SyncStoreFile. Bulk object enumeration returns nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Autodesk.Extensions;

using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model;
using SyncEngine.Model.Store;

namespace SyncEngine
{
    // This class presents a version of SyncStoreActions that has its hot data cached
    // in memory.
    public sealed class ReadOnlyCachedSyncStoreActions : ISyncStoreReader, IDisposable
    {
        /// <summary>
        /// Taken once from the wrapped reader at construction, so this instance keeps reading from
        /// that cache even though GetActiveDocumentCache asks the reader again on each call.
        /// </summary>
        private readonly ISyncDocumentCache documentCache;

        ISyncStoreReader _reader { get; }

        public ReadOnlyCachedSyncStoreActions(ISyncStoreReader realSyncStore)
        {
            Check.IsNotNull(realSyncStore, nameof(realSyncStore));
            _reader = realSyncStore;
            documentCache = realSyncStore.GetActiveDocumentCache();
        }

        public SyncObjectId TreeObjectRootId => _reader.TreeObjectRootId;

#region Dispose Management

        public void Dispose()
        {
        }

#endregion

        public IObjectHash GetLocalCommitHash()
        {
            return _reader.GetLocalCommitHash();
        }

        public RemoteState GetRemoteState()
        {
            return _reader.GetRemoteState();
        }

        public IObjectHash GetSharedCommitHash()
        {
            return _reader.GetSharedCommitHash();
        }

        public IObjectHash GetWorkspaceScanCommitHash()
        {
            return _reader.GetWorkspaceScanCommitHash();
        }

        /// <summary>
        /// Unlike TryReadObject, a missing object becomes an ArgumentException naming the hash.
        /// </summary>
        public T ReadObject<T>(IObjectHash hash)
            where T : class, ISyncStoreObject
        {
            if (!TryReadObject(hash, out T result))
            {
                throw new ArgumentException($"Cannot read object {hash}");
            }

            return result;
        }

        public bool TryReadObject<T>(IObjectHash hash, [NotNullWhen(true)] out T? value)
            where T : class, ISyncStoreObject
        {
            // Compares types exactly, so a request for a base type such as ISyncStoreObject skips
            // both cache checks and goes to the wrapped reader.
            if (typeof(T) == typeof(SyncStoreTree))
            {
                var cacheTree = documentCache.LoadTreeObject(hash.Value);
                if (cacheTree is T convertedCacheTree)
                {
                    value = convertedCacheTree;
                    return true;
                }
            }

            if (typeof(T) == typeof(SyncStoreFile))
            {
                var cacheFile = documentCache.LoadFileObject(hash.Value);
                if (cacheFile is T convertedCacheTree)
                {
                    value = convertedCacheTree;
                    return true;
                }
            }

            // Reached on a cache miss or for any other type. The reader's return value is ignored,
            // and only the out value decides the outcome.
            _reader.TryReadObject(hash, out ISyncStoreObject? realValue);

            if (realValue == null)
            {
                value = default;
                return false;
            }

            if (realValue is T convertedValue)
            {
                value = convertedValue;
                return true;
            }

            // The object exists but is not a T, for example a file stored under a hash requested
            // as a tree, and this throws instead of returning false.
            throw new InvalidOperationException($"Unexpected object type in database for object {hash}");
        }

        IEnumerable<T> ISyncStoreReader.GetAllObjects<T>()
        {
            // This type of query is not supported by this type.
            return Enumerable.Empty<T>();
        }

        IEnumerable<SyncStoreObjectWithHash<T>> ISyncStoreReader.GetAllObjectsWithHashes<T>()
        {
            // This type of query is not supported by this type.
            return Enumerable.Empty<SyncStoreObjectWithHash<T>>();
        }

        public ISyncDocumentCache GetActiveDocumentCache()
        {
            return _reader.GetActiveDocumentCache();
        }
        
        public ISyncTreeModel GetActiveTreeModel()
        {
            return _reader.GetActiveTreeModel();
        }
    }
}
