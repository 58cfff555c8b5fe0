/*
 * Immutable event data for a failed sync apply. It holds the drive type, the subscription name,
 * whether the sync was the initial one, and the failed and total change counts. The constructor
 * stores each value as given, with no check that FailedChangesCount is no larger than
 * TotalChangesCount.
 */
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.Core.ActivityLogger
{
    public sealed class SubscriptionSyncApplyFailedEventArgs
    {
        public SubscriptionSyncApplyFailedEventArgs(
            string driveType,
            FileSystemName subscriptionName,
            bool isInitialSync,
            int failedChangesCount,
            int totalChangesCount)
        {
            DriveType = driveType;
            SubscriptionName = subscriptionName;
            IsInitialSync = isInitialSync;
            FailedChangesCount = failedChangesCount;
            TotalChangesCount = totalChangesCount;
        }

        public string DriveType { get; }

        public FileSystemName SubscriptionName { get; }

        public bool IsInitialSync { get; }

        public int FailedChangesCount { get; }

        public int TotalChangesCount { get; }
    }
}
