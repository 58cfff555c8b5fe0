namespace SyncEngine.Model.Store
{
    /// <summary>What a tree entry points at: a file or another tree (a folder).</summary>
    public enum TreeItemType
    {
        File,
        Tree
    }
}
