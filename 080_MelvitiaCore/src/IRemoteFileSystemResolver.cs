/*
 * Returns the remote file system for a given type string.
 */
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Core
{
    public interface IRemoteFileSystemResolver
    {
        IRemoteFileSystem GetRemoteFileSystem(string remoteFileSystemType);
    }
}
