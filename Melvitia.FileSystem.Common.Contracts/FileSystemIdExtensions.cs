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
    }
}
