using Melvitia.Core.SubscriptionManager;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Core.Migrations.CWMigration
{
    /// <summary>
    /// Carries the result of matching a legacy subscription to a target CW hub/project.
    /// </summary>
    internal sealed class CWSubscriptionMatchResult
    {
        /// <summary>
        /// Instances come only from the three factory methods, which keep IsSuccess consistent with
        /// which members are set.
        /// </summary>
        private CWSubscriptionMatchResult(
            bool isSuccess,
            ISubscription subscription,
            IHub hub,
            IProject project,
            LegacyProjectMetadata metadata,
            string failureReason)
        {
            IsSuccess = isSuccess;
            Subscription = subscription;
            Hub = hub;
            Project = project;
            Metadata = metadata;
            FailureReason = failureReason;
        }

        /// <summary>
        /// True when a CW hub and project were found for the legacy subscription.
        /// </summary>
        internal bool IsSuccess { get; }

        /// <summary>
        /// The legacy subscription that was matched.
        /// </summary>
        internal ISubscription Subscription { get; }

        /// <summary>
        /// The matched CW hub (null on failure).
        /// </summary>
        internal IHub Hub { get; }

        /// <summary>
        /// The matched CW project (null on failure).
        /// </summary>
        internal IProject Project { get; }

        /// <summary>
        /// The parsed legacy project metadata.
        /// </summary>
        internal LegacyProjectMetadata Metadata { get; }

        /// <summary>
        /// Human-readable reason for why the match failed; null on success.
        /// </summary>
        internal string FailureReason { get; }

        /// <summary>
        /// Success always carries a hub, project and metadata, and FailureReason is null.
        /// </summary>
        internal static CWSubscriptionMatchResult Matched(
            ISubscription subscription, IHub hub, IProject project, LegacyProjectMetadata metadata)
        {
            return new CWSubscriptionMatchResult(true, subscription, hub, project, metadata, null);
        }

        /// <summary>
        /// Used when metadata could not be read, so Hub, Project and Metadata are all null; callers
        /// must not read Metadata without checking it for null.
        /// </summary>
        internal static CWSubscriptionMatchResult Failed(ISubscription subscription, string reason)
        {
            return new CWSubscriptionMatchResult(false, subscription, null, null, null, reason);
        }

        /// <summary>
        /// Used when metadata was parsed but no hub or project matched; Metadata is set while Hub
        /// and Project stay null.
        /// </summary>
        internal static CWSubscriptionMatchResult FailedWithMetadata(
            ISubscription subscription, LegacyProjectMetadata metadata, string reason)
        {
            return new CWSubscriptionMatchResult(false, subscription, null, null, metadata, reason);
        }
    }
}
