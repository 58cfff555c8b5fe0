/*
 * The six outcome values returned by ApplyRemoteChangesToLocalAsync in
 * IRemoteToLocalWorkspaceChangeApplier.
 */
namespace Melvitia.Core
{
    public enum ApplyRemoteChangesToLocalResult
    {
        Success,
        NoChanges,
        SubscriptionNotFound,
        ItemIdInConflict,
        DependencyNotMet,
        ApplyLocalError,
    }
}
