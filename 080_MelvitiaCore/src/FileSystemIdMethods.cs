/*
 * Exposes the ThrowIfInvalidMetaData extension through IFileSystemIdMethods as an instance call,
 * delegating to it unchanged.
 */
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Core
{
    internal sealed class FileSystemIdMethods : IFileSystemIdMethods
    {
        public TFileSystemId ThrowIfInvalidMetaData<TFileSystemId>(TFileSystemId fileSystemId, string relatedString) where TFileSystemId : IFileSystemId =>
            fileSystemId.ThrowIfInvalidMetaData(relatedString);
    }
}
