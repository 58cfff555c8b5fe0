/*
 * Mirrors sync manager activity into a system status message for one drive type. The constructor
 * subscribes six handlers to ISyncManagerEvents, and Dispose detaches the same six. Started and
 * detected events send a message from the resources, while completed and ignored events send an
 * empty string. The handlers keep no state, so the last event wins: any completion clears the
 * message, even when another activity's message is showing.
 */
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.Properties;
using System;

namespace Melvitia.Core
{
    internal sealed class SyncManagerSystemStatusWatcher : IDisposable
    {
        private readonly ISyncManagerEvents _syncManagerEvents;
        private readonly ISystemStatusSender _systemStatusSender;
        private readonly string _driveType;

        public SyncManagerSystemStatusWatcher(
            ISyncManagerEvents syncManagerEvents,
            ISystemStatusSender systemStatusSender,
            ISyncManagerSettings settings)
        {
            // A null settings object and a null DriveType both throw ArgumentNullException for
            // settings, before the other two arguments are checked.
            _driveType = settings?.DriveType ?? throw new ArgumentNullException(nameof(settings));
            _syncManagerEvents = syncManagerEvents ?? throw new ArgumentNullException(nameof(syncManagerEvents));
            _systemStatusSender = systemStatusSender ?? throw new ArgumentNullException(nameof(systemStatusSender));

            _syncManagerEvents.RefreshJobsStarted += OnRefreshJobsStarted;
            _syncManagerEvents.RefreshJobsCompleted += OnRefreshJobsCompleted;
            _syncManagerEvents.SubscriptionSyncingFromCloudStarted += OnSubscriptionSyncingFromCloudStarted;
            _syncManagerEvents.SubscriptionSyncingFromCloudCompleted += OnSubscriptionSyncingFromCloudCompleted;
            _syncManagerEvents.ProjectActivityDetected += OnProjectActivityDetected;
            _syncManagerEvents.ProjectActivityIgnored += OnProjectActivityIgnored;
        }

        /// <summary>
        /// Must be called to detach the handlers; until then the event source holds delegates to
        /// this watcher and keeps it sending status.
        /// </summary>
        public void Dispose()
        {
            _syncManagerEvents.RefreshJobsStarted -= OnRefreshJobsStarted;
            _syncManagerEvents.RefreshJobsCompleted -= OnRefreshJobsCompleted;
            _syncManagerEvents.SubscriptionSyncingFromCloudStarted -= OnSubscriptionSyncingFromCloudStarted;
            _syncManagerEvents.SubscriptionSyncingFromCloudCompleted -= OnSubscriptionSyncingFromCloudCompleted;
            _syncManagerEvents.ProjectActivityDetected -= OnProjectActivityDetected;
            _syncManagerEvents.ProjectActivityIgnored -= OnProjectActivityIgnored;
        }

        private void OnProjectActivityDetected()
        {
            SetSystemStatusMessage(Resources.SyncManagerProjectActivityDetected);
        }

        private void OnProjectActivityIgnored()
        {
            SetSystemStatusMessage(string.Empty);
        }

        private void OnSubscriptionSyncingFromCloudCompleted(IFolderRelativePath subscriptionpath)
        {
            SetSystemStatusMessage(string.Empty);
        }

        private void OnSubscriptionSyncingFromCloudStarted(IFolderRelativePath subscriptionPath)
        {
            // The subscription folder's relative path value is inserted into the formatted
            // resource message.
            SetSystemStatusMessage(string.Format(Resources.SyncManagerSyncingFromCloud, subscriptionPath.Value));
        }

        private void OnRefreshJobsCompleted()
        {
            SetSystemStatusMessage(string.Empty);
        }

        private void OnRefreshJobsStarted()
        {
            SetSystemStatusMessage(Resources.SyncManagerRefreshingJobs);
        }

        private void SetSystemStatusMessage(string message)
        {
            // Every message is tagged with the drive type captured at construction.
            _systemStatusSender.SetSystemStatusMessage(_driveType, message);
        }
    }
}
