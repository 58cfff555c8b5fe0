namespace SyncEngine.Model
{
    /// <summary>An object of a diff: the object, its hash and the folder it sits in.</summary>
    public interface IDiffObject
    {
        ObjectHash Hash { get; }

        ObjectHash ParentHash { get; }

        SyncObject SyncObject { get; }

        SyncFolder ParentSyncFolder { get; }
    }
}
