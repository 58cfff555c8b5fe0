/*
 * Keeps one migration record per CW workspace id in the legacy_migration collection of the shared
 * subscription database. There is no feature flag: indexes are created in the constructor and
 * every method reaches storage. Each method wraps its work in one of the two
 * RunWithMigrationStorage helpers, which forward it with the collection name and store label to
 * RunWithCollection. Lookups and deletes are keyed on CommonWorkspaceId or DriveType, and a
 * missing record yields null, false, zero or a silent no-op.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

using Autodesk.Common.Logging;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using LiteDB;

using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.DependencyInjection;
using Melvitia.Common.Utilities.IO;

using Microsoft.Win32;
using Microsoft.Extensions.Options;
using Melvitia.Core.Migrations;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core.SubscriptionManager
{
    internal sealed class LegacyMigrationRepository : ILegacyMigrationRepository
    {
        private const string CollectionName = "legacy_migration";
        private const string StoreName = "legacy migration repository";

        private readonly ILogger _logger;
        private readonly ISubscriptionCWDatabase _database;

        public LegacyMigrationRepository(
            ISubscriptionCWDatabase database,
            ILogger logger)
        {
            Check.IsNotNull(database, nameof(database));
            Check.IsNotNull(logger, nameof(logger));
            _database = database;
            _logger = logger.CreateContextLogger(["LegacyMigrationRepository"], null);
            RunWithMigrationStorage(EnsureIndexes, "initialize indexes for");
        }

        public LegacyMigrationDbModel FindByCommonWorkspaceId(string commonWorkspaceId)
        {
            return RunWithMigrationStorage(col =>
                col.FindOne(m => m.CommonWorkspaceId == commonWorkspaceId), "read from");
        }

        public LegacyMigrationDbModel FindByForgeDmId(string forgeDmId)
        {
            return RunWithMigrationStorage(col =>
                col.FindOne(m => m.ForgeDmId == forgeDmId), "read from");
        }

        /// <summary>
        /// True only for a record in MigrationStatus.Completed; a record in any other status, or no
        /// record at all, gives false.
        /// </summary>
        public bool IsMigrated(string commonWorkspaceId)
        {
            var result = RunWithMigrationStorage(col =>
            {
                var existing = col.FindOne(m => m.CommonWorkspaceId == commonWorkspaceId);
                return existing != null && existing.MigrationStatus == MigrationStatus.Completed;
            }, "read from");
            _logger.Log(LogType.Info, "IsMigrated: cwProjectId={CwProjectId} result={Result}", commonWorkspaceId, result);
            return result;
        }

        /// <summary>
        /// Null both when no record exists and when the record holds no ForgeDmId.
        /// </summary>
        public string GetForgeDmId(string commonWorkspaceId)
        {
            return FindByCommonWorkspaceId(commonWorkspaceId)?.ForgeDmId;
        }

        /// <summary>
        /// Works as an upsert keyed on CommonWorkspaceId. If a record exists, the caller's object
        /// is given that DbId and replaces it, so the caller's instance is modified. Fields are not
        /// merged: the new object overwrites all of them, MigratedAt and MigrationStatus included.
        /// </summary>
        public void Insert(LegacyMigrationDbModel migration)
        {
            Check.IsNotNull(migration, nameof(migration));
            RunWithMigrationStorage(col =>
            {
                var existing = col.FindOne(m => m.CommonWorkspaceId == migration.CommonWorkspaceId);
                if (existing != null)
                {
                    _logger.Log(LogType.Info, "Insert: upserting existing record cwProjectId={CwProjectId} forgeDmId={ForgeDmId} driveType={DriveType}", migration.CommonWorkspaceId, migration.ForgeDmId, migration.DriveType);
                    // Upsert existing record
                    migration.DbId = existing.DbId;
                }
                else
                {
                    _logger.Log(LogType.Info, "Insert: inserting new record cwProjectId={CwProjectId} forgeDmId={ForgeDmId} driveType={DriveType}", migration.CommonWorkspaceId, migration.ForgeDmId, migration.DriveType);
                }
                col.Upsert(migration);
            }, "insert into");
        }

        /// <summary>
        /// Changes only MigrationStatus; when no record exists for the workspace, nothing is
        /// written and nothing is logged.
        /// </summary>
        public void UpdateStatus(string commonWorkspaceId, MigrationStatus status)
        {
            RunWithMigrationStorage(col =>
            {
                var existing = col.FindOne(m => m.CommonWorkspaceId == commonWorkspaceId);
                if (existing != null)
                {
                    existing.MigrationStatus = status;
                    col.Update(existing);
                }
            }, "update status in");
        }

        /// <summary>
        /// Deletes every record with this workspace id; SubscriptionManagerCWStorage.DeleteCore
        /// calls it when a subscription is removed.
        /// </summary>
        public void Delete(string commonWorkspaceId)
        {
            RunWithMigrationStorage(col =>
                col.DeleteMany(m => m.CommonWorkspaceId == commonWorkspaceId),
                "delete from");
        }

        /// <summary>
        /// Counts records whose drive type matches exactly; returns 0 when there are none.
        /// </summary>
        public int GetCountByDriveType(string driveType)
        {
            return RunWithMigrationStorage(col =>
                col.Count(m => m.DriveType == driveType), "count in");
        }

        /// <summary>
        /// Removes all records of one drive type at once, unlike Delete, which is keyed on a single
        /// workspace.
        /// </summary>
        public void DeleteByDriveType(string driveType)
        {
            RunWithMigrationStorage(col =>
                col.DeleteMany(m => m.DriveType == driveType),
                "delete from");
        }

        /// <summary>
        /// One index for each field the queries filter on; EnsureIndex keeps existing indexes, so
        /// calling this from every constructor does not rebuild them.
        /// </summary>
        private static void EnsureIndexes(ILiteCollection<LegacyMigrationDbModel> col)
        {
            col.EnsureIndex(x => x.CommonWorkspaceId);
            col.EnsureIndex(x => x.ForgeDmId);
            col.EnsureIndex(x => x.DriveType);
        }

        private void RunWithMigrationStorage(
            Action<ILiteCollection<LegacyMigrationDbModel>> work,
            string operationClause)
        {
            _database.RunWithCollection<LegacyMigrationDbModel>(
                CollectionName,
                work,
                operationClause,
                StoreName);
        }

        private TResult RunWithMigrationStorage<TResult>(
            Func<ILiteCollection<LegacyMigrationDbModel>, TResult> work,
            string operationClause)
        {
            return _database.RunWithCollection(
                CollectionName,
                work,
                operationClause,
                StoreName);
        }
    }
}
