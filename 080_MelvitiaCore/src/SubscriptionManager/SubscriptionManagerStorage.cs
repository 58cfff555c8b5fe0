/*
 * Stores subscriptions and their parent folders in two LiteDB collections and keeps an in-memory,
 * ordinal-keyed cache of parent folders for hierarchy and path lookups. On database
 * initialization, non-unique FolderUniqueId indexes are ensured, and the cache is filled once from
 * the folder collection, with parent ids resolved from that same load. AddOrUpdate upserts a
 * subscription and each of its folders under DbLock and refreshes the cache. Delete removes a
 * subscription record and its cache entry. Every Update method funnels into one private
 * UpdateAllProperties that edits a found entry in place. Reads rebuild ISubscription objects from
 * stored models, passing GetParentFolderHierarchy so the folder chain comes from the cache.
 */
namespace Melvitia.Core.SubscriptionManager
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using Autodesk.Common;
    using Autodesk.Common.IO;
    using Autodesk.Common.Logging;
    using Autodesk.Extensions;

    using Melvitia.Common.Contracts.Interfaces;
    using Melvitia.Common.Contracts.DependencyInjection;
    using Melvitia.Core.JobProcessor;
    using Melvitia.Core.Persistence;
    using Melvitia.FileSystem.Common.Contracts;
    using Melvitia.LiteDatabase;

    using LiteDB;

    using SyncEngine;
    using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

    internal sealed class SubscriptionManagerStorage : LiteDbDirectConnectionBase, ISubscriptionManagerStorage
    {
        /// <summary>
        /// Collection holding one FolderDbModel per parent folder, matched by FolderUniqueId in
        /// AddOrUpdate.
        /// </summary>
        private static readonly string ParentTableName = "parent_folders";

        /// <summary>
        /// Collection holding one SubscriptionDbModel per subscription, located by folder unique id
        /// plus drive type.
        /// </summary>
        private static readonly string TableName = "subscription_entries";

        /// <summary>
        /// Maps a folder unique id to its folder. LoadParentFolderCache and AddOrUpdate fill it,
        /// DeleteHelper prunes it, and the hierarchy and path lookups read it without touching the
        /// database. The ordinal comparer keeps ids that differ only in case as separate keys.
        /// </summary>
        private readonly ConcurrentDictionary<string, ISubscriptionFolder> _cache =
            new ConcurrentDictionary<string, ISubscriptionFolder>(StringComparer.Ordinal);

        private readonly ISubscriptionFactory _subscriptionFactory;

        public SubscriptionManagerStorage(
            ILiteDatabaseFactory databaseFactory,
            ISubscriptionManagerStorageOptions options,
            ISubscriptionFactory subscriptionFactory,
            IFileSystem fileSystem,
            ILogger logger)
            : base(databaseFactory, options.DatabaseLocation.Value, fileSystem, logger)
        {
            _subscriptionFactory = subscriptionFactory ?? throw new ArgumentNullException(nameof(subscriptionFactory));
        }

        /// <summary>
        /// Indexes are ensured before the cache load, which reads every folder record in one pass.
        /// </summary>
        protected override void InitializeDatabase(ILiteDatabase db)
        {
            InitDB(db);
            LoadParentFolderCache(db);
        }

        /// <summary>
        /// Returns true when no stored entry matched the subscription's drive type and folder id,
        /// so a new record was inserted. Returns false when an existing record was replaced. The
        /// lookup, the subscription upsert and all folder upserts run inside one
        /// RunUnderLockThrowing call on DbLock.
        /// </summary>
        public bool AddOrUpdate(ISubscription subscription)
        {
            // Declared outside the lambda so the lambda can assign it and its final value decides
            // the returned isNew flag.
            SubscriptionDbModel existingEntry = null;
            return LiteDbUtil.RunUnderLockThrowing(
                DbLock,
                () =>
                    {
                        var db = ConnectDb();
                        var subscriptionsCol = GetCollectionSubscriptions(db);
                        existingEntry = GetExistingEntry(subscription.DriveType, subscription.FolderId, subscriptionsCol);

                        // Reusing the stored DbId makes Upsert replace the existing record; a
                        // fresh model gets a new ObjectId, so the same folder would otherwise end
                        // up with a second record.
                        SubscriptionDbModel newModel = existingEntry == null
                                                           ? new SubscriptionDbModel(subscription)
                                                           : new SubscriptionDbModel(subscription, existingEntry.DbId);
                        subscriptionsCol.Upsert(newModel);

                        var folderCol = GetParentFolderCollection(db);
                        // Each folder is matched by its unique id alone, not by drive type, so one
                        // folder record is shared by every subscription that lists it.
                        foreach (var parentFolder in subscription.Folders)
                        {
                            var parentFolderModel = new FolderDbModel(parentFolder);
                            var existingParentFolderModel =
                                folderCol.FindOne(p => p.FolderUniqueId == parentFolder.Id.UniqueId.Value);
                            if (existingParentFolderModel != null)
                            {
                                // Assign the existing DBID so we replace the value
                                parentFolderModel.DbId = existingParentFolderModel.DbId;
                            }

                            folderCol.Upsert(parentFolderModel);

                            // The cache takes the same last write, so a renamed or moved parent
                            // is seen at once.
                            _cache[parentFolder.Id.UniqueId.Value] = parentFolder;
                        }

                        // isNew
                        return existingEntry == null;
                    },
                $"Failed to add or update subscription in subscription manager storage at '{DatabaseLocation}'");
        }

        public void UpdateSyncToken(string driveType, FileSystemId folderId, string syncToken)
        {
            // State stays as stored because state defaults to null. Flags stay as stored because
            // both masks default to None. The job value id is kept because its replace flag is
            // false.
            UpdateAllProperties(driveType, folderId, replaceSyncToken: true, replaceJobValueId: false, syncToken);
        }

        public void UpdateState(string driveType, FileSystemId folderId, SubscriptionState state)
        {
            // Only the state changes; the sync token and job value id are kept because both
            // replace flags are false.
            UpdateAllProperties(
                driveType,
                folderId,
                replaceSyncToken: false,
                replaceJobValueId: false,
                state: state);
        }

        public void UpdateSyncTokenAndState(
            string driveType,
            FileSystemId folderId,
            string syncToken,
            SubscriptionState state)
        {
            UpdateAllProperties(
                driveType,
                folderId,
                replaceSyncToken: true,
                replaceJobValueId: false,
                syncToken: syncToken,
                state: state);
        }

        public void UpdateJobValueId(string driveType, FileSystemId folderId, IJobValueId jobValueId)
        {
            // A null jobValueId clears the stored id, because replaceJobValueId is true and null
            // maps to a null value.
            UpdateAllProperties(driveType, folderId, replaceSyncToken: false, replaceJobValueId: true, jobValueId: jobValueId);
        }

        /// <summary>
        /// Overwrites token, state and job value id together, and sets or clears only the
        /// HasLongPaths flag. For example, hasLongPaths false gives flagsToAdd None and
        /// flagsToRemove HasLongPaths, so any other flags are untouched.
        /// </summary>
        public void UpdateAllProperties(
            string driveType,
            FileSystemId folderId,
            string syncToken,
            SubscriptionState state,
            IJobValueId jobValueId,
            bool hasLongPaths)
        {
            UpdateAllProperties(
                driveType,
                folderId,
                replaceSyncToken: true,
                replaceJobValueId: true,
                syncToken: syncToken,
                state: state,
                jobValueId: jobValueId,
                flagsToAdd: hasLongPaths ? SubscriptionFlags.HasLongPaths : SubscriptionFlags.None,
                flagsToRemove: hasLongPaths ? SubscriptionFlags.None : SubscriptionFlags.HasLongPaths);
        }

        public bool Delete(string driveType, IFileSystemId folderId)
        {
            // Matches on folder unique id (ordinal) and drive type (case-insensitive), the same
            // lookup AddOrUpdate uses.
            return DeleteHelper(col => GetExistingEntry(driveType, folderId, col));
        }

        public bool Delete(IJobValueId jobValueId)
        {
            // Removes the first record whose stored job value id equals this id's value.
            return DeleteHelper(col => col.FindOne(s => s.JobValueId == jobValueId.Value));
        }

        /// <summary>
        /// Returns true only when an entry was found and LiteDB reports it deleted. The cache entry
        /// is keyed by the deleted record's FolderUniqueId.
        /// </summary>
        private bool DeleteHelper(Func<ILiteCollection<SubscriptionDbModel>, SubscriptionDbModel> getExistingEntryFunc)
        {
            return RunWithSubscriptionStorage(
                col =>
                    {
                        var existingEntry = getExistingEntryFunc.Invoke(col);
                        if (existingEntry != null && col.Delete(existingEntry.DbId))
                        {
                            // Only attempt to remove the cache entry if removing the subscription succeeded. 
                            _cache.TryRemove(existingEntry.FolderUniqueId, out _);
                            return true;
                        }

                        return false;
                    },
                $"delete subscription from");
        }

        public bool IsSubscribed(string driveType, FileSystemId folderId)
        {
            // A subscription in any pending or failed state counts as not subscribed, as does a
            // missing one.
            var subscription = SingleOrDefault(driveType, folderId);
            return subscription != null && subscription.State == SubscriptionState.Subscribed;
        }

        public IReadOnlyCollection<ISubscription> GetAll()
        {
            return RunWithSubscriptionStorage(
                col =>
                    {
                        // The lazy FindAll sequence is copied into a list here, so every model is
                        // converted while RunWithSubscriptionStorage is still running, not later
                        // when the caller enumerates.
                        var output = new List<ISubscription>();
                        output.AddRange(
                            col.FindAll()
                                .Select(c => c.ToSubscription(_subscriptionFactory, GetParentFolderHierarchy)));

                        return output.AsReadOnlyCollection();
                    },
                "read all subscriptions from");
        }

        public ISubscription SingleOrDefault(string driveType, IFileSystemId folderId)
        {
            return RunWithSubscriptionStorage(
                col =>
                    {
                        var existingEntry = GetExistingEntry(driveType, folderId, col);
                        return existingEntry?.ToSubscription(_subscriptionFactory, GetParentFolderHierarchy);
                    },
                "read subscription by folder from");
        }

        public ISubscription SingleOrDefault(IJobValueId jobValueId)
        {
            return RunWithSubscriptionStorage(
                col =>
                    {
                        var existingEntry = col.FindOne(s => s.JobValueId == jobValueId.Value);
                        return existingEntry?.ToSubscription(_subscriptionFactory, GetParentFolderHierarchy);
                    },
                "read subscription by job value id from");
        }

        /// <summary>
        /// Walks upward from the given id through each cached folder's ParentId until an id is
        /// missing from the cache or a parent is null. For example, C with parent B with parent A
        /// pushes C, B, A, and a Stack enumerates A, B, C, topmost first. An uncached starting id
        /// yields an empty collection.
        /// </summary>
        public IReadOnlyCollection<ISubscriptionFolder> GetParentFolderHierarchy(string subscriptionFolderId)
        {
            var folders = new Stack<ISubscriptionFolder>();
            var parentId = subscriptionFolderId;
            ISubscriptionFolder folder;
            while (parentId != null && _cache.TryGetValue(parentId, out folder))
            {
                folders.Push(folder);
                // A null ParentId ends the walk at the loop condition on the next pass.
                parentId = folder.ParentId?.UniqueId.Value;
            }

            return folders.AsReadOnlyCollection();
        }

        public bool Any()
        {
            return RunWithSubscriptionStorage(col => col.Count() > 0, "check any subscriptions in");
        }

        /// <summary>
        /// True when at least one stored subscription has any of the listed states; an empty
        /// argument list gives false.
        /// </summary>
        public bool Any(params SubscriptionState[] states)
        {
            return RunWithSubscriptionStorage(
                col => col.Query().Where(s => states.Contains(s.State)).Count() > 0,
                "check subscriptions by state in");
        }

        private static void InitDB(ILiteDatabase db)
        {
            var subscriptionsCol = GetCollectionSubscriptions(db);
            // Index is non-unique (false), so duplicate folder ids are not rejected by the
            // database.
            subscriptionsCol.EnsureIndex(x => x.FolderUniqueId, false);

            var folderCol = GetParentFolderCollection(db);
            folderCol.EnsureIndex(x => x.FolderUniqueId, false);
        }

        private static SubscriptionDbModel GetExistingEntry(
            string driveType,
            IFileSystemId folderId,
            ILiteCollection<SubscriptionDbModel> col)
        {
            // Folder ids compare ordinally and drive types ignore case. If several records match,
            // the first one returned by the query is used.
            return col.Query()
                .Where(
                    x => x.FolderUniqueId.Equals(folderId.UniqueId.Value, StringComparison.Ordinal)
                         && x.DriveType.Equals(driveType, StringComparison.OrdinalIgnoreCase))
                .FirstOrDefault();
        }

        private void LoadParentFolderCache(ILiteDatabase db)
        {
            // A non-empty cache means it was already loaded or written, so a repeated
            // initialization does not reload it or overwrite newer entries.
            if (_cache.Any())
            {
                return;
            }

            var folders = GetParentFolderCollection(db).FindAll().ToList();
            var foldersByUniqueId = new Dictionary<string, FolderDbModel>(StringComparer.Ordinal);
            // The first pass indexes every folder by id, so the second pass finds a parent
            // wherever it appears in the list. With duplicate ids, the last record wins.
            foreach (var folder in folders)
            {
                foldersByUniqueId[folder.FolderUniqueId] = folder;
            }

            foreach (var folder in folders)
            {
                FileSystemId parentSyncId = null;
                FolderDbModel parentFolder;
                // A parent id that has no record of its own leaves parentSyncId null, which in
                // turn ends GetParentFolderHierarchy at this folder.
                if (folder.ParentUniqueId != null && foldersByUniqueId.TryGetValue(folder.ParentUniqueId, out parentFolder))
                {
                    parentSyncId = new FileSystemId(
                        new SyncObjectId(parentFolder.FolderUniqueId),
                        parentFolder.FolderUniqueMetaData);
                }

                _cache[folder.FolderUniqueId] = folder.ToSubscriptionFolder(parentSyncId);
            }
        }

        private static ILiteCollection<SubscriptionDbModel> GetCollectionSubscriptions(ILiteDatabase db)
        {
            // ObjectId auto ids give new models their DbId on insert.
            return db.GetCollection<SubscriptionDbModel>(TableName, BsonAutoId.ObjectId);
        }

        private static ILiteCollection<FolderDbModel> GetParentFolderCollection(ILiteDatabase db)
        {
            return db.GetCollection<FolderDbModel>(ParentTableName, BsonAutoId.ObjectId);
        }

        /// <summary>
        /// Resolves each relative path segment by segment, starting at root folders (parent null).
        /// Each segment must match a cached folder of the same drive type whose parent is the
        /// previous match, with names compared case-insensitively. Only paths whose every segment
        /// matches are returned. The key is rebuilt from the cached names, so its casing follows
        /// the cache. For example, "a\b" with cached "A" and "B" under A yields key "A\B". Each
        /// segment scans the whole cache.
        /// </summary>
        public IReadOnlyDictionary<RelativePath, ISubscriptionFolder> GetSubscriptionFolders(
            string driveType,
            IEnumerable<RelativePath> paths)
        {
            var results = new Dictionary<RelativePath, ISubscriptionFolder>();
            foreach (var path in paths)
            {
                // Null selects root folders for the first segment; after each match it holds the
                // matched folder's id.
                string parent = null;
                var splitString = path.Value.Split(Path.DirectorySeparatorChar);
                var partsQueue = new Queue<string>();
                for (int i = 0; i < splitString.Length; i++)
                {
                    var part = splitString[i];
                    var entry = _cache.FirstOrDefault(
                            c => String.Equals(c.Value.ParentId?.UniqueId.Value, parent, StringComparison.Ordinal)
                                 && c.Value.DriveType.Equals(driveType, StringComparison.OrdinalIgnoreCase)
                                 && c.Value.Name.Value.Equals(part, StringComparison.OrdinalIgnoreCase));

                    // FirstOrDefault on a dictionary returns a default pair with a null key and
                    // value when nothing matches. The path is then dropped and no partial result
                    // is stored.
                    if (string.IsNullOrEmpty(entry.Key) || entry.Value == null)
                    {
                        break;
                    }

                    var folder = entry.Value;
                    parent = folder.Id.UniqueId.Value;
                    partsQueue.Enqueue((string)folder.Name);
                    // A result is recorded only after the last segment matches, so intermediate
                    // folders are never added as results.
                    if (i == splitString.Length - 1)
                    {
                        var foundPath = new RelativePath(string.Join(Path.DirectorySeparatorChar.ToString(), partsQueue));
                        results[foundPath] = folder;
                        partsQueue.Clear();
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// A null state leaves the stored state unchanged. Flags are added before removed, so a
        /// flag present in both masks ends cleared.
        /// </summary>
        private void UpdateAllProperties(
            string driveType,
            FileSystemId folderId,
            bool replaceSyncToken,
            bool replaceJobValueId,
            string syncToken = null,
            SubscriptionState? state = null,
            IJobValueId jobValueId = null,
            SubscriptionFlags flagsToAdd = SubscriptionFlags.None,
            SubscriptionFlags flagsToRemove = SubscriptionFlags.None)
        {
            RunWithSubscriptionStorage(
                col =>
                    {
                        ApplySubscriptionPropertyUpdates(
                            driveType,
                            folderId,
                            col,
                            replaceSyncToken,
                            replaceJobValueId,
                            syncToken,
                            state,
                            jobValueId,
                            flagsToAdd,
                            flagsToRemove);
                        // The constant result only satisfies the generic helper's signature; this
                        // void wrapper discards it.
                        return true;
                    },
                "update subscription in");
        }

        private static void ApplySubscriptionPropertyUpdates(
            string driveType,
            FileSystemId folderId,
            ILiteCollection<SubscriptionDbModel> col,
            bool replaceSyncToken,
            bool replaceJobValueId,
            string syncToken,
            SubscriptionState? state,
            IJobValueId jobValueId,
            SubscriptionFlags flagsToAdd,
            SubscriptionFlags flagsToRemove)
        {
            // Does nothing when no subscription matches; callers get no signal that the update was
            // skipped.
            var existingEntry = GetExistingEntry(driveType, folderId, col);
            if (existingEntry == null)
            {
                return;
            }

            if (replaceSyncToken)
            {
                existingEntry.SyncToken = syncToken;
            }

            if (replaceJobValueId)
            {
                existingEntry.JobValueId = jobValueId?.Value;
            }

            if (state != null)
            {
                existingEntry.State = state.GetValueOrDefault();
            }

            // For example, stored flags HasLongPaths with flagsToAdd None and flagsToRemove
            // HasLongPaths end as None; every other bit is preserved.
            existingEntry.Flags |= flagsToAdd;
            existingEntry.Flags &= ~flagsToRemove;

            col.Upsert(existingEntry);
        }

        public int Count()
        {
            return RunWithSubscriptionStorage(col => col.Count(), "count subscriptions in");
        }

        private ILiteCollection<SubscriptionDbModel> GetTrackedSubscriptions()
        {
            // Each call goes through ConnectDb before returning the subscriptions collection.
            return GetCollectionSubscriptions(ConnectDb());
        }

        /// <summary>
        /// operationClause is a phrase such as "count subscriptions in", passed with the storage
        /// label to the base RunWithCollection.
        /// </summary>
        private TResult RunWithSubscriptionStorage<TResult>(
            Func<ILiteCollection<SubscriptionDbModel>, TResult> work,
            string operationClause)
        {
            return RunWithCollection(GetTrackedSubscriptions, work, operationClause, "subscription manager storage");
        }
    }
}
