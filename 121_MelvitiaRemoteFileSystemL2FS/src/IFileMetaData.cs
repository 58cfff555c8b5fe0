namespace Melvitia.RemoteFileSystem.L2FS
{
    /// <summary>The metadata of a file on an L2FS drive.</summary>
    internal interface IFileMetaData
    {
        string Name { get; }

        string ParentFolderId { get; }
    }
}
