namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>What the subscription manager does when a remote subscription starts syncing.</summary>
    public interface IRemoteSubscriptionActions
    {
        void SubscriptionSyncStarted(FileSystemId subscriptionFolderId, string driveType, SubscriptionSyncReason reason);
    }
}
