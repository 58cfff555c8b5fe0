/*
 * Pairs the id of a referenced file with that reference's metadata.
 */
using Melvitia.FileSystem.Common.Contracts;


namespace Melvitia.RemoteFileSystem.Contracts;

public interface IFileSystemReference
{
    IFileSystemId FileSystemId { get; }

    IFileReferenceMeta ReferenceData { get; }
}
