using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal interface IGetProjectIdImplementation
    {
        ProjectId GetProjectIdForItem(IFileSystemId itemId);
    }
}
