/*
 * Keeps a per-store copy of folder permissions in sync with what the remote side reports, and
 * keeps an in-memory lookup of folder id to permission level for each drive type and store key.
 * ProcessPermissionsAsync loads the stored lookup, from the cache or from storage on first use,
 * and diffs the incoming list against it. It then writes only the differences, or replaces
 * everything on an initial sync, and swaps in a fresh cached lookup before raising
 * PermissionsChanged. The other methods delete records, mark records applied and read stored or
 * cached state through the same storage factory and cache key. All work runs synchronously, and
 * each Task-returning method hands back an already completed task.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Storage;
using Melvitia.Core.Permissions.Notifications;
using Melvitia.Core.Permissions.Persistence;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Core.Permissions;

internal sealed class PermissionsManager : IPermissionsManager
{
    private readonly IPermissionsStorageFactory _storageFactory;
    private readonly IPermissionEvaluator _permissionEvaluator;
    private readonly ILogger _logger;

    public event EventHandler<PermissionsChangedEventArgs> PermissionsChanged;

    /// <summary>
    /// Cached lookups are never mutated in place: every update stores a newly built dictionary
    /// under the key, so a caller still holding an older lookup keeps a stable snapshot.
    /// </summary>
    private readonly ConcurrentDictionary<string, IReadOnlyDictionary<string, CanonicalFilePermission>>
        _permissionsCache = new(StringComparer.Ordinal);

    public PermissionsManager(IPermissionsStorageFactory storageFactory, IPermissionEvaluator permissionEvaluator,
        ILogger logger)
    {
        Check.IsNotNull(storageFactory, nameof(storageFactory));
        Check.IsNotNull(permissionEvaluator, nameof(permissionEvaluator));
        Check.IsNotNull(logger, nameof(logger));

        _storageFactory = storageFactory;
        _permissionEvaluator = permissionEvaluator;
        _logger = logger.CreateContextLogger("Permissions");
    }

    /// <summary>
    /// Runs the diff against the cached lookup, so the cache must reflect storage. The other
    /// methods here keep it in step by pruning, replacing or removing entries whenever they change
    /// stored rows.
    /// </summary>
    public Task ProcessPermissionsAsync(string driveType, FileSystemId subscriptionFolderId, string storeKey,
        IReadOnlyList<RemoteFolderPermission> permissions, CancellationToken ct)
    {
        Check.IsNotNullOrWhitespace(driveType, nameof(driveType));
        Check.IsNotNull(subscriptionFolderId, nameof(subscriptionFolderId));
        Check.IsNotNullOrWhitespace(storeKey, nameof(storeKey));
        Check.IsNotNull(permissions, nameof(permissions));

        ct.ThrowIfCancellationRequested();

        // An empty result may indicate a network issue, so it is not synced.
        if (permissions.Count == 0)
        {
            _logger.Log(LogType.Warning,
                "Received empty permissions for subscription {subscriptionFolderId} — skipping. This may indicate a network issue.",
                subscriptionFolderId.UniqueId);
            return Task.CompletedTask;
        }

        // The storage handle comes from the factory on each call and is not kept on the instance.
        var storage = _storageFactory.CreatePermissionsStorage(driveType, storeKey);
        var cacheKey = BuildCacheKey(driveType, storeKey);

        // On the first call for a key this reads every stored row. Later calls reuse the cached
        // dictionary with no storage read.
        var storedLookup = GetOrLoadPermissionsLookup(cacheKey, storage);

        var diff = PermissionsDiffCalculator.ComputeDiff(permissions, storedLookup);

        // An initial sync is written even when the diff has no changes, so a first run always goes
        // to storage and raises the event.
        if (!diff.HasChanges && !diff.IsInitialSync)
        {
            _logger.Log(LogType.Debug, "No permission changes detected for subscription {subscriptionFolderId}",
                subscriptionFolderId.UniqueId);
            return Task.CompletedTask;
        }

        // One timestamp is taken so every record written in this call carries the same value.
        var timestamp = DateTime.UtcNow;

        int updatedCount;
        // On an initial sync the full incoming list replaces the stored set, and Added, Changed
        // and Removed are not used.
        if (diff.IsInitialSync)
        {
            var allRecords = permissions.Select(p => (p.FolderId, p.Permission, false, timestamp));
            updatedCount = storage.OverwriteAll(allRecords);
        }
        else
        {
            // Added and changed entries go through one upsert. Removals are a separate delete, and
            // their count is added to the logged total.
            var upsertRecords = diff.Added.Concat(diff.Changed)
                .Select(p => (p.FolderId, p.Permission, false, timestamp));
            updatedCount = storage.AddOrUpdate(upsertRecords);

            if (diff.Removed.Count > 0)
            {
                var removedIds = diff.Removed.Select(p => p.FolderId).ToList();
                updatedCount += storage.Delete(removedIds);
            }
        }

        // The cache is rebuilt from the full incoming list rather than patched with the diff, so
        // it matches exactly what was just received.
        _permissionsCache[cacheKey] = BuildLookup(permissions);

        _logger.Log(LogType.Debug, "{action} {count} permissions for subscription {subscriptionFolderId}",
            diff.IsInitialSync ? "Initialized" : "Updated", updatedCount, subscriptionFolderId.UniqueId);

        // The event is raised only after storage and the cache are updated, so handlers that read
        // the cached lookup see the new state.
        PermissionsChanged?.Invoke(this, new PermissionsChangedEventArgs(driveType, subscriptionFolderId, diff));

        return Task.CompletedTask;
    }

    public Task DeleteFolderPermissionsAsync(
        string driveType,
        FileSystemId subscriptionFolderId,
        string storeKey,
        IReadOnlyCollection<string> folderIds,
        CancellationToken ct)
    {
        Check.IsNotNullOrWhitespace(driveType, nameof(driveType));
        Check.IsNotNull(subscriptionFolderId, nameof(subscriptionFolderId));
        Check.IsNotNullOrWhitespace(storeKey, nameof(storeKey));
        Check.IsNotNull(folderIds, nameof(folderIds));

        ct.ThrowIfCancellationRequested();

        if (folderIds.Count == 0)
        {
            return Task.CompletedTask;
        }

        var storage = _storageFactory.CreatePermissionsStorage(driveType, storeKey);
        var deletedCount = storage.Delete(folderIds);

        // The cache is pruned only when storage reports deletions. If nothing was deleted, the
        // cached lookup is left as it is.
        if (deletedCount > 0)
        {
            PruneCachedPermissions(driveType, storeKey, folderIds);
        }

        _logger.Log(LogType.Debug,
            "Deleted {deletedCount} of {requested} folder permission records for {driveType} subscription {subscriptionFolderId}",
            deletedCount, folderIds.Count, driveType, subscriptionFolderId.UniqueId);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Does nothing when no lookup is cached for the key. The next GetOrLoadPermissionsLookup call
    /// then reads the remaining rows from storage.
    /// </summary>
    private void PruneCachedPermissions(string driveType, string storeKey, IReadOnlyCollection<string> folderIds)
    {
        var cacheKey = BuildCacheKey(driveType, storeKey);
        if (!_permissionsCache.TryGetValue(cacheKey, out var cached))
        {
            return;
        }

        // A caller-supplied set is used with its own comparer. Any other collection is copied into
        // an ordinal set so each Contains check is a hash lookup.
        var folderIdSet = folderIds as ISet<string> ?? new HashSet<string>(folderIds, StringComparer.Ordinal);
        var filtered = cached
            .Where(entry => !folderIdSet.Contains(entry.Key))
            .ToDictionary(entry => entry.Key, entry => entry.Value, StringComparer.Ordinal);
        _permissionsCache[cacheKey] = filtered;
    }

    /// <summary>
    /// Clears the cached lookup, the evaluator's tree for the subscription and the storage for the
    /// store key, in that order. After this, GetCachedPermissionsLookup returns null for the key.
    /// </summary>
    public void DeletePermissions(string driveType, FileSystemId subscriptionFolderId, string storeKey)
    {
        Check.IsNotNullOrWhitespace(driveType, nameof(driveType));
        Check.IsNotNull(subscriptionFolderId, nameof(subscriptionFolderId));
        Check.IsNotNullOrWhitespace(storeKey, nameof(storeKey));

        _permissionsCache.TryRemove(BuildCacheKey(driveType, storeKey), out _);
        _permissionEvaluator.RemoveTree(subscriptionFolderId);
        _storageFactory.DeletePermissionsStorage(driveType, storeKey);

        _logger.Log(LogType.Info, "Removed all permissions data for subscription {subscriptionFolderId}",
            subscriptionFolderId.UniqueId);
    }

    public Task<IReadOnlyList<PermissionDbModel>> GetPermissionsAsync(string driveType, string storeKey, CancellationToken ct)
    {
       Check.IsNotNullOrWhitespace(driveType, nameof(driveType));
       Check.IsNotNullOrWhitespace(storeKey, nameof(storeKey));
       ct.ThrowIfCancellationRequested();

       var storage = _storageFactory.CreatePermissionsStorage(driveType, storeKey);
       return Task.FromResult(storage.GetAll());
    }

    public Task MarkPermissionsAppliedAsync(
      string driveType,
      string storeKey,
      IReadOnlyCollection<AppliedFolderPermission> folders,
      CancellationToken ct)
    {
      Check.IsNotNullOrWhitespace(driveType, nameof(driveType));
      Check.IsNotNullOrWhitespace(storeKey, nameof(storeKey));
      
      ct.ThrowIfCancellationRequested();

      // An empty batch returns before any storage handle is created or anything is logged.
      if (folders.Count == 0)
      {
         return Task.CompletedTask;
      }

      var storage = _storageFactory.CreatePermissionsStorage(driveType, storeKey);
      var markAppliedResult = storage.MarkApplied(folders);

      _logger.Log(LogType.Debug, "Marked {count} of {requested} permissions as applied for {driveType} subscription {storeKey}", markAppliedResult.UpdatedCount, folders.Count, driveType, storeKey);
      // Records whose stored level changed since the caller took its snapshot are not marked. They
      // are only counted and logged here.
      if (markAppliedResult.SkippedDueToLevelChangeCount > 0)
      {
         _logger.Log(LogType.Debug,
            "Skipped {skipped} record(s) in MarkApplied: stored permission level changed since snapshot (CAS race) for {driveType} subscription {storeKey}",
            markAppliedResult.SkippedDueToLevelChangeCount, driveType, storeKey);
      }

      return Task.CompletedTask;
    }

   public Task<IReadOnlyCollection<string>> GetUnappliedFolderIdsAsync(string driveType, string storeKey, CancellationToken ct)
   {
      Check.IsNotNullOrWhitespace(driveType, nameof(driveType));
      Check.IsNotNullOrWhitespace(storeKey, nameof(storeKey));
      ct.ThrowIfCancellationRequested();

      var storage = _storageFactory.CreatePermissionsStorage(driveType, storeKey);
      return Task.FromResult(storage.GetUnappliedFolderIds());
   }

   /// <summary>
   /// Never loads from storage. It returns null when nothing has been processed or loaded for this
   /// key since start-up or since DeletePermissions, and callers treat that null as a signal.
   /// </summary>
   public IReadOnlyDictionary<string, CanonicalFilePermission> GetCachedPermissionsLookup(string driveType, string storeKey)
   {
      Check.IsNotNullOrWhitespace(driveType, nameof(driveType));
      Check.IsNotNullOrWhitespace(storeKey, nameof(storeKey));

      var cacheKey = BuildCacheKey(driveType, storeKey);
      return _permissionsCache.TryGetValue(cacheKey, out var cached) ? cached : null;
   }

   private IReadOnlyDictionary<string, CanonicalFilePermission> GetOrLoadPermissionsLookup(
      string cacheKey,
      IPermissionsStorage storage)
   {
      if (_permissionsCache.TryGetValue(cacheKey, out var cached))
      {
         return cached;
      }

      var stored = storage.GetAll();
      // An empty store is still cached as an empty dictionary. Later calls then skip the storage
      // read, and GetCachedPermissionsLookup returns an empty lookup instead of null.
      var lookup = stored.Count > 0
         ? BuildLookup(stored)
         : new Dictionary<string, CanonicalFilePermission>(0);
      _permissionsCache[cacheKey] = lookup;
      return lookup;
   }

   /// <summary>
   /// If a folder id appears twice, the later entry wins. For example, entries A→Read then A→Write
   /// leave A→Write.
   /// </summary>
   private static IReadOnlyDictionary<string, CanonicalFilePermission> BuildLookup(
      IReadOnlyList<RemoteFolderPermission> permissions)
   {
      var lookup = new Dictionary<string, CanonicalFilePermission>(permissions.Count, StringComparer.Ordinal);
      foreach (var permission in permissions)
      {
         lookup[permission.FolderId] = permission.Permission;
      }
      return lookup;
   }

   /// <summary>
   /// Same last-wins rule as the overload above, reading PermissionLevel from each stored row.
   /// </summary>
   private static IReadOnlyDictionary<string, CanonicalFilePermission> BuildLookup(
      IReadOnlyList<PermissionDbModel> stored)
   {
      var lookup = new Dictionary<string, CanonicalFilePermission>(stored.Count, StringComparer.Ordinal);
      foreach (var record in stored)
      {
         lookup[record.FolderId] = record.PermissionLevel;
      }
      return lookup;
   }

   /// <summary>
   /// Joins the two parts with a colon. For example, drive type "x" and store key "s1" give "x:s1".
   /// </summary>
   private static string BuildCacheKey(string driveType, string storeKey) => $"{driveType}:{storeKey}";
}
