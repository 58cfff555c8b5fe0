namespace Melvitia.VirtualFileSystem.Contracts.ExtensionMethods
{
    /// <summary>Where a path of a drive lies relative to its subscriptions.</summary>
    public enum PathLocation
    {
        Unrelated,
        DriveRoot,
        SubscriptionParent,
        SubscriptionRoot,
        SubscriptionDescendant,
    }
}
