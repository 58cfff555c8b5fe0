/*
 * Adds no state of its own. Each call either logs and returns, or passes a single folder URN to
 * the tracker after the evaluator has resolved it.
 */
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.VirtualFileSystem.Contracts.Permissions;

namespace Melvitia.Core.Permissions;

/// <summary>
/// Escalates an inline read-only failure for a folder:
/// resolves the parent folder URN to its subscription via
/// <see cref="IPermissionEvaluator.TryFindSubscriptionForFolderUrn"/> and marks that folder
/// as changed in <see cref="IPermissionsChangedTracker"/>.
/// </summary>
internal sealed class PermissionsRecoveryNotifier : IPermissionsRecoveryNotifier
{
   private readonly IPermissionsChangedTracker _tracker;
   private readonly IPermissionEvaluator _evaluator;
   private readonly ILogger _logger;

   public PermissionsRecoveryNotifier(
      IPermissionsChangedTracker tracker,
      IPermissionEvaluator evaluator,
      ILogger logger)
   {
      Check.IsNotNull(tracker, nameof(tracker));
      Check.IsNotNull(evaluator, nameof(evaluator));
      Check.IsNotNull(logger, nameof(logger));

      _tracker = tracker;
      _evaluator = evaluator;
      _logger = logger.CreateContextLogger("Permissions");
   }

   public void NotifyApplyFailed(string parentFolderUrn)
   {
      // Null and empty URNs are treated the same: a warning is logged, and neither the evaluator
      // nor the tracker is called.
      if (string.IsNullOrEmpty(parentFolderUrn))
      {
         _logger.Log(LogType.Warning, "PermissionsRecoveryNotifier received empty parent folder URN; ignoring.");
         return;
      }

      var subscriptionId = _evaluator.TryFindSubscriptionForFolderUrn(parentFolderUrn);
      // A URN the evaluator cannot place in any subscription is dropped after a warning, and
      // nothing is queued for it.
      if (subscriptionId is null)
      {
         _logger.Log(LogType.Warning,
            "PermissionsRecoveryNotifier could not find a subscription for parent folder URN {parentFolderUrn}; cannot escalate.",
            parentFolderUrn);
         return;
      }

      // Only the failing parent folder is marked, not the whole subscription.
      _tracker.MarkFoldersChanged(subscriptionId, new[] { parentFolderUrn });
      _logger.Log(LogType.Debug,
         "Escalated inline read-only failure for parent folder {parentFolderUrn} in subscription {subscriptionFolderId} to PermissionsChangedTracker.",
         parentFolderUrn, subscriptionId.UniqueId);
   }
}
