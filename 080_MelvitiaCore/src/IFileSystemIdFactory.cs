/*
 * Builds IFileSystemId values from a unique id, given as a SyncObjectId or a string, together with
 * metadata text.
 */
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Core
{
    public interface IFileSystemIdFactory
    {
        IFileSystemId CreateFileSystemId(SyncObjectId uniqueId, string metaData);
        IFileSystemId CreateFileSystemId(string uniqueId, string metaData);
    }
}
