namespace Melvitia.RemoteFileSystem.L2FS
{
    /// <summary>The metadata of a folder on an L2FS drive.</summary>
    internal interface IFolderMetaData
    {
    }
}
