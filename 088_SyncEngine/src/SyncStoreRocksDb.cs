/*
 * Stores sync objects (files, trees and commits) and a few named metadata pointers in a RocksDB
 * key-value database, and every stored value begins with a one-character type tag. Each object is
 * serialized to JSON and keyed by a hash computed from that JSON. Fixed "meta-" keys record the
 * local, shared, workspace-scan and remote-origin commits. Callers get access through LockStore or
 * LockStoreForRead, which take the writer or reader side of one shared lock and return wrappers
 * that forward calls back to this store; disposing a wrapper releases its lock. When a writer
 * wrapper is disposed and the state cache asks for it, objects no longer reachable from the active
 * commits are deleted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Extensions.Collections;
using Melvitia.Common.Contracts.Storage;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.Synchronization;
using Melvitia.FileSystem.Common.Contracts;
using Newtonsoft.Json;
using RocksDbSharp;
using SyncEngine.Exceptions;
using SyncEngine.Model.Store;
using SyncEngine.Utilities;

namespace SyncEngine
{
    public sealed class SyncStoreRocksDb : ISyncStore
    {
        /// <summary>
        /// Every metadata key below starts with this prefix, and TrimUnreferencedObjects uses it to
        /// keep them out of the set of deletable keys.
        /// </summary>
        private const string MetaPrefix = "meta-";
        /// <summary>
        /// Unlike the other meta keys, this one holds a serialized RemoteState, whose Commit
        /// property carries the hash, rather than a bare ObjectHash.
        /// </summary>
        private const string MetaOrigin = "meta-origin";         // last hash of origin commit
        private const string MetaShared = "meta-shared";         // last commit synchronized with Melvitia
        private const string MetaLocal = "meta-local";           // last commit with local changes (which are a superset of the shared state)
        private const string MetaWorkspaceScan = "meta-workspace-scan"; // commit hash of latest workspace file-system scan

        private readonly RocksDb _rocksDb;
        private readonly ThreadSafeRWLock _rwLock;
        /// <summary>
        /// Set by Dispose while it holds the writer lock, and read by AcquireLockOrThrow after each
        /// acquire, so threads that were waiting on the lock see the shutdown.
        /// </summary>
        private volatile bool _isDisposed;
        /// <summary>
        /// Consulted when a writer wrapper is disposed to decide whether pruning runs, and told the
        /// prune time once a prune has completed.
        /// </summary>
        private readonly ISyncStoreStateCache _syncStoreStateCache;
        private readonly string _databaseLocation;
        private readonly ILogger? _logger;

        public SyncObjectId TreeRootObjectId { get; private set; }

        public SyncStoreEngineType EngineType => SyncStoreEngineType.RocksDB;

        public SyncStoreRocksDb(string databaseLocation, SyncObjectId treeObjectRootId, ISyncStoreStateCache syncStoreStateCache, ILogger logger)
        {
            Check.IsNotNull(databaseLocation, nameof(databaseLocation));
            Check.IsNotNull(treeObjectRootId.Value, nameof(treeObjectRootId));
            Check.IsNotNull(syncStoreStateCache, nameof(syncStoreStateCache));
            // The logger may be null; every log call uses the null-conditional operator, so a null
            // logger simply turns logging off.
            _logger = logger?.CreateContextLogger(new[] { nameof(SyncStoreRocksDb) });

            TreeRootObjectId = treeObjectRootId;

            // Creates the database if it is absent, uses RocksDB's strictest WAL recovery mode on
            // open, and allows concurrent memtable writes.
            DbOptions options = new DbOptions()
                .SetCreateIfMissing(true)
                .SetWalRecoveryMode(Recovery.AbsoluteConsistency)
                .SetAllowConcurrentMemtableWrite(true);

            _syncStoreStateCache = syncStoreStateCache;
            _databaseLocation = databaseLocation;
            _logger?.Log(LogType.Info, "Opening RocksDB store at {databaseLocation}", databaseLocation);
            // An open failure is raised through RocksDbUtil.RunThrowing with a message naming the
            // database path.
            _rocksDb = RocksDbOpen(options, databaseLocation);
            _rwLock = new ThreadSafeRWLock();
        }

        private static RocksDb RocksDbOpen(DbOptions options, string databaseLocation)
        {
            return RocksDbUtil.RunThrowing(() => RocksDb.Open(options, databaseLocation),
                $"Failed to open RocksDB store at '{databaseLocation}'");
        }

        /// <summary>
        /// Builds the message used for every wrapped operation, e.g. "Failed to read key
        /// 'meta-local' in RocksDB store at '&lt;path&gt;'", so a failure names both the key and
        /// the database.
        /// </summary>
        private string RocksFailureMessage(string operationClause)
        {
            return $"Failed to {operationClause} in RocksDB store at '{_databaseLocation}'";
        }

        private void ExecuteRocksDb(string operationClause, Action work)
        {
            RocksDbUtil.RunThrowing(work, RocksFailureMessage(operationClause));
        }

        private T ExecuteRocksDb<T>(string operationClause, Func<T> work)
        {
            return RocksDbUtil.RunThrowing(work, RocksFailureMessage(operationClause));
        }

        private void RocksDbPut(string key, string value)
        {
            ExecuteRocksDb($"write key '{key}'",
                () => _rocksDb.Put(key, value));
        }

        /// <summary>
        /// A null result means the key is absent; KVTryGet relies on that null to return false.
        /// </summary>
        [return: MaybeNull]
        private string RocksDbGet(string key)
        {
            return ExecuteRocksDb($"read key '{key}'",
                () => _rocksDb.Get(key));
        }

        private void RocksDbRemove(string key)
        {
            ExecuteRocksDb($"remove key '{key}'",
                () => _rocksDb.Remove(key));
        }

        /// <summary>
        /// The native flush options handle is destroyed in finally, so it is released even when the
        /// flush call fails.
        /// </summary>
        private void RocksDbFlush()
        {
            ExecuteRocksDb("flush store",
                () =>
                {
                    // RocksDbSharp 6.2.2 has no managed Flush; the native call does the same.
                    IntPtr flushOptions = Native.Instance.rocksdb_flushoptions_create();
                    try
                    {
                        Native.Instance.rocksdb_flush(_rocksDb.Handle, flushOptions);
                    }
                    finally
                    {
                        Native.Instance.rocksdb_flushoptions_destroy(flushOptions);
                    }
                });
        }

        /// <summary>
        /// Walks every key from first to last with an iterator that is disposed on exit, and
        /// decodes each key as ASCII. The result is a fully built set, so callers can remove keys
        /// while they iterate it.
        /// </summary>
        private HashSet<string> EnumerateKeysCore()
        {
            using Iterator iterator = _rocksDb.NewIterator();
            var keys = new HashSet<string>();
            iterator.SeekToFirst();
            while (iterator.Valid())
            {
                keys.Add(Encoding.ASCII.GetString(iterator.Key()));
                iterator.Next();
            }

            return keys;
        }

        /// <summary>
        /// Kind of a stored value, encoded as the first character of the stored string: F, T, C or
        /// M.
        /// </summary>
        public enum RecordType
        {
            File,
            Tree,
            Commit,
            Meta
        }

        /// <summary>
        /// Prefixes the value with the tag for its record type, so tree JSON "{...}" is stored as
        /// "T{...}". Any existing value under the same key is replaced.
        /// </summary>
        private void KVPut(string key, RecordType recordType, string value)
        {
            char c = recordType switch
            {
                RecordType.File => 'F',
                RecordType.Tree => 'T',
                RecordType.Commit => 'C',
                RecordType.Meta => 'M',
                _ => throw new ArgumentException($"Invalid record type {recordType}")
            };

            var qualifiedValue = c + value;
            RocksDbPut(key, qualifiedValue);
        }

        /// <summary>
        /// Reverses KVPut. It returns false when the key is absent, and otherwise splits off the
        /// tag character. An unknown tag throws ArgumentException rather than returning false.
        /// </summary>
        private bool KVTryGet(string key, out (RecordType recordType, string value) res)
        {
            res       = default;
            var val   = RocksDbGet(key);
            if (val == null)
                return false;

            RecordType recordType = val[0] switch
            {
                'F' => RecordType.File,
                'T' => RecordType.Tree,
                'C' => RecordType.Commit,
                'M' => RecordType.Meta,
                _ => throw new ArgumentException($"Invalid record type {val[0]}")
            };

            res = (recordType, val.Substring(1));
            return true;
        }

        private void KVRemove(string key)
        {
            RocksDbRemove(key);
        }

        /// <summary>
        /// Collects the commit hashes that the metadata currently points to, in the order local,
        /// shared, workspace scan, origin. Absent keys and non-meta records add nothing, so the
        /// result holds zero to four entries and can repeat a hash when two pointers name the same
        /// commit.
        /// </summary>
        private ObjectHash[] GetActiveCommits()
        {
            IEnumerable<ObjectHash> GetActiveCommitHash(string hash)
            {
                if (KVTryGet(hash, out var val))
                {
                    var (recordType, value) = val;
                    // A stored blank hash is not counted as an active commit.
                    if (recordType == RecordType.Meta && JsonConvert.DeserializeObject<ObjectHash>(value) is { } commitHash && !string.IsNullOrWhiteSpace(commitHash.Value))
                        return new[] { commitHash };
                }
                return Array.Empty<ObjectHash>();
            }
            IEnumerable<ObjectHash> GetActiveRemoteStateHash()
            {
                if (KVTryGet(MetaOrigin, out var val)) 
                {
                    var (recordType, value) = val;
                    // The origin entry is a RemoteState, so its Commit property supplies the hash;
                    // no blank check is applied on this path.
                    if (recordType == RecordType.Meta && JsonConvert.DeserializeObject<RemoteState>(value) is {} remoteState)
                        return new[] { new ObjectHash(remoteState.Commit) };
                }
                return Array.Empty<ObjectHash>();
            }

            var res = new List<ObjectHash>();
            res.AddRange(GetActiveCommitHash(MetaLocal));
            res.AddRange(GetActiveCommitHash(MetaShared));
            res.AddRange(GetActiveCommitHash(MetaWorkspaceScan));
            res.AddRange(GetActiveRemoteStateHash());
            return res.ToArray();
        }

        private void KVFlush()
        {
            RocksDbFlush();
        }

        public IEnumerable<string> KVGetKeys()
        {
            // Every call scans the whole database.
            return ExecuteRocksDb($"enumerate keys", EnumerateKeysCore);
        }



        #region "ISyncStore interface methods"
        /// <summary>
        /// Takes the writer lock first, so it waits until every open reader and writer wrapper has
        /// been disposed. It sets the flag while holding the lock, then releases and disposes the
        /// lock and finally the database. A thread blocked on the lock then either fails inside the
        /// acquire call or sees the flag in AcquireLockOrThrow.
        /// </summary>
        public void Dispose()
        {
            IDisposable writerLock = _rwLock.WriterLock();
            _isDisposed = true;
            writerLock.Dispose();
            _rwLock.Dispose();
            _rocksDb.Dispose();
        }

        /// <summary>
        /// Throws InvalidOperationException when the origin entry has never been written or does
        /// not hold a meta record.
        /// </summary>
        public RemoteState GetRemoteState()
        {
            return KVTryGet(MetaOrigin, out var val) &&
                   val is { recordType: RecordType.Meta } &&
                   JsonConvert.DeserializeObject<RemoteState>(val.value) is { } remoteState ? remoteState : throw new InvalidOperationException("Remote state not yet set");
        }

        internal void SetRemoteState(RemoteState remoteState)
        {
            // Each metadata setter flushes right after its put; object writes in WriteObject do
            // not.
            KVPut(MetaOrigin, RecordType.Meta, JsonConvert.SerializeObject(remoteState));
            KVFlush();
        }

        /// <summary>
        /// The origin must already be set, because GetRemoteState throws otherwise. Only the commit
        /// is replaced and the current sync token is carried over.
        /// </summary>
        internal void SetRemoteStateKeepingSyncToken(ObjectHash hash)
        {
            RemoteState curState = GetRemoteState();
            var newState = new RemoteState(hash.Value, curState.SyncToken);
            SetRemoteState(newState);
        }

        public IObjectHash GetSharedCommitHash()
        {
            return KVTryGet(MetaShared, out var val) &&
                   val is { recordType: RecordType.Meta } &&
                   JsonConvert.DeserializeObject<ObjectHash>(val.value) is { } commitHash ? commitHash : throw new InvalidOperationException("Shared state not yet set");
        }

        internal void SetSharedCommitHash(IObjectHash hash)
        {
            KVPut(MetaShared, RecordType.Meta, JsonConvert.SerializeObject(hash));
            KVFlush();
        }

        public IObjectHash GetLocalCommitHash()
        {
            return KVTryGet(MetaLocal, out var val) &&
                   val is { recordType: RecordType.Meta } &&
                   JsonConvert.DeserializeObject<ObjectHash>(val.value) is { } commitHash ? commitHash : throw new InvalidOperationException("Local state not yet set");
        }

        internal void SetLocalCommitHash(ObjectHash hash)
        {
            KVPut(MetaLocal, RecordType.Meta, JsonConvert.SerializeObject(hash));
            KVFlush();
        }

        /// <summary>
        /// Unlike the other pointer getters, a missing value yields an ObjectHash with an empty
        /// Value instead of throwing, so callers must check for the empty value.
        /// </summary>
        public IObjectHash GetWorkspaceScanCommitHash()
        {
            if (KVTryGet(MetaWorkspaceScan, out var val) &&
                val is { recordType: RecordType.Meta } &&
                JsonConvert.DeserializeObject<ObjectHash>(val.value) is { } commitHash)
                return commitHash;
            return new ObjectHash(string.Empty);
        }

        internal void SetWorkspaceScanCommitHash(IObjectHash hash)
        {
            KVPut(MetaWorkspaceScan, RecordType.Meta, JsonConvert.SerializeObject(hash));
            KVFlush();
        }

        /// <summary>
        /// Returns true when the store holds all minimal required meta values to operate.
        /// </summary>
        public bool IsFullyInitialized()
        {
            // Checks only that the three keys exist, not their tags or contents; the
            // workspace-scan pointer is not required.
            return KVTryGet(MetaLocal, out _) && KVTryGet(MetaShared, out _) && KVTryGet(MetaOrigin, out _);
        }

        /// <summary>
        /// Throws StorageException whenever TryReadObject returns false, which covers a stored
        /// record of another type as well as a missing key.
        /// </summary>
        public T ReadObject<T>(IObjectHash hash) where T : class, ISyncStoreObject
        {
            if (TryReadObject(hash, out T? value))
            {
                return value;
            }

            throw new StorageException($"Cannot read object {hash} from RocksDB store at '{_databaseLocation}' — referenced object is missing");
        }

        /// <summary>
        /// Deserializes according to the stored tag and then casts to T. Asking for the wrong type,
        /// e.g. SyncStoreFile for a key tagged T, returns false instead of throwing.
        /// </summary>
        public bool TryReadObject<T>(IObjectHash hash, [NotNullWhen(true)] out T? value) where T : class, ISyncStoreObject
        {
            if (!KVTryGet(hash.Value, out var info))
            {
                value = null;
                return false;
            }

            switch (info.recordType)
            {
                case RecordType.File:
                    value = JsonConvert.DeserializeObject<SyncStoreFile>(info.value) as T;
                    return value != null;
                case RecordType.Tree:
                    value = JsonConvert.DeserializeObject<SyncStoreTree>(info.value) as T;
                    return value != null;
                case RecordType.Commit:
                    value = JsonConvert.DeserializeObject<SyncStoreCommit>(info.value) as T;
                    return value != null;
                case RecordType.Meta:
                    // Meta values are raw strings, and string cannot implement ISyncStoreObject,
                    // so this branch never produces a value; metadata keys therefore drop out of
                    // GetAllObjects results.
                    value = info.value as T;
                    return value != null;
                default:
                    throw new InvalidOperationException($"Unexpected object type '{(char)info.recordType}' in database for object {hash.Value}");
            }
        }

        /// <summary>
        /// Normalizes the record and serializes it with the shared JSON options. The key is
        /// computed from that text alone, so equal normalized records get the same key and writing
        /// one again overwrites its entry with identical data.
        /// </summary>
        public static (ObjectHash hash, object blobToStore) SerializeObject(ISyncStoreObject record)
        {
            string value = JsonConvert.SerializeObject(record.Normalize(), JsonOptions.Options);
            ObjectHash key = value.ToSha256();
            return (key, value);
        }

        /// <summary>
        /// The tag is chosen from the record's runtime type, and the returned key is the one
        /// TryReadObject expects. Any other ISyncStoreObject type throws before anything is
        /// written.
        /// </summary>
        public ObjectHash WriteObject(ISyncStoreObject record)
        {
            (ObjectHash key, object value) = SerializeObject(record);
            if (record is SyncStoreFile)
            {
                KVPut(key, RecordType.File, value.ToString()!);
            }
            else if (record is SyncStoreTree)
            {
                KVPut(key, RecordType.Tree, value.ToString()!);
            }
            else if (record is SyncStoreCommit)
            {
                KVPut(key, RecordType.Commit, value.ToString()!);
            }
            else
            {
                throw new InvalidOperationException($"Unexpected object type {record.GetType().Name} in database for object {record}");
            }

            return key;
        }

        public IEnumerable<T> GetAllObjects<T>() where T : class, ISyncStoreObject
        {
            return GetAllObjectsOfType<T, T>((obj, _) => obj);
        }

        public IEnumerable<SyncStoreObjectWithHash<T>> GetAllObjectsWithHashes<T>() where T : class, ISyncStoreObject
        {
            return GetAllObjectsOfType<T, SyncStoreObjectWithHash<T>>((obj, modelKey) => new SyncStoreObjectWithHash<T>(obj, modelKey));
        }

        #region GetAllObjectsOfType
        /// <summary>
        /// Reads every key in the store and keeps only those that deserialize as T. The cost
        /// therefore grows with the whole store, and the results are built into a list before
        /// returning.
        /// </summary>
        private IEnumerable<TResult> GetAllObjectsOfType<T, TResult>(Func<T, string, TResult> createFunc) where T : class, ISyncStoreObject
        {
            string tName = typeof(T).Name;
            // Only the simple type name is compared, so this rejects the interface itself as the
            // generic argument.
            if (tName.Equals(nameof(ISyncStoreObject), StringComparison.Ordinal))
            {
                // ISyncStoreObject type offers no type-specific prefix, making direct querying of sub-classes impossible
                throw new ArgumentException("Not allowed to use " + nameof(ISyncStoreObject) + " for generic argument T");
            }

            IEnumerable<string> allKeys = KVGetKeys();
            var list = new List<TResult>();
            foreach (string key in allKeys)
            {
                if (TryReadObject(new ObjectHash(key), out T? obj))
                {
                    list.Add(createFunc.Invoke(obj, key));
                }
            }

            return list;
        }
        #endregion GetAllObjectsOfType

        /// <summary>
        /// Deletes objects that are unreachable from the current active commits, but only when some
        /// previously active commit has dropped out. For example, previous [A,B] and active [A,C]
        /// prunes because B is gone, while previous [A] and active [A,C] returns early.
        /// </summary>
        private void TrimUnreferencedObjects(ObjectHash[] previousCommits, ObjectHash[] activeCommits)
        {
            if (Array.TrueForAll(previousCommits, c => activeCommits.Contains(c)))
            {
                return;
            }

            using ISyncStoreActions writer = new StoreActions(this);
            var syncOps = new SyncOperations();
            // Candidate set is every key except metadata pointers.
            HashSet<string> allObjects = new HashSet<string>(KVGetKeys().Where(key => !key.StartsWith(MetaPrefix, StringComparison.Ordinal)));
            // Objects that SyncOperations reports as reachable from the active commits, plus the
            // commit keys themselves, are kept.
            HashSet<string> currentlyAccessibleObjects = new HashSet<string>(syncOps.GetAccessibleObjects(activeCommits, writer)
                                                                                .Concat(activeCommits.Select(c => c.Value)));
            foreach (string o in allObjects.Where(o => !currentlyAccessibleObjects.Contains(o)).AsHashSet()) // capture in case nested collection modification (changing objects in store)
            {
                KVRemove(o);
            }
        }

        /// <summary>
        /// Resolves each active commit to its tree hash and silently skips commits not found in the
        /// store. The cache therefore receives tree hashes, not commit hashes.
        /// </summary>
        public ISyncDocumentCache GetActiveDocumentCache()
        {
            var res = new List<string>();
            foreach (ObjectHash hash in GetActiveCommits())
            {
                if (TryReadObject(hash, out SyncStoreCommit? commit))
                {
                    res.Add(commit.Tree);
                }
            }

            return new DocumentCache(this, res.ToArray());
        }

        public ISyncTreeModel GetActiveTreeModel()
        {
            return new SyncTreeModelReadOnly(GetActiveDocumentCache());
        }

        /// <summary>
        /// Holds the writer lock for the lifetime of the returned wrapper. It snapshots the active
        /// commits at acquisition so that disposal can compare them with the commits active at that
        /// point.
        /// </summary>
        public ISyncStoreActions LockStore([CallerMemberName] string? callerMemberName = null)
        {
            IPerformanceLog? perfLogger = _logger?.CreatePerformanceLog(LogType.Debug, null, null,
                "RocksDB locking database for '{callerMemberName}' with read and write",
                callerMemberName ?? string.Empty);
            IDisposable lockHandle = AcquireLockOrThrow(_rwLock.WriterLock);
            // If reading the snapshot throws, the lock and performance log are released before the
            // exception propagates; otherwise the writer lock would stay held with no wrapper to
            // release it.
            var activeCommits = ExceptionUtils.ExecuteOrOnException(() => GetActiveCommits(), () =>
            {
                lockHandle.Dispose();
                perfLogger?.Dispose();
            });
            return new StoreActions(this, onDispose: () =>
            {
                try
                {
                    // Pruning runs inside the writer lock, and finally releases the lock and log
                    // even when pruning throws.
                    if (_syncStoreStateCache.NeedsPrune(_databaseLocation))
                    {
                        _logger?.Log(LogType.Info, "Pruning database at {_databaseLocation}", _databaseLocation);
                        // Trimming comes before SetLastPrunedTime, so a prune that throws is not
                        // recorded as done.
                        TrimUnreferencedObjects(activeCommits, GetActiveCommits());
                        _syncStoreStateCache.SetLastPrunedTime(_databaseLocation);
                    }
                }
                finally
                {
                    lockHandle.Dispose();
                    perfLogger?.Dispose();
                }
            });
        }

        public ISyncStoreReader LockStoreForRead([CallerMemberName] string? callerMemberName = null)
        {
            IPerformanceLog? perfLogger = _logger?.CreatePerformanceLog(LogType.Debug, null, null,
                "RocksDB locking database for '{callerMemberName}' as read only", callerMemberName ?? string.Empty);
            // Takes the reader side of the same lock that LockStore writes with; disposing the
            // returned reader releases it.
            IDisposable lockHandle = AcquireLockOrThrow(_rwLock.ReaderLock);
            return new StoreReader(this, onDispose: () =>
            {
                lockHandle.Dispose();
                perfLogger?.Dispose();
            });
        }

        /// <summary>
        /// Maps an ObjectDisposedException raised by the acquire call to DatabaseShutdownException,
        /// so callers see a single shutdown error.
        /// </summary>
        private IDisposable AcquireLockOrThrow(Func<IDisposable> acquire)
        {
            IDisposable lockHandle;
            try
            {
                lockHandle = acquire();
            }
            catch (ObjectDisposedException)
            {
                throw new DatabaseShutdownException("The RocksDB database has already been shut down");
            }

            // Checked after acquiring because Dispose sets the flag under the writer lock. A
            // waiter that gets the lock after Dispose released it must hand the lock back and
            // fail.
            if (_isDisposed)
            {
                lockHandle.Dispose();
                // We throw an exception here rather than just returning something denoting a locked store.
                // This avoids failures in deeper layers which can be harder to diagnose.
                throw new DatabaseShutdownException("The RocksDB database has already been shut down");
            }

            return lockHandle;
        }
        #endregion "ISyncStore interface methods"

        #region Inner classes
        /// <summary>
        /// Read-only view over a fixed array of tree hashes captured at creation. Its loaders
        /// return null for a missing key or for a record of another type.
        /// </summary>
        private sealed class DocumentCache : ISyncDocumentCache
        {
            private SyncStoreRocksDb _store;
            /// <summary>
            /// Holds the tree hashes passed by GetActiveDocumentCache, and returns them unchanged
            /// from GetActiveCommits.
            /// </summary>
            private readonly string[] _activeCommits;

            public DocumentCache(SyncStoreRocksDb store, string[] activeCommits)
            {
                _store = store;
                _activeCommits = activeCommits;
            }

            public IEnumerable<string> GetActiveCommits()
            {
                return _activeCommits;
            }

            public SyncStoreFile? LoadFileObject(string hash)
            {
                return _store.TryReadObject(new ObjectHash(hash), out SyncStoreFile? res) ? res : null;
            }

            public SyncStoreTree? LoadTreeObject(string hash)
            {
                return _store.TryReadObject(new ObjectHash(hash), out SyncStoreTree? res) ? res : null;
            }

        }
        
        /// <summary>
        /// Class for performing actions within the context of an object store.
        /// Disposing this object will also properly dispose locks and resources.
        /// </summary>
        private sealed class StoreActions : ISyncStoreActions
        {
            private readonly SyncStoreRocksDb _parent;
#nullable enable
            /// <summary>
            /// Null when the single-argument constructor is used, in which case Dispose does
            /// nothing.
            /// </summary>
            private readonly Action? _onDispose;
#nullable disable

            public StoreActions(SyncStoreRocksDb parent, Action onDispose)
            {
                _parent = parent;
                _onDispose = onDispose;
            }

            /// <summary>
            /// Create actions without anything to dispose or release
            /// </summary>
            public StoreActions(SyncStoreRocksDb parent) : this(parent, default)
            {
            }

            public SyncObjectId TreeObjectRootId => _parent.TreeRootObjectId;

            public void Dispose()
            {
                // For wrappers from LockStore this runs the prune check and then releases the
                // writer lock.
                _onDispose?.Invoke();
            }

            public ISyncDocumentCache GetActiveDocumentCache()
            {
                return _parent.GetActiveDocumentCache();
            }

            public ISyncTreeModel GetActiveTreeModel()
            {
                return _parent.GetActiveTreeModel();
            }

            public IObjectHash GetLocalCommitHash()
            {
                return _parent.GetLocalCommitHash();
            }

            public RemoteState GetRemoteState()
            {
                return _parent.GetRemoteState();
            }

            public IObjectHash GetWorkspaceScanCommitHash()
            {
                return _parent.GetWorkspaceScanCommitHash();
            }

            public IObjectHash GetSharedCommitHash()
            {
                return _parent.GetSharedCommitHash();
            }

            /// <summary>
            /// Needs no store state, so it calls the static serializer directly.
            /// </summary>
            public (ObjectHash, object) SerializeObject(ISyncStoreObject record)
            {
                return SyncStoreRocksDb.SerializeObject(record);
            }

            public void SetLocalCommitHash(ObjectHash hash)
            {
                _parent.SetLocalCommitHash(hash);
            }

            public void SetRemoteState(RemoteState remoteState)
            {
                _parent.SetRemoteState(remoteState);
            }

            public void SetRemoteStateKeepingSyncToken(ObjectHash hash)
            {
                _parent.SetRemoteStateKeepingSyncToken(hash);
            }

            public void SetSharedCommitHash(IObjectHash hash)
            {
                _parent.SetSharedCommitHash(hash);
            }

            public void SetWorkspaceScanCommitHash(IObjectHash hash)
            {
                _parent.SetWorkspaceScanCommitHash(hash);
            }

            public ObjectHash WriteObject(ISyncStoreObject record)
            {
                return _parent.WriteObject(record);
            }


            /// <summary>
            /// Read methods are implemented explicitly for ISyncStoreReader and forward to the
            /// parent, which performs no lock checks of its own.
            /// </summary>
            IEnumerable<T> ISyncStoreReader.GetAllObjects<T>()
            {
                return _parent.GetAllObjects<T>();
            }

            IEnumerable<SyncStoreObjectWithHash<T>> ISyncStoreReader.GetAllObjectsWithHashes<T>()
            {
                return _parent.GetAllObjectsWithHashes<T>();
            }

            T ISyncStoreReader.ReadObject<T>(IObjectHash hash)
            {
                return _parent.ReadObject<T>(hash);
            }

            bool ISyncStoreReader.TryReadObject<T>(IObjectHash hash, [NotNullWhen(true)] out T value)
            {
                return _parent.TryReadObject(hash, out value);
            }

        }

        /// <summary>
        /// Read-only counterpart of StoreActions returned by LockStoreForRead; it exposes no
        /// setters or writes.
        /// </summary>
        private sealed class StoreReader : ISyncStoreReader
        {
            private readonly SyncStoreRocksDb _parent;
            /// <summary>
            /// Always supplied by LockStoreForRead; it releases the reader lock and the performance
            /// log.
            /// </summary>
            private readonly Action _onDispose;

            public StoreReader(SyncStoreRocksDb parent, Action onDispose)
            {
                _parent = parent;
                _onDispose = onDispose;
            }

            public SyncObjectId TreeObjectRootId => _parent.TreeRootObjectId;

            public void Dispose()
            {
                _onDispose();
            }

            public ISyncDocumentCache GetActiveDocumentCache()
            {
                return _parent.GetActiveDocumentCache();
            }

            public ISyncTreeModel GetActiveTreeModel()
            {
                return _parent.GetActiveTreeModel();
            }

            public IObjectHash GetLocalCommitHash()
            {
                return _parent.GetLocalCommitHash();
            }

            public RemoteState GetRemoteState()
            {
                return _parent.GetRemoteState();
            }

            public IObjectHash GetWorkspaceScanCommitHash()
            {
                return _parent.GetWorkspaceScanCommitHash();
            }

            public IObjectHash GetSharedCommitHash()
            {
                return _parent.GetSharedCommitHash();
            }

            IEnumerable<T> ISyncStoreReader.GetAllObjects<T>()
            {
                return _parent.GetAllObjects<T>();
            }

            IEnumerable<SyncStoreObjectWithHash<T>> ISyncStoreReader.GetAllObjectsWithHashes<T>()
            {
                return _parent.GetAllObjectsWithHashes<T>();
            }

            T ISyncStoreReader.ReadObject<T>(IObjectHash hash)
            {
                return _parent.ReadObject<T>(hash);
            }

            bool ISyncStoreReader.TryReadObject<T>(IObjectHash hash, [NotNullWhen(true)] out T value)
            {
                return _parent.TryReadObject(hash, out value);
            }
        }
        #endregion Inner classes

    }   // end class

}       // end namespace
