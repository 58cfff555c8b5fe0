using CloudFileApi;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Makes the placeholder metadata (name, times, size, identity) of a remote file or folder.
    /// </summary>
    internal interface IPlaceholderMetadataFactory
    {
        IPlaceholderMetadata CreatePlaceholderMetadata(IRemoteFileSystemItem item);
    }
}
