/*
 * LiteDB document that records how one CW workspace was migrated to a Forge DM item, for which
 * drive type, its MigrationStatus and when the migration happened.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Melvitia.Core.Migrations;

using LiteDB;

namespace Melvitia.Core.SubscriptionManager
{
    // The migration time is stored as a UTC file time; 0 means the time is not set.
    internal sealed class LegacyMigrationDbModel
    {
        /// <summary>
        /// A null time is stored as 0, the unset value.
        /// </summary>
        private static long DateTimeToTicks(DateTime? t) => !t.HasValue ? 0L : t.Value.ToFileTimeUtc();
        /// <summary>
        /// Any value of zero or below reads back as null, so SetMigratedAtTime(null) followed by
        /// GetMigratedAtTime returns null.
        /// </summary>
        private static DateTime? TicksToDateTime(long t) => t <= 0 ? null : DateTime.FromFileTimeUtc(t);

        [BsonCtor]
        public LegacyMigrationDbModel(
            ObjectId dbId,
            string commonWorkspaceId,
            string forgeDmId,
            string driveType,
            long migratedAt,
            MigrationStatus migrationStatus)
        {
            DbId = dbId;
            CommonWorkspaceId = commonWorkspaceId;
            ForgeDmId = forgeDmId;
            DriveType = driveType;
            MigratedAt = migratedAt;
            MigrationStatus = migrationStatus;
        }

        [BsonId]
        public ObjectId DbId { get; set; }

        public string CommonWorkspaceId { get; set; }
        public string ForgeDmId { get; set; }
        public string DriveType { get; set; }
        /// <summary>
        /// Raw file-time value as stored; use GetMigratedAtTime and SetMigratedAtTime to convert to
        /// and from DateTime.
        /// </summary>
        public long MigratedAt { get; set; }
        public MigrationStatus MigrationStatus { get; set; }

        public DateTime? GetMigratedAtTime() => TicksToDateTime(MigratedAt);
        public void SetMigratedAtTime(DateTime? dateTime) => MigratedAt = DateTimeToTicks(dateTime);
    }
}
