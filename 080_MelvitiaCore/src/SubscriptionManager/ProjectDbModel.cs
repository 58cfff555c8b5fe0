namespace Melvitia.Core.SubscriptionManager
{
    using System;
    using LiteDB;

    /// <summary>
    /// LiteDB storage record for a subscribed project; the BsonCtor constructor is what LiteDB uses
    /// to rehydrate documents, so its parameter names must match the stored field names.
    /// </summary>
    internal sealed class ProjectDbModel
    {
        [BsonCtor]
        public ProjectDbModel(ObjectId dbId, string projectId, string hubId, string projectName, string projectWebUrl, string collectionId, string rootFolderId, string l2fsFileSystemId, string syncDbGuid, string localPath, long lastSyncTicks, SubscriptionFlags flags, string driveType)
        {
            DbId = dbId;
            ProjectId = projectId;
            HubId = hubId;
            ProjectName = projectName;
            ProjectWebUrl = projectWebUrl;
            CollectionId = collectionId;
            RootFolderId = rootFolderId;
            L2FSFileSystemId = l2fsFileSystemId;
            SyncDbGuid = syncDbGuid;
            LocalPath = localPath;
            LastSyncTicks = lastSyncTicks;
            Flags = flags;
            DriveType = driveType;
        }

        /// <summary>
        /// Gets or sets the unique database identifier.
        /// </summary>
        [BsonId]
        public ObjectId DbId { get; set; }

        /// <summary>
        /// Gets or sets the unique project identifier.
        /// </summary>
        public string ProjectId { get; set; }

        /// <summary>
        /// Gets or sets the hub identifier.
        /// </summary>
        public string HubId { get; set; }

        /// <summary>
        /// Gets or sets the project name.
        /// </summary>
        public string ProjectName { get; set; }

        /// <summary>
        /// Gets or sets the project web URL.
        /// </summary>
        public string ProjectWebUrl { get; set; }

        /// <summary>
        /// Gets or sets the collection identifier.
        /// </summary>
        public string CollectionId { get; set; }

        /// <summary>
        /// Gets or sets the root folder identifier.
        /// </summary>
        public string RootFolderId { get; set; }

        /// <summary>
        /// Gets or sets the L2FS file system identifier.
        /// </summary>
        public string L2FSFileSystemId { get; set; }

        /// <summary>
        /// Gets or sets the sync database GUID.
        /// </summary>
        public string SyncDbGuid { get; set; }

        /// <summary>
        /// Gets or sets the local path.
        /// </summary>
        public string LocalPath { get; set; }

        /// <summary>
        /// Gets or sets the last sync ticks.
        /// </summary>
        public long LastSyncTicks { get; set; }

        /// <summary>
        /// Gets or sets the subscription flags.
        /// </summary>
        public SubscriptionFlags Flags { get; set; }

        /// <summary>
        /// Gets or sets the drive type.
        /// </summary>
        public string DriveType { get; set; }

        /// <summary>
        /// Last sync time is stored as Windows file time (100 ns ticks since 1601 UTC), not
        /// DateTime.Ticks.
        /// </summary>
        public DateTime? GetLastSyncTime() => TicksToDateTime(LastSyncTicks);

        public void SetLastSyncTime(DateTime? dateTime)
        {
            LastSyncTicks = DateTimeToTicks(dateTime);
        }

        /// <summary>
        /// Null is stored as 0. Times before 1601 make ToFileTimeUtc throw.
        /// </summary>
        private static long DateTimeToTicks(DateTime? t)
        {
            return t?.ToFileTimeUtc() ?? 0;
        }

        private static DateTime? TicksToDateTime(long t)
        {
            // Zero or negative means never synced, so a stored 0 round-trips back to null.
            return t <= 0 ? (DateTime?)null : DateTime.FromFileTimeUtc(t);
        }
    }
}
