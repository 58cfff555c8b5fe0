using System;

namespace Melvitia.FileSystem.Common.Contracts
{
    public static class FileSystemIdExtensions
    {
        /// <summary>
        /// Returns the id when it carries metadata; an id without it can't address the remote
        /// item, so it is refused, naming the related path or name.
        /// </summary>
        public static TFileSystemId ThrowIfInvalidMetaData<TFileSystemId>(this TFileSystemId fileSystemId, string relatedString)
            where TFileSystemId : IFileSystemId
        {
            if (fileSystemId == null)
            {
                throw new ArgumentNullException(nameof(fileSystemId));
            }
            if (string.IsNullOrWhiteSpace(fileSystemId.MetaData))
            {
                throw new ArgumentException($"The id {fileSystemId.UniqueId} of '{relatedString}' has no metadata.", nameof(fileSystemId));
            }
            return fileSystemId;
        }

        /// <summary>
        /// Whether two ids name the same item: their unique ids are equal, whatever metadata (such
        /// as a version) each carries. A null id names no item.
        /// </summary>
        public static bool HasSameIdentityAs(this IFileSystemId? fileSystemId, IFileSystemId? other) =>
            fileSystemId != null && other != null && fileSystemId.UniqueId.Equals(other.UniqueId);
    }
}
