namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>An object kept in the sync store (a commit, tree or file record).</summary>
    public interface ISyncStoreObject
    {
        ISyncStoreObject Normalize();
    }
}
