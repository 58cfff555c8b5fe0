/*
 * Holds a cloud file's size and hash string, stored exactly as given without validation.
 */
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.Contracts.Responses
{
    public class CloudStorageFileDetails
    {
        public CloudStorageFileDetails(
            long fileSize,
            string hash
        )
        {
            FileSize = fileSize;
            Hash = hash;
        }

        public long FileSize { get; }
        public string Hash { get; }
    }
}
