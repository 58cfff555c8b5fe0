namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>Why a subscription's sync runs.</summary>
    public enum SubscriptionSyncReason
    {
        Normal,
        // A subscription's first sync (no sync token yet): produced as InitialSync, read as FirstSync and TokenMissing.
        InitialSync,
        FirstSync = InitialSync,
        TokenMissing = InitialSync,
        IncrementalUpdate,
        ResetSync,
        // A resubscribe's sync: produced as Resubscribe, read as TokenReSubscribe and SubscribeResync.
        Resubscribe,
        SubscribeResync = Resubscribe,
        TokenReSubscribe = Resubscribe,
        UserRequestedReset,
        ProjectCreation,
        ProjectRename,
    }
}
