using System;
using LiteDB;

namespace Melvitia.RemoteFileSystem.Forma.ActivityService
{
    /// <summary>
    /// Represents an Activity Service record stored in the local outbox LiteDB.
    /// Records that are not delivered are retried by the outbox worker.
    /// </summary>
    internal sealed class ActivityServiceOutboxRecord
    {
        /// <summary>
        /// LiteDB builds records through this constructor, so its parameter names must keep
        /// matching the stored property names.
        /// </summary>
        [BsonCtor]
        public ActivityServiceOutboxRecord(ObjectId id, string lineageUrn, string projectId, DateTime createdAtUtc)
        {
            Id = id;
            LineageUrn = lineageUrn;
            ProjectId = projectId;
            CreatedAtUtc = createdAtUtc;
        }

        /// <summary>
        /// Makes a new record with a fresh ObjectId and a UTC timestamp, Attempts at zero and no
        /// last-attempt time.
        /// </summary>
        public static ActivityServiceOutboxRecord Create(string lineageUrn, string projectId)
        {
            return new ActivityServiceOutboxRecord(
                ObjectId.NewObjectId(),
                lineageUrn,
                projectId,
                DateTime.UtcNow);
        }

        /// <summary>
        /// Primary key; MarkDelivered and IncrementAttempts look records up by it.
        /// </summary>
        [BsonId]
        public ObjectId Id { get; }
        public string LineageUrn { get; }
        public string ProjectId { get; }
        public DateTime CreatedAtUtc { get; }
        /// <summary>
        /// Settable so IncrementAttempts can persist the retry count.
        /// </summary>
        public int Attempts { get; set; }
        public DateTime? LastAttemptedAtUtc { get; set; }
    }
}
