/*
 * Connects full-sync runs to permission handling. Initialize primes the permission tree for a
 * subscription and queues a full-subscription permissions job if priming fails. CompleteOrRetry
 * handles the end of a sync. After a clean initial sync it marks the synced folders as applied,
 * using the manager's cached lookup. After a failed initial sync, a missing cache or a storage
 * error, it queues the full job. After a later sync it queues only folders that still lack known
 * permissions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Storage;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Core.Permissions;

internal sealed class PermissionsSyncHandler : IPostFullSyncHandler
{
    private readonly IPermissionTreePrimer _permissionTreePrimer;
    private readonly IPermissionsManager _permissionsManager;
    private readonly IPermissionsChangedTracker _permissionsChangedTracker;
    private readonly IPermissionEvaluator _evaluator;
    private readonly ILogger _logger;

    public PermissionsSyncHandler(
        IPermissionTreePrimer permissionTreePrimer,
        IPermissionsManager permissionsManager,
        IPermissionsChangedTracker permissionsChangedTracker,
        IPermissionEvaluator evaluator,
        ILogger logger)
    {
        Check.IsNotNull(permissionTreePrimer, nameof(permissionTreePrimer));
        Check.IsNotNull(permissionsManager, nameof(permissionsManager));
        Check.IsNotNull(permissionsChangedTracker, nameof(permissionsChangedTracker));
        Check.IsNotNull(logger, nameof(logger));

        _permissionTreePrimer = permissionTreePrimer;
        _permissionsManager = permissionsManager;
        _permissionsChangedTracker = permissionsChangedTracker;
        _evaluator = evaluator;
        _logger = logger.CreateContextLogger("Permissions");
    }

    public void Initialize(ISyncStoreAccess syncStoreAccess, string driveType, FileSystemId subscriptionFolderId, string storeKey)
    {
        // When priming fails, the whole subscription is queued rather than single folders.
        if (!_permissionTreePrimer.TryPrimeTree(syncStoreAccess, driveType, subscriptionFolderId, storeKey))
        {
            _permissionsChangedTracker.MarkFullSubscriptionChanged(subscriptionFolderId);
        }
    }

    public async Task CompleteOrRetry(FileSystemId subscriptionId, string driveType, string storeKey, SyncOutcome outcome,
        CancellationToken cancellationToken)
    {
        // Later syncs take the per-folder path and return. The applied-marking below runs only for
        // the initial subscription.
        if (!outcome.IsInitialSubscription)
        {
            TriggerJobIfNewFoldersDetected(subscriptionId, driveType, storeKey, outcome.FolderUrns, outcome.AffectedFileParentFolderUrns);
            return;
        }

        // The applied-marking runs only when the changes applied and none failed. Any failure
        // sends the subscription to the full job in the else branch.
        if (outcome is { ApplyChangesSucceeded: true, FailedChangesCount: 0 })
        {
            var permissionsLookup = _permissionsManager.GetCachedPermissionsLookup(driveType, storeKey);
            // A null lookup means the manager has no processed or loaded permissions for this
            // store, so nothing can be marked and a full job is queued.
            if (permissionsLookup is null)
            {
                _logger.Log(LogType.Warning,
                    "Permissions cache is empty for subscription {subscriptionId} during initial sync completion. Triggering full permissions job.",
                    subscriptionId);
                _permissionsChangedTracker.MarkFullSubscriptionChanged(subscriptionId);
                return;
            }

            // Only URNs present in the cached lookup are marked. Each is paired with its cached
            // level, and the other URNs are left out without a log entry.
            var appliedPermissions = outcome.FolderUrns
                .Where(permissionsLookup.ContainsKey)
                .Select(id => new AppliedFolderPermission(id, permissionsLookup[id]))
                .ToList();

          try
            {
               await _permissionsManager.MarkPermissionsAppliedAsync(driveType,
                  storeKey, appliedPermissions, cancellationToken);
            }
            catch (StorageException storageException)
            {
               _logger.Log(LogType.Error,
                  "Failed to mark permissions as applied in DB for subscription {subscriptionId}. Triggering full permissions job. StorageException: {storageExceptionMessage}",
                  subscriptionId, storageException.Message);
               _permissionsChangedTracker.MarkFullSubscriptionChanged(subscriptionId);
            }
            catch (OperationCanceledException operationCanceledException)
            {
               _logger.Log(LogType.Warning,
                  "Operation cancelled while marking permissions as applied for subscription {subscriptionId}. Rethrow. Message: {operationCanceledMessage}",
                  subscriptionId, operationCanceledException.Message);
               // Cancellation is logged and rethrown so the caller sees it. Exceptions other than
               // these two are not caught here.
               throw;
            }
        }
        else
        {
           _permissionsChangedTracker.MarkFullSubscriptionChanged(subscriptionId);
        }
    }

   private void TriggerJobIfNewFoldersDetected(FileSystemId subscriptionId, string driveType, string storeKey, IReadOnlyCollection<string> folderUrns, IReadOnlyCollection<string> affectedFileParentFolderUrns)
   {
      // Parent folders of affected files are merged into a de-duplicated ordinal set. For example,
      // folders {A, B} and parents {B, C} give {A, B, C}. When there are no parents, the folder
      // URNs are used as given.
      var urnsToTrigger = affectedFileParentFolderUrns.Count > 0
         ? new HashSet<string>(folderUrns.Concat(affectedFileParentFolderUrns), StringComparer.Ordinal)
         : folderUrns;
      if (urnsToTrigger.Count == 0)
      {
         return;
      }

      // Without a cached lookup, every collected URN is queued without checking the evaluator.
      if (_permissionsManager.GetCachedPermissionsLookup(driveType, storeKey) is null)
      {
         _permissionsChangedTracker.MarkFoldersChanged(subscriptionId, urnsToTrigger);
         return;
      }

      // A URN counts as unknown when the evaluator maps it to no subscription. Only those URNs are
      // queued, and URNs that already resolve are skipped.
      var unknownUrns = urnsToTrigger
         .Where(urn => _evaluator.TryFindSubscriptionForFolderUrn(urn) is null)
         .ToList();
      if (unknownUrns.Count == 0)
      {
         return;
      }

      _permissionsChangedTracker.MarkFoldersChanged(subscriptionId, unknownUrns);
   }
}
