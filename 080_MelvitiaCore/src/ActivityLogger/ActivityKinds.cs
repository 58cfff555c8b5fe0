/*
 * Enums and string constants that classify activity-log entries by category, operation, synced
 * item kind and local outcome.
 */
namespace Melvitia.Core.ActivityLogger
{
    public enum ActivityCategory
    {
        Auth,
        RemoteToLocal,
        SubscriptionActivity,
        LocalToRemote
    }

    /// <summary>
    /// Values are implicit, so inserting a member renumbers every later one; nothing here ties an
    /// operation to a category.
    /// </summary>
    public enum ActivityOperation
    {
        // Auth
        Login,
        Logout,

        // Virtual file system activity
        Create,
        Update,
        Move,
        Delete,

        // Subscription
        SubscribeInProgress,
        Subscribed,
        SubscribeFailed,
        UnsubscribeInProgress,
        UnsubscribeFailed,
        ResubscribeInProgress,
        ResubscribeFailed,
        ResubscribePending,
        Unsubscribed,
        InitialSyncStarted,
        InitialSyncCompleted,
        InitialSyncAttemptFailed
    }

    internal enum RemoteSyncActivityItemType
    {
        File,
        Folder
    }

    internal enum LocalSyncActivityItemType
    {
        File,
        Folder
    }

    internal static class LocalSyncActivityStatuses
    {
        public const string Succeeded = "succeeded";
        public const string Failed = "failed";
        public const string Canceled = "canceled";
    }

    /// <summary>
    /// Same four names as ActivityOperation's file-system members, but a distinct type, so no
    /// implicit conversion exists between them.
    /// </summary>
    internal enum RemoteSyncActivityOperation
    {
        Create,
        Update,
        Move,
        Delete
    }

}
