/*
 * Creates FileSystemId instances for IFileSystemIdFactory, either from a SyncObjectId or from a
 * string wrapped in a SyncObjectId first.
 */
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Core
{
    internal sealed class FileSystemIdFactory : IFileSystemIdFactory
    {
        public IFileSystemId CreateFileSystemId(SyncObjectId uniqueId, string metaData) => 
            new FileSystemId(uniqueId, metaData);

        public IFileSystemId CreateFileSystemId(string uniqueId, string metaData) => 
            new FileSystemId(new SyncObjectId(uniqueId), metaData);
    }
}
