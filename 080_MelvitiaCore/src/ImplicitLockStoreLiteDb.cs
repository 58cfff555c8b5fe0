/*
 * Persists implicit lock entries in a LiteDB file for each drive type. Each ImplicitLockEntry maps
 * to a flat record keyed by the entry's unique id, with times stored as UTC FILETIME ticks. The
 * database path is built from ImplicitLockStoreOptions and the drive type before the base
 * connection class is constructed. Every public operation goes through RunWithImplicitLockStore,
 * which hands the base class a collection factory, the work and a converter that turns failures
 * into ImplicitLockStoreException with a retryable flag. When ticks are read back, out-of-range
 * values become a non-retryable store exception.
 */
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.Persistence;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.LiteDatabase;
using Melvitia.VirtualFileSystem.Contracts;
using LiteDB;
using Microsoft.Extensions.Options;
using SyncEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;

namespace Melvitia.Core
{
    /// <summary>Options for <see cref="ImplicitLockStoreLiteDb"/>. Injected as <c>IOptions&lt;ImplicitLockStoreOptions&gt;</c>.</summary>
    internal sealed class ImplicitLockStoreOptions
    {
        /// <summary>
        /// Lets the options type be created without arguments, which yields the default parent
        /// folder.
        /// </summary>
        public ImplicitLockStoreOptions()
            : this(null)
        {
        }

        public ImplicitLockStoreOptions(string? parentFolder)
        {
            // Null, empty or whitespace-only input is normalized to null, so for example "   "
            // falls back to the fixed subfolder under the user's local application-data directory.
            parentFolder = parentFolder is { } pf && !string.IsNullOrWhiteSpace(pf) ? pf : null;
            ParentFolder = parentFolder ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Autodesk", "Desktop Connector", "Data");
        }

        public string ParentFolder { get; }
    }

    /// <summary>
    /// LiteDB-backed implementation of IImplicitLockStore.
    /// Row schema: DateTime stored as UTC file-time ticks (nullable DateTime as 0).
    /// </summary>
    internal sealed class ImplicitLockStoreLiteDb : LiteDbDirectConnectionBase, IImplicitLockStore
    {
        private const string CollectionName = "implicit_locks";

        /// <summary>
        /// Flat shape LiteDB stores for one entry. The properties are get-only, so LiteDB fills
        /// them through the BsonCtor constructor, whose parameter names match the property names.
        /// </summary>
        private sealed class ImplicitLockRecord
        {
            [BsonCtor]
            [SuppressMessage("ReSharper", "ReplaceAutoPropertyWithComputedProperty", Justification = "LiteDB needs output values")]
            [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Local", Justification = "LiteDB needs property setter")]
            public ImplicitLockRecord(
                string uniqueId,
                string metaData,
                int processId,
                string processImagePath,
                long lockAcquiredUtcTicks,
                long lastUnlockAttemptUtcTicks,
                int unlockAttemptCount)
            {
                UniqueId = uniqueId;
                MetaData = metaData;
                ProcessId = processId;
                ProcessImagePath = processImagePath;
                LockAcquiredUtcTicks = lockAcquiredUtcTicks;
                LastUnlockAttemptUtcTicks = lastUnlockAttemptUtcTicks;
                UnlockAttemptCount = unlockAttemptCount;
            }

            /// <summary>
            /// The document _id is the entry's unique id string, so an Add with the same id
            /// replaces the earlier row, and MetaData plays no part in lookups.
            /// </summary>
            [BsonId]
            [SuppressMessage("ReSharper", "ReplaceAutoPropertyWithComputedProperty", Justification = "LiteDB needs output values")]
            public string UniqueId { get; }

            public string MetaData { get; }

            public int ProcessId { get; }

            public string? ProcessImagePath { get; }

            public long LockAcquiredUtcTicks { get; }

            /// <summary>
            /// Zero here means no unlock attempt has been recorded, as the nullable converters
            /// below encode it.
            /// </summary>
            public long LastUnlockAttemptUtcTicks { get; }

            public int UnlockAttemptCount { get; }
        }

        private static long DateTimeToTicks(DateTime t)
            => t.ToFileTimeUtc();

        /// <summary>
        /// Null maps to 0, which TicksToNullableDateTime turns back into null, so a time whose
        /// FILETIME value is exactly 0 would also read back as null.
        /// </summary>
        private static long NullableDateTimeToTicks(DateTime? t)
            => t.HasValue ? t.Value.ToFileTimeUtc() : 0L;

        private static DateTime TicksToDateTime(long t)
            => FromFileTimeUtcOrThrowStoreException(t);

        /// <summary>
        /// Only positive ticks are converted; 0 or any negative value reads as null without
        /// reaching the range check.
        /// </summary>
        private static DateTime? TicksToNullableDateTime(long t)
            => t > 0 ? FromFileTimeUtcOrThrowStoreException(t) : null;

        // DateTime.FromFileTimeUtc throws ArgumentOutOfRangeException for values outside the
        // valid FILETIME range (possible in a corrupt DB). Wrap it as a non-retryable store exception.
        private static DateTime FromFileTimeUtcOrThrowStoreException(long t)
        {
            try
            {
                return DateTime.FromFileTimeUtc(t);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                throw new ImplicitLockStoreException(
                    $"Invalid file-time ticks value ({t}) in implicit lock store; the store may be corrupted.",
                    ex,
                    false);
            }
        }

        public ImplicitLockStoreLiteDb(
            ILiteDatabaseFactory databaseFactory,
            IOptions<ImplicitLockStoreOptions> options,
            IDriveSettings driveSettings,
            IFileSystem fileSystem,
            ILogger logger)
            : base(databaseFactory ?? throw new ArgumentNullException(nameof(databaseFactory)), BuildDatabasePath(options, driveSettings), fileSystem ?? throw new ArgumentNullException(nameof(fileSystem)), logger)
        {
        }

        /// <summary>
        /// Static because it runs while the base constructor's arguments are being evaluated, which
        /// is also why options and driveSettings are checked here. Example: ParentFolder "D:\Data"
        /// and DriveType "X" give "D:\Data\X\implicit-locks.db".
        /// </summary>
        private static string BuildDatabasePath(IOptions<ImplicitLockStoreOptions> options, IDriveSettings driveSettings)
        {
            Check.IsNotNull(options, nameof(options));
            Check.IsNotNull(driveSettings, nameof(driveSettings));

            return Path.Combine(options.Value.ParentFolder, driveSettings.DriveType, "implicit-locks.db");
        }

        /// <summary>
        /// Hook the base class calls with the opened database; it only opens the implicit_locks
        /// collection and adds no index, so lookups rely on the _id key.
        /// </summary>
        protected override void InitializeDatabase(ILiteDatabase db)
        {
            // Create collection if needed.
            db.GetCollection<ImplicitLockRecord>(CollectionName, BsonAutoId.ObjectId);
        }

        /// <summary>
        /// Upsert inserts a new row or overwrites the row with the same unique id, so re-adding an
        /// entry replaces its unlock-attempt fields with whatever the entry carries; a null
        /// LastUnlockAttemptUtc is written as 0.
        /// </summary>
        public void Add(ImplicitLockEntry entry)
        {
            Check.IsNotNull(entry, nameof(entry));
            RunWithImplicitLockStore(
                col => col.Upsert(new ImplicitLockRecord(
                    entry.FileSystemId.UniqueId.Value,
                    entry.FileSystemId.MetaData,
                    entry.ProcessId,
                    entry.ProcessImagePath,
                    DateTimeToTicks(entry.LockAcquiredUtc),
                    NullableDateTimeToTicks(entry.LastUnlockAttemptUtc),
                    entry.UnlockAttemptCount)),
                "add entry to");
        }

        /// <summary>
        /// Deletes by unique id alone; the result of Delete is not used, so an id that is not
        /// stored raises nothing here.
        /// </summary>
        public void Remove(FileSystemId id)
        {
            Check.IsNotNull(id, nameof(id));
            RunWithImplicitLockStore(
                col => col.Delete(id.UniqueId.Value),
                "remove entry from");
        }

        public IReadOnlyList<ImplicitLockEntry> GetAll()
        {
            // ToList runs the query and all conversions inside the callback, while the collection
            // is in use, rather than returning a lazy sequence to the caller.
            IReadOnlyList<ImplicitLockEntry> ReadAll(ILiteCollection<ImplicitLockRecord> col)
            {
                return col.FindAll()
                    .Select(r => new ImplicitLockEntry(
                        new FileSystemId(new SyncObjectId(r.UniqueId), r.MetaData),
                        r.ProcessId,
                        r.ProcessImagePath!,
                        TicksToDateTime(r.LockAcquiredUtcTicks),
                        TicksToNullableDateTime(r.LastUnlockAttemptUtcTicks),
                        r.UnlockAttemptCount))
                    .ToList();
            }

            return RunWithImplicitLockStore(ReadAll, "read entries from");
        }

        /// <summary>
        /// Read-modify-write on one row that keeps every other field. Example: a row with
        /// UnlockAttemptCount 2 is rewritten with count 3 and LastUnlockAttemptUtcTicks taken from
        /// attemptUtc. An id with no row returns without writing.
        /// </summary>
        public void RecordUnlockAttempt(FileSystemId id, DateTime attemptUtc)
        {
            Check.IsNotNull(id, nameof(id));
            RunWithImplicitLockStore(
                col =>
                {
                    ImplicitLockRecord? current = col.FindById(id.UniqueId.Value);

                    if (current == null)
                    {
                        return;
                    }

                    col.Update(new ImplicitLockRecord(
                        current.UniqueId,
                        current.MetaData,
                        current.ProcessId,
                        current.ProcessImagePath,
                        current.LockAcquiredUtcTicks,
                        DateTimeToTicks(attemptUtc),
                        current.UnlockAttemptCount + 1));
                },
                "record unlock attempt in");
        }

        public void Clear()
        {
            void ClearCollection(ILiteCollection<ImplicitLockRecord> col)
            {
                col.DeleteAll();
            }

            RunWithImplicitLockStore(ClearCollection, "clear");
        }

        /// <summary>
        /// Connects through the base class on each call and returns the typed collection; this is
        /// the factory handed to RunWithCollection.
        /// </summary>
        private ILiteCollection<ImplicitLockRecord> GetTrackedCollection()
        {
            var db = ConnectDb();
            return db.GetCollection<ImplicitLockRecord>(CollectionName, BsonAutoId.ObjectId);
        }

        /// <summary>
        /// Adapts void work to the result-returning overload so both share one error path; the
        /// adapted result is thrown away.
        /// </summary>
        private void RunWithImplicitLockStore(Action<ILiteCollection<ImplicitLockRecord>> work, string operationClause)
        {
            _ = RunWithImplicitLockStore(work.ToFunc(), operationClause);
        }

        /// <summary>
        /// Passes the collection factory, the work, the verb phrase (such as "add entry to"), the
        /// "implicit lock store" label and the exception converter to the base class's
        /// RunWithCollection.
        /// </summary>
        private TResult RunWithImplicitLockStore<TResult>(
            Func<ILiteCollection<ImplicitLockRecord>, TResult> work,
            string operationClause)
        {
            return RunWithCollection(
                GetTrackedCollection,
                work,
                operationClause,
                "implicit lock store",
                WrapImplicitLockStoreException);
        }

        /// <summary>
        /// Converter handed to the base class: keeps the supplied message and inner exception, and
        /// marks the result retryable when LiteDbUtil.IsRetryable reports the inner exception as
        /// retryable.
        /// </summary>
        private static ImplicitLockStoreException WrapImplicitLockStoreException(string message, Exception innerException)
        {
            return new ImplicitLockStoreException(
                message,
                innerException,
                LiteDbUtil.IsRetryable(innerException));
        }
    }
}
