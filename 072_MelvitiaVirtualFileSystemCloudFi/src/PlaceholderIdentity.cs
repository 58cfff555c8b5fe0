/*
 * Wraps a file system id as a placeholder identity, serializing it once in the constructor;
 * ToByteArray returns that same array on every call.
 */
using CloudFileApi;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    internal class PlaceholderIdentity : IPlaceholderIdentity
    {
        private IFileSystemId FileSystemId { get; }
        private byte[] Id { get; }

        public PlaceholderIdentity(IFileSystemId id)
        {
            FileSystemId = id;
            Id = id.Serialize();
        }

        public byte[] ToByteArray()
        {
            return Id;
        }
    }
}
