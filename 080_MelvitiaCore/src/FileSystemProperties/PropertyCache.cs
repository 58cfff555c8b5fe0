/*
 * Keeps a LiteDB-backed cache of remote file and folder properties, lock state and capability
 * attributes, keyed by each item's unique id. Every public operation goes through
 * RunWithPropertyCache, which hands LiteDbUtil the shared _dbLock, the collection getter, the work
 * and an error message naming the operation and database location. The batch setters map the
 * inputs, load the records that already exist, upsert the new models and return the attribute diff
 * between old and new. Readers fall back to unknown or empty values for ids with no stored record,
 * and Dispose closes the database once under the same lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Autodesk.Extensions.Collections;
using Melvitia.Automation.Notifications;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.Utils;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.LiteDatabase;
using JetBrains.Annotations;
using LiteDB;
using Microsoft.Extensions.Options;
using SyncEngine;

namespace Melvitia.Core.FileSystemProperties
{
    /// <summary>
    /// Owns the database handle it opens in the constructor and releases it in Dispose.
    /// </summary>
    internal sealed class PropertyCache : IPropertyCache
    {
        /// <summary>
        /// Lock object handed to every collection run and taken by Dispose, so closing the database
        /// and collection work use the same lock.
        /// </summary>
        private readonly object _dbLock = new();
        [NotNull]
        private readonly ILiteDatabase _db;
        [NotNull]
        private readonly string _databaseLocation;
        [NotNull]
        private readonly IAttributeChangeDiffCalculator _attributeChangeDiffCalculator;
        /// <summary>
        /// Set under _dbLock so that a second Dispose call does not dispose the database again.
        /// </summary>
        private bool _disposed;

        public PropertyCache(
            [NotNull] ILiteDatabaseFactory databaseFactory,
            [NotNull] IOptions<PropertyCacheOptions> options,
            [NotNull] IAttributeChangeDiffCalculator attributeChangeDiffCalculator)
        {
            // Options is validated first because its DatabaseLocation is read before the database
            // can be opened.
            Check.IsNotNull(options, nameof(options));
            databaseFactory = databaseFactory ?? throw new ArgumentNullException(nameof(databaseFactory));
            _attributeChangeDiffCalculator = attributeChangeDiffCalculator ?? throw new ArgumentNullException(nameof(attributeChangeDiffCalculator));
            _databaseLocation = options.Value.DatabaseLocation.Value;
            _db = databaseFactory.CreateDirectLiteDatabaseForLocation(_databaseLocation);
            var collection = GetProperties(_db);
            // Unique index on UniqueId, so at most one record per id can exist and upserts replace
            // rather than duplicate.
            collection.EnsureIndex(x => x.UniqueId, true);
        }

        [NotNull]
        [ItemNotNull]
        public IReadOnlyDictionary<FileSystemId, FileAttributesChangeResult> SetFileProperties<T>(
            IEnumerable<T> objects,
            Func<T, RemoteFileProperties> map)
        {
            // Empty input returns an empty result without taking the lock or opening a
            // transaction.
            if (!objects.Any())
            {
                return ImmutableDictionary<FileSystemId, FileAttributesChangeResult>.Empty;
            }

            return RunWithPropertyCache(
                collection => LiteDbUtil.RunInTransaction(
                    _db,
                    () =>
                    {
                        // The mapped list is built once so the key set, the join and the upsert
                        // all see the same values.
                        var list = objects.Select(map).ToList();
                        // Duplicate ids in the input collapse to one key here, so lookups never
                        // fetch the same record twice.
                        var keys = list.Select(x => x.FileId.UniqueId.Value).AsHashSet();
                        // Existing records are read before the upsert, so the diff below compares
                        // the stored state against the incoming one.
                        var existingItems = GetExistingItems(collection, keys, keys.Contains);

                        // Each incoming item is paired with its stored record, or null if none
                        // exists; duplicate incoming ids each pair with the same stored record.
                        var joined = list.GroupJoin(existingItems,
                            outer => outer.FileId.UniqueId.Value,
                            inner => inner.UniqueId,
                            (outer, inner) => (remoteFileProperties: outer, propertiesModel: inner.FirstOrDefault()))
                            .ToList();

                        // File records reset the naming standard to Empty, while lock status,
                        // owner, time, compliance, properties and capabilities come from the
                        // remote data.
                        var fileSystemPropertiesModels = joined
                            .Select(x => new FileSystemPropertiesModel(
                                uniqueId: x.remoteFileProperties.FileId.UniqueId.Value,
                                fileMetaData: x.remoteFileProperties.FileId.MetaData,
                                lockStatus: x.remoteFileProperties.LockStatus,
                                lockOwner: x.remoteFileProperties.LockOwner,
                                lockTime: EncodeDateTime(x.remoteFileProperties.LockTime),
                                namingStandard: FolderNamingStandard.Empty,
                                fileCompliance: x.remoteFileProperties.FileCompliance,
                                properties: x.remoteFileProperties.Properties,
                                attributes: (uint)x.remoteFileProperties.Capabilities));

                        // Upsert runs inside the transaction, so a failure in the diff step below
                        // does not leave a partial write behind it.
                        collection.Upsert(fileSystemPropertiesModels);

                        // The diff is given the joined pairs, which hold the pre-upsert models, so
                        // attribute changes can be reported per id.
                        return _attributeChangeDiffCalculator.FileAttributeDiff(joined);
                    }),
                "set file properties in");
        }

        [NotNull]
        [ItemNotNull]
        public IReadOnlyDictionary<FileSystemId, FolderAttributesChangedResult> SetFolderProperties<T>(
            IEnumerable<T> objects,
            Func<T, RemoteFolderProperties> map)
        {
            if (!objects.Any())
            {
                return ImmutableDictionary<FileSystemId, FolderAttributesChangedResult>.Empty;
            }

            return RunWithPropertyCache(
                collection => LiteDbUtil.RunInTransaction(
                    _db,
                    () =>
                    {
                        var list = objects.Select(map).ToList();
                        var keys = list.Select(m => m.FolderId.UniqueId.Value).AsHashSet();
                        var existingItems = GetExistingItems(collection, keys, keys.Contains);

                        var joined = list.GroupJoin(existingItems,
                            outer => outer.FolderId.UniqueId.Value,
                            inner => inner.UniqueId,
                            (outer, inner) => (remoteFileProperties: outer, propertiesModel: inner.FirstOrDefault()))
                            .ToList();

                        // Folder records get unknown lock status, empty owner and time, and
                        // unknown compliance; only the naming standard, properties and
                        // capabilities come from the remote data.
                        var fileSystemPropertiesModels = joined
                            .Select(x => (x.remoteFileProperties,
                                fileSystemPropertiesModel: new FileSystemPropertiesModel(uniqueId: x.remoteFileProperties.FolderId.UniqueId.Value,
                                    fileMetaData: x.remoteFileProperties.FolderId.MetaData,
                                    lockStatus: FileLockStatus.Unknown,
                                    lockOwner: string.Empty,
                                    lockTime: string.Empty,
                                    namingStandard: x.remoteFileProperties.NamingStandard,
                                    fileCompliance: FileComplianceInformation.UnknownCompliance(),
                                    properties: x.remoteFileProperties.Properties,
                                    attributes: (uint)x.remoteFileProperties.Capabilities)));

                        // Only the models are written; the paired remote data is kept for the
                        // folder diff.
                        collection.Upsert(fileSystemPropertiesModels.Select(x => x.fileSystemPropertiesModel));

                        return _attributeChangeDiffCalculator.FolderAttributeDiff(joined);
                    }),
                "set folder properties in");
        }

        public void DeleteItems(IEnumerable<IFileSystemId> objects)
        {
            if (!objects.Any())
            {
                return;
            }

            // The Action overload is used because deletion returns nothing to the caller.
            RunWithPropertyCache(collection =>
                {
                    LiteDbUtil.RunInTransaction(_db, () =>
                    {
                        // Ids are matched against _id in one IN query, so ids without a stored
                        // record are ignored.
                        var bsonValues = new BsonArray(objects.Select(x => new BsonValue(x.UniqueId.Value)).ToList());
                        var bsonExpression = Query.In("_id", bsonValues);
                        collection.DeleteMany(bsonExpression);
                    });
                },
                "delete items from");
        }

        [NotNull]
        public IReadOnlyDictionary<FileSystemId, FilePropertyInformation> GetPropertyInformation(
            [NotNull] IEnumerable<FileSystemId> fileSystemIds)
        {
            if (!fileSystemIds.Any())
            {
                return ImmutableDictionary<FileSystemId, FilePropertyInformation>.Empty;
            }

            return RunWithPropertyCache(collection =>
                {
                    // ToDictionary throws on duplicate unique ids, so each requested id must
                    // appear once; the map lets results be keyed by the caller's FileSystemId
                    // objects.
                    var ids = fileSystemIds.ToDictionary(k => k.UniqueId.Value, k => k);
                    var models =
                        GetExistingItems(collection, ids.Keys, ids.ContainsKey).ToDictionary(k => ids[k.UniqueId], v => v);

                    FilePropertyInformation ModelToPropertyInformation(FileSystemPropertiesModel v) =>
                        new FilePropertyInformation(v.Properties,
                            new FileLockInformation(v.LockStatus, v.LockOwner, DateTimeDecoder.DecodeDateTime(v.LockTime)),
                            v.NamingStandard,
                            new FileComplianceInformation(v.FileCompliance.ComplianceStatus));

                    // Every requested id gets an entry; ids with no stored record map to
                    // EmptyAndUnknown instead of being left out.
                    return ids.Keys
                        .ToDictionary(
                            k => ids[k],
                            k => models.TryGetValue(ids[k], out var model) ? ModelToPropertyInformation(model) : FilePropertyInformation.EmptyAndUnknown);
                },
                "read file property information from");
        }
        
        /// <summary>
        /// Scans the whole collection and keeps records whose Attributes value equals 11,
        /// materialised before leaving the lock.
        /// </summary>
        public IEnumerable<FileSystemPropertiesModel> GetExistingFolders()
        {
            IEnumerable<FileSystemPropertiesModel> GetExistingFoldersImpl(ILiteCollection<FileSystemPropertiesModel> collection) => collection
                .FindAll()
                .Where(f => f.Attributes.Equals(11u))
                .ToList();
            return RunWithPropertyCache(GetExistingFoldersImpl, "read existing folders from");
        }

        [NotNull]
        private ILiteCollection<FileSystemPropertiesModel> GetPropertiesCollection() => GetProperties(_db);

        /// <summary>
        /// Wraps an Action as a Func so both shapes share the same lock and error handling.
        /// </summary>
        private void RunWithPropertyCache(
            [NotNull] Action<ILiteCollection<FileSystemPropertiesModel>> work,
            string operationClause)
        {
            var action = work.ToFunc();
            RunWithPropertyCache(action, operationClause);
        }

        private TResult RunWithPropertyCache<TResult>(
            [NotNull] Func<ILiteCollection<FileSystemPropertiesModel>, TResult> work,
            string operationClause)
        {
            // For example, deletion produces "Failed to delete items from property cache at
            // '<location>'".
            var errorMessage = $"Failed to {operationClause} property cache at '{_databaseLocation}'";
            return LiteDbUtil.RunWithCollectionThrowing(
                _dbLock,
                GetPropertiesCollection,
                work,
                errorMessage);
        }

        /// <summary>
        /// Every access uses the collection named FileSystemProperties.
        /// </summary>
        [NotNull]
        private static ILiteCollection<FileSystemPropertiesModel> GetProperties([NotNull] ILiteDatabase db) => db.GetCollection<FileSystemPropertiesModel>("FileSystemProperties");

        /// <summary>
        /// Picks between a full scan and an indexed IN query on _id, whichever costs less for the
        /// number of keys.
        /// </summary>
        [NotNull]
        [ItemNotNull]
        private static List<FileSystemPropertiesModel> GetExistingItems(
            [NotNull] ILiteCollection<FileSystemPropertiesModel> collection,
            [NotNull] IReadOnlyCollection<string> keys,
            [NotNull] Func<string, bool> containsKey)
        {
            List<FileSystemPropertiesModel> existingItems;
            // With 1024 stored records, log2 is 10; 200 keys give 2000 > 1024, so the full scan is
            // used, while 50 keys give 500 and use the IN query.
            var count = collection.Count();

            /*
             * LiteDB has roughly logarithmic complexity for indexed lookups.
             * When batching (logarithmic for each key) yields more total work than
             * just reading the database in full, we should do that.
             */
            if (Math.Log(count, 2) * keys.Count > count)
            {
                // The full scan filters with the caller's contains check, which must agree with
                // the keys passed in.
                existingItems = collection
                    .FindAll()
                    .Where(x => containsKey(x.UniqueId))
                    .ToList();
            }
            else
            {
                var bsonValues = new BsonArray(keys.Select(x => new BsonValue(x)));
                var bsonExpression = Query.In("_id", bsonValues);
                existingItems = collection.Find(bsonExpression).ToList();
            }

            return existingItems;
        }

        /// <summary>
        /// Taking _dbLock means disposal waits for any collection work running under the same lock.
        /// </summary>
        public void Dispose()
        {
            lock (_dbLock)
            {
                if (!_disposed)
                {
                    _disposed = true;
                    _db.Dispose();
                }
            }
        }

        /// <summary>
        /// Looks up one record by _id; a missing record yields UnknownLockInformation.
        /// </summary>
        [NotNull]
        public IFileLockInformation GetLockInformation(IFileSystemId fileId)
        {
            return RunWithPropertyCache<IFileLockInformation>(
                collection =>
                {
                    var dbId = new BsonValue(fileId.UniqueId.Value);
                    var bsonExpression = Query.EQ("_id", dbId);
                    var fileSystemPropertiesModel = collection.FindOne(bsonExpression);

                    if (fileSystemPropertiesModel == null)
                    {
                        return FileLockInformation.UnknownLockInformation;
                    }

                    var lockTime = fileSystemPropertiesModel.LockTime;
                    return new FileLockInformation(fileSystemPropertiesModel.LockStatus, fileSystemPropertiesModel.LockOwner, DateTimeDecoder.DecodeDateTime(lockTime));
                },
                "read lock information for file from");
        }

        [NotNull]
        public IDictionary<string, IFileLockInformation> GetLockInformation(IEnumerable<string> filesSystemUniqueIds)
        {
            // Runs under the lock so the lookup sees a consistent collection.
            IDictionary<string, IFileLockInformation> GetLockInformationImpl(ILiteCollection<FileSystemPropertiesModel> collection)
            {
                // Ordinal comparison is used for the ids; duplicate input ids collapse into a
                // single entry.
                var fileLockInformation = new Dictionary<string, IFileLockInformation>(StringComparer.Ordinal);
                foreach (var fileId in filesSystemUniqueIds)
                {
                    // Every requested id starts as unknown, so ids without a stored record still
                    // appear in the result.
                    fileLockInformation[fileId] = FileLockInformation.UnknownLockInformation;
                }

                // The dictionary's keys and ContainsKey serve as both the lookup set and the scan
                // filter.
                var existingItems = GetExistingItems(collection, fileLockInformation.Keys, fileLockInformation.ContainsKey);

                foreach (var existingItem in existingItems)
                {
                    // Stored records overwrite the unknown defaults with their decoded lock data.
                    fileLockInformation[existingItem.UniqueId] = new FileLockInformation(existingItem.LockStatus,
                        existingItem.LockOwner,
                        DateTimeDecoder.DecodeDateTime(existingItem.LockTime));
                }

                return fileLockInformation;
            }

            return RunWithPropertyCache(
                GetLockInformationImpl,
                "read lock information for multiple files from");
        }

        /// <summary>
        /// Writes the new lock state and reports how it relates to the stored one.
        /// </summary>
        [NotNull]
        public LockResult SetLockStatus(
            IFileSystemId fileId,
            IFileLockInformation status,
            IReadOnlyDictionary<string, IFileSystemPropertyValue> properties)
        {
            return RunWithPropertyCache<LockResult>(
                collection =>
                {
                    var dbId = new BsonValue(fileId.UniqueId.Value);
                    var bsonExpression = Query.EQ("_id", dbId);
                    // The old record is read before the upsert so its lock state can be compared
                    // and returned.
                    var fileSystemPropertiesModel = collection.FindOne(bsonExpression);

                    // Compliance and attributes are carried over from the existing record,
                    // defaulting to unknown compliance and 0; the naming standard is reset to
                    // Empty and properties are replaced.
                    var fileSystemPropertiesModelUpsert = new FileSystemPropertiesModel(fileId.UniqueId.Value,
                        fileId.MetaData,
                        status.LockStatus,
                        status.LockOwner,
                        EncodeDateTime(status.LockTime),
                        FolderNamingStandard.Empty,
                        fileSystemPropertiesModel?.FileCompliance ?? FileComplianceInformation.UnknownCompliance(),
                        properties,
                        fileSystemPropertiesModel?.Attributes ?? 0);

                    collection.Upsert(fileSystemPropertiesModelUpsert);

                    // The result reports the caller's lock time directly rather than a decoded
                    // copy of the stored string.
                    var newLockInformation = new FileLockInformation(status.LockStatus, status.LockOwner, status.LockTime);

                    // No earlier record means the lock state is reported as initialized.
                    if (fileSystemPropertiesModel == null)
                    {
                        return new LockResult.LockStatusInitialized(newLockInformation);
                    }

                    // Only the lock status is compared, so a new owner or time with the same
                    // status counts as unchanged.
                    if (fileSystemPropertiesModel.LockStatus == status.LockStatus)
                    {
                        return new LockResult.LockStatusUnchanged(newLockInformation);
                    }

                    var oldLockTime = fileSystemPropertiesModel.LockTime;
                    // The old lock information is rebuilt from the pre-upsert record for the
                    // changed result.
                    var oldLockInformation = new FileLockInformation(fileSystemPropertiesModel.LockStatus,
                        fileSystemPropertiesModel.LockOwner,
                        DateTimeDecoder.DecodeDateTime(oldLockTime));

                    return new LockResult.LockStatusChanged(newLockInformation, oldLockInformation);
                },
                "set lock status in");
        }

        /// <summary>
        /// Removes the whole record for the id, not just its lock fields, so properties and
        /// attributes go with it.
        /// </summary>
        public void DeleteLockStatus(IFileSystemId fileId)
        {
            RunWithPropertyCache(
                collection =>
                {
                    var dbId = new BsonValue(fileId.UniqueId.Value);
                    var bsonExpression = Query.EQ("_id", dbId);
                    collection.DeleteMany(bsonExpression);
                },
                "delete lock status from");
        }

        /// <summary>
        /// Uses the "O" round-trip format with the invariant culture, so the offset is kept and the
        /// text does not depend on the machine's locale.
        /// </summary>
        private static string EncodeDateTime(DateTimeOffset timestamp) =>
            timestamp.ToString("O", System.Globalization.CultureInfo.InvariantCulture);
    }
}
