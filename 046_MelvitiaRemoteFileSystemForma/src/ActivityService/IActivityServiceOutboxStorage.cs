using System.Collections.Generic;
using LiteDB;

namespace Melvitia.RemoteFileSystem.Forma.ActivityService
{
    /// <summary>
    /// CRUD interface for undelivered Activity Service outbox records.
    /// </summary>
    internal interface IActivityServiceOutboxStorage
    {
        void Insert(ActivityServiceOutboxRecord record);
        IReadOnlyList<ActivityServiceOutboxRecord> GetUndelivered();
        /// <summary>
        /// Deletes the record; the worker also uses it to purge records of disabled projects.
        /// </summary>
        void MarkDelivered(ObjectId id);
        void IncrementAttempts(ObjectId id);
    }
}
