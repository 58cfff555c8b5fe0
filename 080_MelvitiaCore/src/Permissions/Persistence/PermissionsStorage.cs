/*
 * Persists per-folder permission records in a LiteDB collection keyed by folder ID, tracking for
 * each whether its level has been applied. Most operations pass a callback and an operation phrase
 * to the base class helper through RunWithPermissionsStorage, which opens the collection via
 * ConnectDb. MarkApplied instead takes the base lock and a transaction itself, because it reads
 * and updates in one step. An index on the applied flag is created when the database initializes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.Core.Persistence;
using LiteDB;
using Melvitia.LiteDatabase;
using SyncEngine;
using Autodesk.Common.Logging;

namespace Melvitia.Core.Permissions.Persistence;

/// <summary>
/// LiteDB‑backed store for <see cref="PermissionDbModel"/> records.
/// </summary>
internal sealed class PermissionsStorage : LiteDbDirectConnectionBase, IPermissionsStorage
{
    private const string TableName = "permissions";

    public PermissionsStorage(
        ILiteDatabaseFactory databaseFactory,
        string databaseLocation,
        IFileSystem fileSystem,
        ILogger logger)
        : base(databaseFactory, databaseLocation, fileSystem, logger)
    {
    }

    #region Public public interface

    public int AddOrUpdate(IEnumerable<(string folderId, CanonicalFilePermission permissionLevel, bool isInherited, DateTime lastBacktracked)> permissions)
    {
        // Rows not mentioned in the input are kept; OverwriteAll deletes every row first.
        return WriteCore(permissions, false);
    }

    public int OverwriteAll(IEnumerable<(string folderId, CanonicalFilePermission permissionLevel, bool isInherited, DateTime lastBacktracked)> permissions)
    {
        return WriteCore(permissions, true);
    }

    public PermissionDbModel Get(string folderId)
    {
        Check.IsNotNullOrWhitespace(folderId, "folderId");
        // FolderId is the document _id, so this is a key lookup.
        return RunWithPermissionsStorage((c) => c.FindById(folderId), "read permission by folder id from");
    }

    public IReadOnlyList<PermissionDbModel> GetAll()
    {
        return RunWithPermissionsStorage((c) =>
        {
            var result = new List<PermissionDbModel>();

            // Copied into a list so the lazy FindAll result is fully read inside the callback.
            result.AddRange(c.FindAll());

            return result.AsReadOnly();
        }, "read all permissions from");
    }

    public IReadOnlyCollection<string> GetUnappliedFolderIds()
    {
        // The set uses ordinal comparison, so folder IDs that differ only by case stay distinct.
        return RunWithPermissionsStorage(
            (c) => new HashSet<string>(
                c.Find(x => !x.IsPermissionsApplied).Select(r => r.FolderId),
                StringComparer.Ordinal),
            "read unapplied folder IDs from");
    }

    public MarkAppliedResult MarkApplied(IReadOnlyCollection<AppliedFolderPermission> folders)
    {
        // Empty input returns at once without opening the database.
        if (folders.Count == 0)
        {
            return new MarkAppliedResult(0, 0);
        }
        var errorMessage = $"Failed to mark permissions as applied in permissions storage at '{DatabaseLocation}'";

        return LiteDbUtil.RunUnderLockThrowing(DbLock, () =>
        {
            var conn = ConnectDb();
            var c = GetCollection(conn);
            // Throws on duplicate folder IDs in the input, since ToDictionary needs unique keys.
            var levelByFolderId =
                folders.ToDictionary(
                    f => f.FolderId,
                    f => f.Level,
                    StringComparer.Ordinal);

            return LiteDbUtil.RunInTransaction(conn, () =>
            {
                // Rows that are already applied or not in the input are ignored and count toward
                // neither number in the result.
                var unapplied = c.Find(x => !x.IsPermissionsApplied).Where(r => levelByFolderId.ContainsKey(r.FolderId)).ToList();

                // Levels are keyed by folder ID, which avoids relying on processing order. Only update
                // rows whose persisted (target) level still matches the level we actually computed for
                // their folder; otherwise leave them unapplied so the next backtrack pass will re-apply
                // the current target level.
                var applied = unapplied.Where(r => r.PermissionLevel == levelByFolderId[r.FolderId]).ToList();

                var updated = 0;
                foreach (var row in applied)
                {
                    row.IsPermissionsApplied = true;
                    // Update returns false if the row is no longer there, and such a row is not
                    // counted.
                    if (c.Update(row)) updated++;
                }

                // Example: input A:Read, B:Write against unapplied rows A:Read and B:Read marks A
                // and returns (1, 1), leaving B unapplied.
                return new MarkAppliedResult(updated, unapplied.Count - applied.Count);
            });
        }, errorMessage);
    }

    public int Delete(IReadOnlyCollection<string> folderIds)
    {
        if (folderIds.Count == 0)
        {
            return 0;
        }
        return RunWithPermissionsStorage((collection) =>
        {
            // The IDs are matched against _id in a single DeleteMany, and the number of deleted
            // rows is returned.
            var bsonFolderIds = new BsonArray(folderIds.Select(id => new BsonValue(id)));
            return collection.DeleteMany(Query.In("_id", bsonFolderIds));
        }, "delete permission folders from");
    }

    public int Clear()
    {
        return RunWithPermissionsStorage((c) => c.DeleteAll(), "clear");
    }

    #endregion

    #region Private methods

    private static ILiteCollection<PermissionDbModel> GetCollection(ILiteDatabase db)
    {
        return db.GetCollection<PermissionDbModel>(TableName);
    }

    protected override void InitializeDatabase(ILiteDatabase db)
    {
        // Indexed because backtracking queries filter on this, and without the index those queries
        // scan the entire collection.
        GetCollection(db).EnsureIndex(x => x.IsPermissionsApplied);
    }

    private int WriteCore(IEnumerable<(string folderId, CanonicalFilePermission permissionLevel, bool isInherited, DateTime lastBacktracked)> permissions, bool clearFirst)
    {
        Check.IsNotNull(permissions, TableName);
        return RunWithPermissionsStorage((collection) =>
        {
            if (clearFirst)
            {
                // Deletion and rewrite happen inside the same callback.
                collection.DeleteAll();
            }
            var count = 0;
            // Upsert replaces any row with the same folder ID, so a duplicated ID in the input
            // leaves only its last entry while still being counted twice.
            foreach (var (folderId, permissionLevel, isInherited, lastBacktracked) in permissions)
            {
                // A blank folder ID throws at that item and stops the loop.
                Check.IsNotNullOrWhitespace(folderId, "folderId");
                var record = new PermissionDbModel(folderId, permissionLevel, isInherited, lastBacktracked);
                collection.Upsert(record);
                count++;
            }
            return count;
        }, clearFirst ? "overwrite all permissions in" : "add or update permissions in");
    }

    private ILiteCollection<PermissionDbModel> GetTrackedCollection()
    {
        // Opens a connection through the base ConnectDb each time work runs.
        return GetCollection(ConnectDb());
    }

    private TResult RunWithPermissionsStorage<TResult>(Func<ILiteCollection<PermissionDbModel>, TResult> work, string operationClause)
    {
        // The operation phrase and the "permissions storage" label go to the base helper together
        // with the work.
        return RunWithCollection(GetTrackedCollection, work, operationClause, "permissions storage");
    }

    #endregion
}
