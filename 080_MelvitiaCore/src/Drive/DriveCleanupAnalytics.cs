/*
 * Turns drive mount and dismount failures, and automatic removal of empty subscriptions, into
 * analytics events that share one shape and differ only by label and drive type. The constructor
 * attaches three handlers to events of the mounter and the subscription manager. Dispose detaches
 * the same three, so the instance must be disposed to stop reporting and to drop the references
 * those sources hold to it. Each handler picks a label and a drive type and passes them to a
 * single tracking method, which builds and sends the event.
 */
using System;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.SubscriptionManager;
using Melvitia.VirtualFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.Notifications;


namespace Melvitia.Core.Drive
{
    public sealed class DriveCleanupAnalytics : ICreateOnStartupDependencies, IDisposable
    {
        private readonly IAnalytics _analytics;
        private readonly IReadOnlyVirtualFileSystemMounter _vfsMounter;
        private readonly IReadOnlySubscriptionManager _subscriptionManager;

        #region Constructors
        /// <summary>
        /// All three dependencies are checked before any handler is attached, so a failed check
        /// leaves nothing subscribed.
        /// </summary>
        public DriveCleanupAnalytics(IAnalytics analytics, IReadOnlyVirtualFileSystemMounter vfsMounter, IReadOnlySubscriptionManager subscriptionManager)
        {
            Check.IsNotNull(analytics, nameof(analytics));
            Check.IsNotNull(vfsMounter, nameof(vfsMounter));
            Check.IsNotNull(subscriptionManager, nameof(subscriptionManager));

            _analytics = analytics;
            _vfsMounter = vfsMounter;
            _subscriptionManager = subscriptionManager;

            _vfsMounter.DriveMountingFailed += VfsMounter_DriveMountingFailed;
            _vfsMounter.DriveDismountingFailed += VfsMounter_DriveDismountingFailed;
            _subscriptionManager.SubscriptionMarkedForRemoval += SubscriptionManager_OnSubscriptionMarkedForRemoval;
        }
        #endregion Constructors


        #region Public functions
        public void Dispose()
        {
            _vfsMounter.DriveMountingFailed -= VfsMounter_DriveMountingFailed;
            _vfsMounter.DriveDismountingFailed -= VfsMounter_DriveDismountingFailed;
            _subscriptionManager.SubscriptionMarkedForRemoval -= SubscriptionManager_OnSubscriptionMarkedForRemoval;
        }
        #endregion Public functions


        #region Private functions
        /// <summary>
        /// Mount failures get a label chosen from the exception type, and the drive type comes from
        /// the failed drive's settings.
        /// </summary>
        private void VfsMounter_DriveMountingFailed(object sender, DriveFailedEventArgs e)
        {
            TrackDriveCleanupEvent(e.Drive.Settings.DriveType, GetLabelForDriveMountError(e.Exception));
        }

        /// <summary>
        /// Cases are tried top to bottom and the first matching type wins, so a general exception
        /// type placed above a more specific one would take its events. Anything unmatched,
        /// including a null exception, falls through to Unknown.
        /// </summary>
        private static string GetLabelForDriveMountError(Exception exception)
        {
            switch (exception)
            {
                case DriveMountFailedException _:
                    return Labels.SyncRootError;

                case UnableToRegisterDriveNotEmptyException _:
                    return Labels.WorkspaceNotEmpty;

                case UnableToRegisterDriveUnexpectedItemsException _:
                    return Labels.WorkspaceHasUnexpectedItems;

                case UnableToRegisterDriveException _:
                    return Labels.UnableToRegisterDrive;

                default:
                    return Labels.Unknown;
            }
        }

        /// <summary>
        /// Dismount failures always use one label, whatever exception they carry.
        /// </summary>
        private void VfsMounter_DriveDismountingFailed(object sender, DriveFailedEventArgs e)
        {
            TrackDriveCleanupEvent(e.Drive.Settings.DriveType, Labels.UnableToUnregisterDrive);
        }

        /// <summary>
        /// Only removals whose reason is automatic removal of an empty subscription are tracked;
        /// every other reason returns without sending an event.
        /// </summary>
        private void SubscriptionManager_OnSubscriptionMarkedForRemoval(object sender, SubscriptionMarkedForRemovalEventArgs e)
        {
            if (e.Reason != SubscriptionMarkForRemovalReason.EmptySubscriptionAutoRemove) return;

            TrackDriveCleanupEvent(e.Subscription.DriveType, Labels.ProjectsFolderMissing);
        }

        /// <summary>
        /// Every event uses the same two fixed strings, with the label as the third argument, and
        /// records the drive type in a custom dimension before it is sent.
        /// </summary>
        private void TrackDriveCleanupEvent(string driveType, string label)
        {
            var analyticsEvent = new AnalyticsEvent("Observability", "ForceShellCleanup", label);
            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.FsDriveType] = driveType;
            _analytics.TrackEvent(analyticsEvent);
        }
        #endregion Private functions


        #region Private definitions
        /// <summary>
        /// These strings are sent as event data, so changing a value changes what analytics
        /// receives.
        /// </summary>
        private static class Labels
        {
            public const string SyncRootError = "SyncRootErrorLabel";
            public const string WorkspaceNotEmpty = "WorkspaceNotEmpty";
            public const string WorkspaceHasUnexpectedItems = "WorkspaceHasUnexpectedItems";
            public const string UnableToRegisterDrive = "UnableToRegisterDrive";
            public const string UnableToUnregisterDrive = "UnableToUnregisterDrive";
            public const string ProjectsFolderMissing = "ProjectsFolderMissing";
            public const string Unknown = "Unknown";
        }
        #endregion Private definitions
    }
}
