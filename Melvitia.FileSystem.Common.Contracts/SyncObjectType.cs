namespace Melvitia.FileSystem.Common.Contracts
{
    public enum SyncObjectType
    {
        File,
        Folder,
    }
}
