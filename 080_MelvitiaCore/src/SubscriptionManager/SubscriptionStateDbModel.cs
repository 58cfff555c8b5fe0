/*
 * A LiteDB document holding one project subscription's sync token, state and last sync time. The
 * time is stored as UTC file-time ticks, and 0 means no sync yet.
 */
using LiteDB;
using System;

namespace Melvitia.Core.SubscriptionManager
{
    internal sealed class SubscriptionStateDbModel
    {
        /// <summary>
        /// A null time is stored as 0.
        /// </summary>
        private static long DateTimeToTicks(DateTime? t) => t?.ToFileTimeUtc() ?? 0;

        /// <summary>
        /// Any value of 0 or less reads back as null, so null round-trips through 0.
        /// </summary>
        private static DateTime? TicksToDateTime(long t) => t <= 0 ? null : (DateTime?)DateTime.FromFileTimeUtc(t);

        /// <summary>
        /// LiteDB builds instances through this constructor. JobValueId is not a parameter here and
        /// is filled through its setter.
        /// </summary>
        [BsonCtor]
        public SubscriptionStateDbModel(ObjectId dbId, string projectId, string syncToken, long lastSyncTicks, SubscriptionState state)
        {
            DbId = dbId;
            ProjectId = projectId;
            SyncToken = syncToken;
            LastSyncTicks = lastSyncTicks;
            State = state;
        }

        [BsonId]
        public ObjectId DbId { get; set; }
        public string ProjectId { get; set; }
        public string SyncToken { get; set; }
        public long LastSyncTicks { get; set; }
        public SubscriptionState State { get; set; }
        public string JobValueId { get; set; }

        public DateTime? GetLastSyncTime() => TicksToDateTime(LastSyncTicks);
        public void SetLastSyncTime(DateTime? dateTime)
        {
            LastSyncTicks = DateTimeToTicks(dateTime);
        }
    }
}
