using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal interface IGetFusionDesignUriImplementation
    {
        string Execute(IFileSystemId fileId, IFileSystemId hubId);
    }
}
