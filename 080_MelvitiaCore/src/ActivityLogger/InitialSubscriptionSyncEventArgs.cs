/*
 * Two immutable event-argument types report the start and the completion of an initial
 * subscription sync, each carrying the drive type string and subscription name given to its
 * constructor.
 */
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.Core.ActivityLogger;

public sealed class InitialSubscriptionSyncStartedEventArgs
{
    public InitialSubscriptionSyncStartedEventArgs(string driveType, FileSystemName subscriptionName)
    {
        DriveType = driveType;
        SubscriptionName = subscriptionName;
    }

    public string DriveType { get; }

    public FileSystemName SubscriptionName { get; }
}

public sealed class InitialSubscriptionSyncCompletedEventArgs
{
    public InitialSubscriptionSyncCompletedEventArgs(string driveType, FileSystemName subscriptionName)
    {
        DriveType = driveType;
        SubscriptionName = subscriptionName;
    }

    public string DriveType { get; }

    public FileSystemName SubscriptionName { get; }
}
