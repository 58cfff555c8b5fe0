/*
 * Checks that an id carries non-blank metadata and returns the same id, so the check can be
 * chained inline.
 */
using System;
using Autodesk.Extensions;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Core
{
    public static class FileSystemIdExtensionMethods
    {
        public static TFileSystemId ThrowIfInvalidMetaData<TFileSystemId>(this TFileSystemId fileSystemId, string relatedString)
            where TFileSystemId : IFileSystemId
        {
            Check.IsNotNull(fileSystemId, nameof(fileSystemId));
            Check.IsNotNull(relatedString, nameof(relatedString));

            // Null, empty or whitespace-only metadata, for example " ", throws
            // InvalidOperationException naming UniqueId and the caller's related text.
            if (string.IsNullOrWhiteSpace(fileSystemId.MetaData))
            {
                throw new InvalidOperationException(string.Format("{0} {1} is null or contains only whitespace unexpectedly. {2}: {3}  Related: {4}", nameof(fileSystemId), nameof(fileSystemId.MetaData), nameof(fileSystemId.UniqueId),
                                                                  fileSystemId.UniqueId, relatedString));
            }

            return fileSystemId;
        }
    }
}
