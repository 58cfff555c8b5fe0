/*
 * Pairs a file system id with its reference metadata. Both must be non-null, or construction
 * throws ArgumentNullException.
 */
using System;

namespace Melvitia.RemoteFileSystem.Common
{
    internal sealed class FileSystemReference(Melvitia.FileSystem.Common.Contracts.IFileSystemId fileSystemId, Contracts.IFileReferenceMeta referenceData) : Contracts.IFileSystemReference
    {
        public Melvitia.FileSystem.Common.Contracts.IFileSystemId FileSystemId { get; } = fileSystemId ?? throw new ArgumentNullException(nameof(fileSystemId));
        public Contracts.IFileReferenceMeta ReferenceData { get; } = referenceData ?? throw new ArgumentNullException(nameof(referenceData));
    }
}
