/*
 * Keeps Activity Service records in a LiteDB collection so that failed deliveries survive app
 * restarts. Callers insert records, read them all back as a snapshot, increase a record's attempt
 * counter, and delete a record once it is delivered. The database opens on first use and is then
 * reused. Every operation holds one lock, so calls from different threads run one at a time.
 */
using System.Collections.Generic;
using LiteDB;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.LiteDatabase;

namespace Melvitia.RemoteFileSystem.Forma.ActivityService
{
    /// <summary>
    /// Persists undelivered Activity Service records to a dedicated LiteDB so the worker can retry them across app restarts.
    /// </summary>
    internal sealed class ActivityServiceOutboxStorage : IActivityServiceOutboxStorage, System.IDisposable
    {
        /// <summary>
        /// A fixed file under the user's local application data folder, shared by every instance of
        /// this class. Connect creates its directory the first time.
        /// </summary>
        internal static readonly string DefaultDatabaseLocation = System.IO.Path.Combine(
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
            "Autodesk",
            "Desktop Connector",
            "Data",
            "activity-service-outbox.db");

        private const string TableName = "activity_service_outbox";

        private readonly ILiteDatabaseFactory _databaseFactory;
        private readonly IFileSystem _fileSystem;
        /// <summary>
        /// Stays null until the first Connect, then holds the same database for every later call.
        /// </summary>
        private ILiteDatabase? _db;
        private readonly object _lock = new object();

        public ActivityServiceOutboxStorage(ILiteDatabaseFactory databaseFactory, IFileSystem fileSystem)
        {
            _databaseFactory = databaseFactory;
            _fileSystem = fileSystem;
        }

        public void Insert(ActivityServiceOutboxRecord record)
        {
            lock (_lock)
            {
                // Connect takes the same lock again, which is allowed because Monitor locks are
                // re-entrant.
                var db = Connect();
                GetCollection(db).Insert(record);
            }
        }

        public IReadOnlyList<ActivityServiceOutboxRecord> GetUndelivered()
        {
            lock (_lock)
            {
                var db = Connect();
                var results = new List<ActivityServiceOutboxRecord>();
                // Delivered records are deleted, so every record still stored counts as
                // undelivered. Copying them into a list lets the caller loop over them after the
                // lock is released.
                results.AddRange(GetCollection(db).FindAll());
                return results.AsReadOnly();
            }
        }

        public void MarkDelivered(ObjectId id)
        {
            lock (_lock)
            {
                var db = Connect();
                // An id that is not in the collection deletes nothing.
                GetCollection(db).DeleteMany(r => r.Id == id);
            }
        }

        public void IncrementAttempts(ObjectId id)
        {
            lock (_lock)
            {
                var db = Connect();
                var col = GetCollection(db);
                // Read, change and write all happen under the lock, so two increments cannot
                // overwrite each other. An id that is no longer stored is skipped.
                var record = col.FindById(id);
                if (record != null)
                {
                    record.Attempts++;
                    record.LastAttemptedAtUtc = System.DateTime.UtcNow;
                    col.Update(record);
                }
            }
        }

        private ILiteDatabase Connect()
        {
            lock (_lock)
            {
                if (_db == null)
                {
                    // The directory is created before LiteDB opens the file at that path.
                    var fileInfo = _fileSystem.CreateFileInfo(DefaultDatabaseLocation);
                    if (fileInfo.Directory != null)
                    {
                        _fileSystem.CreateDirectory(fileInfo.Directory.FullName);
                    }
                    _db = _databaseFactory.CreateDirectLiteDatabaseForLocation(DefaultDatabaseLocation);
                }

                return _db;
            }
        }

        private static ILiteCollection<ActivityServiceOutboxRecord> GetCollection(ILiteDatabase db)
        {
            return db.GetCollection<ActivityServiceOutboxRecord>(TableName, BsonAutoId.ObjectId);
        }

        public void Dispose()
        {
            _db?.Dispose();
        }
    }
}
