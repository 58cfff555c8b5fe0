using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal interface IGetViewOnlineUrlImplementation
    {
        string Execute(FileSystemId fileId);
    }
}
