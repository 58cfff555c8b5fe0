namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>Why a subscription's sync runs.</summary>
    public enum SubscriptionSyncReason
    {
        Normal,
        FirstSync,
        InitialSync,
        IncrementalUpdate,
        ResetSync,
        Resubscribe,
        SubscribeResync,
        UserRequestedReset,
        TokenMissing,
        TokenReSubscribe,
        ProjectCreation,
        ProjectRename,
    }
}
