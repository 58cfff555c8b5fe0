/*
 * Keeps sync objects (files, trees and commits) in a LiteDB database as JSON, each keyed by a hash
 * of its serialized form, next to a small metadata collection of named pointers: local, remote,
 * shared and workspace-scan. All reads and writes go through LockStore or LockStoreForRead. These
 * hand the resource locker's lock to GetSyncStoreActionsOnLock, which wraps it in a
 * LockedSyncStoreLiteDb, and disposing that wrapper releases the lock. The active document cache
 * and tree model are rebuilt from the remote state and shared commit whenever either pointer is
 * written. Disposing the store closes the connection, after which locking throws
 * DatabaseShutdownException.
 */
using Autodesk.Common.Exceptions;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Storage;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Synchronization;
using Melvitia.FileSystem.Common.Contracts;
using LiteDB;
using Newtonsoft.Json;
using SyncEngine.Exceptions;
using SyncEngine.Model.Store;
using SyncEngine.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace SyncEngine
{
    /// <summary>
    /// Owns the LiteDB connection and the current tree model; LockedSyncStoreLiteDb reaches both
    /// through its Owner reference.
    /// </summary>
    public sealed class SyncStoreLiteDb : ISyncStore, IDisposable
    {
        /// <summary>
        /// LiteDB collection names: one for named pointers, one for hashed object documents.
        /// </summary>
        private static readonly string TableMetadata = "metadata";
        private static readonly string TableDocuments = "documents";

        /// <summary>
        /// Ids of the metadata entries; each name is the BsonId of at most one metadata row.
        /// </summary>
        private static readonly string LocalCommitDocumentName = "local";
        private static readonly string RemoteStateDocumentName = "remote";
        private static readonly string SharedCommitDocumentName = "shared";
        private static readonly string WorkspaceScanCommitDocumentName = "workspace-scan";

        /// <summary>
        /// Hands out LockedSyncStoreLiteDb instances built by GetSyncStoreActionsOnLock.
        /// </summary>
        private readonly IResourceLocker<LockedSyncStoreLiteDb> _syncStoreLocker;
        private readonly ILogger? _logger;
        private readonly ISyncTreeModelFactory _syncTreeModelFactory;
        /// <summary>
        /// Set to null by Dispose; Connection then throws and GetSyncStoreActionsOnLock raises
        /// DatabaseShutdownException.
        /// </summary>
        private ILiteDatabase? _connection;
        /// <summary>
        /// Replaced wholesale by RefreshSyncTree rather than mutated.
        /// </summary>
        private ISyncTreeModel _syncTreeModel;

        /// <summary>
        /// The root hash of the SyncTree files
        /// </summary>
        public SyncObjectId TreeRootObjectId { get; }
        /// <summary>
        /// Non-null view of _connection that throws once the store has been disposed.
        /// </summary>
        internal ILiteDatabase Connection => _connection.GetNonNullOrThrow(nameof(_connection), nameof(Connection));
        public SyncStoreEngineType EngineType => SyncStoreEngineType.LiteDb;

        /// <summary>
        /// The logger is not null-checked, so _logger may be null and every log call uses the
        /// null-conditional operator.
        /// </summary>
        public SyncStoreLiteDb(
            ILiteDatabase liteDatabase, 
            SyncObjectId treeObjectRootId, 
            ISyncTreeModelFactory syncTreeModelFactory, 
            ISynchronizationFactory synchronizationFactory, 
            ILogger logger)
        {
            Check.IsNotNull(liteDatabase, nameof(liteDatabase));
            // Only the Value of the root id is checked, not the id itself.
            Check.IsNotNull(treeObjectRootId.Value, nameof(treeObjectRootId));
            Check.IsNotNull(syncTreeModelFactory, nameof(syncTreeModelFactory));
            Check.IsNotNull(synchronizationFactory, nameof(synchronizationFactory));

            _syncStoreLocker = synchronizationFactory.CreateResourceLocker(
                GetSyncStoreActionsOnLock, 
                $"{nameof(SyncStoreLiteDb)}");
            _syncTreeModelFactory = syncTreeModelFactory;
            _logger = logger?.CreateContextLogger(new[] { nameof(SyncStoreLiteDb) });
            _connection = liteDatabase;
            TreeRootObjectId = treeObjectRootId;

            // Indexes are set up before the tree model is built, because building it reads both
            // collections.
            InitDatabase();
            _syncTreeModel = CreateSyncTreeModel();
        }

        /// <summary>
        /// Builds a fresh cache by scanning the whole database, then passes it to the factory.
        /// </summary>
        private ISyncTreeModel CreateSyncTreeModel()
        {
            var cache = GetActiveDocumentCache();
            return _syncTreeModelFactory.Create(cache);
        }

        /// <summary>
        /// Called after the remote state or shared commit changes, since those pointers decide
        /// which trees are active.
        /// </summary>
        private void RefreshSyncTree()
        {
            _syncTreeModel = CreateSyncTreeModel();
        }

        public ISyncTreeModel GetActiveTreeModel() => _syncTreeModel;

        /// <summary>
        /// Scans every stored document. Tree and file documents are indexed by hash, while commit
        /// documents are used only if a kept pointer names them. Example: "remote" holds
        /// {"Commit":"a1",...} and "shared" holds "b2", so commitsToKeep is {a1, b2} and the Tree
        /// of each of those two commits becomes an active tree.
        /// </summary>
        public ISyncDocumentCache GetActiveDocumentCache()
        {
            var documents = Connection.GetCollection<DocumentModel>(TableDocuments);
            var metadata = Connection.GetCollection<MetadataDocumentModel>(TableMetadata);

            var treeEntries = new Dictionary<string, string>(StringComparer.Ordinal);
            var fileEntries = new Dictionary<string, string>(StringComparer.Ordinal);
            var activeTrees = new List<string>();

            // All metadata rows are loaded first and filtered in memory by name.
            var remoteStateOrCommit = metadata.FindAll().ToList()
                .Where(doc => doc.Name.Equals(SharedCommitDocumentName) || doc.Name.Equals(RemoteStateDocumentName))
                .Select(doc => doc.Value);
            // For all sync trees whose commit is RemoteState.Commit or SharedCommit, load and cache the tree
            var commitsToKeep = new HashSet<string>();
            foreach (var rscValue in remoteStateOrCommit)
            {
                // A value starting with "{" is read as a serialized RemoteState. Anything else,
                // such as the plain hash written by SetSharedCommitHash, is taken as a commit hash
                // directly.
                if (rscValue.StartsWith("{"))
                {
                    var remoteState = JsonConvert.DeserializeObject<RemoteState>(rscValue);
                    // JSON is valid but some values are unexpectedly null pr default
                    if (remoteState is not null)
                    {
                        commitsToKeep.Add(remoteState.Commit);
                    }
                } 
                else
                {
                    // We need to handle old database, where the metadata value pointed directly to a commit object
                    commitsToKeep.Add(rscValue);
                }
            }

            // Only the first entry per hash is kept in each dictionary. Commit documents are
            // matched in scan order, so activeTrees follows the collection order.
            foreach (var doc in documents.FindAll())
            {
                if (doc.Type.Equals(nameof(SyncStoreTree)))
                {
                    if (!treeEntries.ContainsKey(doc.Hash))
                    {
                        treeEntries.Add(doc.Hash, doc.Value);
                    }
                } 
                else if (doc.Type.Equals(nameof(SyncStoreFile)))
                {
                    if (!fileEntries.ContainsKey(doc.Hash))
                    {
                        fileEntries.Add(doc.Hash, doc.Value);
                    }
                }
                else if (commitsToKeep.Contains(doc.Hash)) // must be a commit
                {
                    var commit = JsonConvert.DeserializeObject<SyncStoreCommit>(doc.Value);
                    // JSON is valid but some values are unexpectedly null pr default
                    if (commit is not null)
                    {
                        activeTrees.Add(commit.Tree);
                    }
                }
            }

            return new SyncDocumentCache(activeTrees, treeEntries, fileEntries);
        }

        /// <summary>
        /// Runs on every construction; LiteDB's EnsureIndex leaves an index that already exists
        /// untouched.
        /// </summary>
        private void InitDatabase()
        {
            var objects = Connection.GetCollection<DocumentModel>(TableDocuments);
            _ = objects.EnsureIndex(x => x.Hash, unique: false);

            var metadata = Connection.GetCollection<MetadataDocumentModel>(TableMetadata);
            _ = metadata.EnsureIndex(x => x.Name, unique: false);
        }

        /// <summary>
        /// Locks the sync store for exclusive read and write access. The lock has to be disposed when no longer used
        /// </summary>
        public ISyncStoreActions LockStore([CallerMemberName] string? callerMemberName = null)
        {
            // No cancellation token is passed, so the wait for the lock cannot be cancelled from
            // here.
            return _syncStoreLocker.Lock(CancellationToken.None, callerMemberName).Resource;
        }

        /// <summary>
        /// Gets the current lock depending on the operation, use the returned value in the using block
        /// </summary>
        public ISyncStoreReader LockStoreForRead([CallerMemberName] string? callerMemberName = null)
        {
            // Uses the same locker and call as LockStore, so readers and writers go through one
            // lock.
            return _syncStoreLocker.Lock(CancellationToken.None, callerMemberName).Resource;
        }

        /// <summary>
        /// Callback given to the resource locker; disposableLock is the lock handle that must be
        /// released when the returned wrapper is disposed.
        /// </summary>
        private LockedSyncStoreLiteDb GetSyncStoreActionsOnLock(IDisposable disposableLock)
        {
            // Refuses to hand out a view once Dispose has cleared the connection.
            if (_connection is null)
            {
                throw new DatabaseShutdownException(
                    message: $"The {nameof(LiteDB)} database has already been shut down");
            }

            // The performance log stays open for as long as the lock is held, so it times the
            // lock's lifetime.
            var performanceLog = _logger?.CreatePerformanceLog(
                LogType.Debug,
                new[] { "SyncStore", "Locks" },
                null,
                nameof(SyncStoreLiteDb) + ".LockStore");
            // The dispose action releases the lock first and then closes the performance log.
            return new LockedSyncStoreLiteDb(this, () =>
            {
                disposableLock.Dispose();
                performanceLog?.Dispose();
            });
        }

        /// <summary>
        /// Clearing the field makes later Connection access and locking fail instead of using a
        /// disposed database.
        /// </summary>
        public void Dispose()
        {
            _connection?.Dispose();
            _connection = null;
        }

        /// <summary>
        /// Hash is the BsonId, so writing an object with an existing hash replaces that row. Type
        /// holds the CLR class name, which readers compare against nameof(SyncStoreFile),
        /// SyncStoreTree and SyncStoreCommit.
        /// </summary>
        private sealed record DocumentModel
        {
            [BsonId]
            public string Hash { get; init; }
            public string Type { get; init; }
            public string Value { get; init; }

            public DocumentModel(string Hash, string Type, string Value)
            {
                this.Hash = Hash;
                this.Type = Type;
                this.Value = Value;
            }
        }

        /// <summary>
        /// A named pointer; Name is the BsonId, so each name maps to a single row.
        /// </summary>
        private sealed record MetadataDocumentModel
        {
            [BsonId]
            public string Name { get; init; }
            public string Value { get; init; }

            public MetadataDocumentModel(string Name, string Value)
            {
                this.Name = Name;
                this.Value = Value;
            }
        }

        /// <summary>
        /// Per-lock view of the store that does all reads and writes through the owner's
        /// connection.
        /// </summary>
        private sealed class LockedSyncStoreLiteDb : ISyncStoreActions
        {
            private Action OnDisposedAction { get; }
            public ILiteDatabase Connection => Owner.Connection;
            private SyncStoreLiteDb Owner { get; }
            private ILogger? Logger => Owner._logger;
            /// <summary>
            /// Keeps the dispose action, and with it the lock release, from running twice.
            /// </summary>
            private bool Disposed { get; set; }
            public SyncObjectId TreeObjectRootId => Owner.TreeRootObjectId;

            public LockedSyncStoreLiteDb(SyncStoreLiteDb owner, Action onDisposed)
            {
                Check.IsNotNull(owner, nameof(owner));
                Check.IsNotNull(onDisposed, nameof(onDisposed));

                OnDisposedAction = onDisposed;
                Owner = owner;
            }

            public void Dispose()
            {
                if (Disposed)
                {
                    return;
                }
                Disposed = true;
                OnDisposedAction();
            }

            /// <summary>
            /// Throws if the "local" entry has never been written.
            /// </summary>
            public IObjectHash GetLocalCommitHash()
            {
                return new ObjectHash(GetFromTableMetadaOrThrow(LocalCommitDocumentName, d => d.Value));
            }

            /// <inheritdoc />
            public IObjectHash GetWorkspaceScanCommitHash()
            {
                // An absent entry yields an ObjectHash built from an empty string instead of an
                // error, provided the failure surfaces as InvalidOperationException.
                try
                {
                    return new ObjectHash(GetFromTableMetadaOrThrow(WorkspaceScanCommitDocumentName, d => d.Value));
                }
                catch (InvalidOperationException)
                {
                    return new ObjectHash(string.Empty);
                }
            }

            /// <summary>
            /// The local function turns a stored JSON null into an InvalidOperationException rather
            /// than returning null.
            /// </summary>
            public RemoteState GetRemoteState()
            {
                static RemoteState GetRemoteState(MetadataDocumentModel c)
                    => JsonConvert.DeserializeObject<RemoteState>(c.Value) ?? throw new InvalidOperationException($"Remote State unexpectedly deserialized to null");
                return GetFromTableMetadaOrThrow(RemoteStateDocumentName, GetRemoteState);
            }

            public IObjectHash GetSharedCommitHash()
            {
                return new ObjectHash(GetFromTableMetadaOrThrow(SharedCommitDocumentName, d => d.Value));
            }

            /// <summary>
            /// callerMemberName names the public getter in the error. For example,
            /// GetSharedCommitHash with no "shared" row reports that GetSharedCommitHash was called
            /// before the entry existed.
            /// </summary>
            private T GetFromTableMetadaOrThrow<T>(string id, Func<MetadataDocumentModel, T> converter, [CallerMemberName] string callerMemberName = "")
            {
                return LiteDbUtil.RunThrowing(() =>
                {
                    var commit = Connection.GetCollection<MetadataDocumentModel>(TableMetadata).FindById(id)
                                 ?? throw new InvalidOperationException(
                                     $"Attempt to call {callerMemberName} when it does not (yet) exist in the database");
                    return converter(commit);
                }, $"Failed to read metadata entry '{id}' from the sync store");
            }

            /// <summary>
            /// The hash is stored as a bare string, not JSON, which is why readers treat values
            /// without a leading "{" as commit hashes.
            /// </summary>
            public void SetLocalCommitHash(ObjectHash hash)
            {
                SetMetadataDocumentModelValue(LocalCommitDocumentName, hash, Convert);

                static string Convert(ObjectHash h)
                {
                    return h.Value;
                }
            }

            public void SetWorkspaceScanCommitHash(IObjectHash hash)
            {
                SetMetadataDocumentModelValue(WorkspaceScanCommitDocumentName, hash, Convert);

                static string Convert(IObjectHash h)
                {
                    return h.Value;
                }
            }

            /// <summary>
            /// The state is written as JSON before the tree is refreshed, so the rebuilt cache sees
            /// the new commit.
            /// </summary>
            public void SetRemoteState(RemoteState remoteState)
            {
                SetMetadataDocumentModelValue(RemoteStateDocumentName, remoteState, SerializeRemoteState);
                static string SerializeRemoteState(RemoteState rs)
                {
                    return JsonConvert.SerializeObject(rs, JsonOptions.Options);
                }
                Owner.RefreshSyncTree();
            }

            /// <summary>
            /// Reads the current remote state, which throws if none exists, and writes a new one
            /// with the given commit and the old sync token.
            /// </summary>
            public void SetRemoteStateKeepingSyncToken(ObjectHash hash)
            {
                var lastRemoteState = GetRemoteState();
                _ = lastRemoteState.GetNonNullOrThrow(nameof(lastRemoteState), nameof(SetRemoteStateKeepingSyncToken));

                SetRemoteState(new RemoteState(commit: hash.Value, syncToken: lastRemoteState.SyncToken));
            }

            /// <summary>
            /// Stored as a bare hash, then the tree model is rebuilt because the shared commit
            /// selects active trees.
            /// </summary>
            public void SetSharedCommitHash(IObjectHash hash)
            {
                SetMetadataDocumentModelValue(SharedCommitDocumentName, hash, hash => hash.Value);
                Owner.RefreshSyncTree();
            }

            /// <summary>
            /// Upsert replaces any existing row with the same name, so each pointer holds only its
            /// latest value.
            /// </summary>
            private void SetMetadataDocumentModelValue<T>(string name, T value, Func<T, string> converter)
            {
                Connection.GetCollection<MetadataDocumentModel>(TableMetadata).Upsert(
                    new MetadataDocumentModel(name, converter(value)));
            }

            /// <summary>
            /// The object is normalized before serializing, and the hash is computed from that JSON
            /// text, so objects with identical serialized text share one hash.
            /// </summary>
            public (ObjectHash, object) SerializeObject(ISyncStoreObject record)
            {
                var serialized = JsonConvert.SerializeObject(record.Normalize(), JsonOptions.Options);
                return (serialized.ToSha256(), serialized);
            }

            /// <summary>
            /// Rewriting an existing object upserts the same row with the same content. The type
            /// name saved here must match the names TryDeserializeDocumentModel switches on.
            /// </summary>
            public ObjectHash WriteObject(ISyncStoreObject record)
            {
                var (hash, serialized) = SerializeObject(record);
                _ = Connection
                    .GetCollection<DocumentModel>(TableDocuments)
                    .Upsert(new DocumentModel(hash, record.GetType().Name, (string)serialized));

                return hash;
            }

            /// <summary>
            /// Returns null when no document has that hash, which TryReadObject treats as missing.
            /// </summary>
            internal DocumentModel? ReadObject(IObjectHash hash)
            {
                return LiteDbUtil.RunThrowing(() => Connection
                        .GetCollection<DocumentModel>(TableDocuments)
                        .FindById(hash.Value), $"Failed to read object '{hash.Value}' from the sync store");
            }

            public IEnumerable<T> GetAllObjects<T>() where T : class, ISyncStoreObject
            {
                return GetAllObjectsOfType<T, T>((obj, _) => obj);
            }
            public IEnumerable<SyncStoreObjectWithHash<T>> GetAllObjectsWithHashes<T>() where T : class, ISyncStoreObject
            {
                return GetAllObjectsOfType<T, SyncStoreObjectWithHash<T>>((obj, model) => new SyncStoreObjectWithHash<T>(obj, model.Hash));
            }

            /// <summary>
            /// Selects documents by stored type name and skips any that fail to deserialize or are
            /// not of type T, so bad rows are dropped from the result instead of failing the call.
            /// </summary>
            private IEnumerable<TResult> GetAllObjectsOfType<T, TResult>(Func<T, DocumentModel, TResult> createFunc) where T : class, ISyncStoreObject
            {
                var typeName = typeof(T).Name;

                // The interface name is rejected because no document is stored under it.
                if (typeName.Equals("ISyncStoreObject"))
                {
                    throw new ArgumentException($"Not allowed to use {typeName} for generic argument T");
                }

                // If the collection lookup gives null, an empty sequence is used.
                var models = Connection
                                 .GetCollection<DocumentModel>(TableDocuments)
                                 ?.Find(x => x.Type == typeName) ?? [];
                var results = new List<TResult>();

                foreach (var model in models)
                {
                    if (TryDeserializeDocumentModel(model) is T obj)
                    {
                        results.Add(createFunc(obj, model));
                    }
                }

                return results;
            }

            private bool TryParseObject<T>(DocumentModel m, [NotNullWhen(true)] out T? result) where T: class, ISyncStoreObject
            {
                if (TryDeserializeDocumentModel(m) is T deserialized)
                {
                    result = deserialized;
                    return true;
                }
                result = null;
                return false;
            }

            /// <summary>
            /// Only JsonException is caught and logged as null. An unknown type name throws
            /// InvalidOperationException to the caller.
            /// </summary>
            private ISyncStoreObject? TryDeserializeDocumentModel(DocumentModel m)
            {
                try
                {
                    return m.Type switch
                    {
                        nameof(SyncStoreFile) => JsonConvert.DeserializeObject<SyncStoreFile>(m.Value),
                        nameof(SyncStoreTree) => JsonConvert.DeserializeObject<SyncStoreTree>(m.Value),
                        nameof(SyncStoreCommit) => JsonConvert.DeserializeObject<SyncStoreCommit>(m.Value),
                        _ => throw new InvalidOperationException($"Unexpected object type in database for object {m.Hash}")
                    };
                }
                catch (JsonException ex)
                {
                    Logger?.Log(LogType.Error, null, null, ex, $"Corrupt or incompatible data for object '{{Hash}}' (type '{{Type}}') in the sync store", m.Hash, m.Type);
                    return null;
                }
            }

            /// <summary>
            /// Throws StorageException when the object is absent, corrupt, or of a different type
            /// than T.
            /// </summary>
            public T ReadObject<T>(IObjectHash hash) where T : class, ISyncStoreObject
            {
                if (TryReadObject<T>(hash, out var o))
                {
                    return o;
                }

                throw new StorageException($"Cannot read object {hash} from LiteDB store — referenced object is missing");
            }
            /// <summary>
            /// Returns false both when no document has the hash and when it cannot be parsed as T.
            /// </summary>
            public bool TryReadObject<T>(IObjectHash hash, [NotNullWhen(true)] out T? value) where T : class, ISyncStoreObject
            {
                if (ReadObject(hash) is DocumentModel o)
                {
                    return TryParseObject(o, out value);
                }
                value = null;
                return false;
            }

            /// <summary>
            /// Both members pass through to the owner, so they see the cache and model as of the
            /// last refresh.
            /// </summary>
            public ISyncDocumentCache GetActiveDocumentCache()
            {
                return Owner.GetActiveDocumentCache();
            }

            public ISyncTreeModel GetActiveTreeModel() => Owner.GetActiveTreeModel();
        }
    }
}
