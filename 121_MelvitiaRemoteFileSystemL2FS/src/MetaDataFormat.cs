namespace Melvitia.RemoteFileSystem.L2FS
{
    /// <summary>What an item's metadata string describes.</summary>
    public enum MetaDataFormat
    {
        Root,
        Hub,
        Project,
        Folder,
        File,
        Unspecified,
    }
}
