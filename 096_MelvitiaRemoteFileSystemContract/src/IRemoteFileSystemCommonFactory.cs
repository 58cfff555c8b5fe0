using System.Collections.Generic;

using Melvitia.FileSystem.Common.Contracts;


namespace Melvitia.RemoteFileSystem.Contracts;

/// <summary>
/// A common service that creates instances of common remote file system contract types.
/// </summary>
public interface IRemoteFileSystemCommonFactory
{
    /// <summary>
    /// Gets an instance with no information.
    /// </summary>
    ICommonWorkspaceProjectsAndHubs EmptyCommonWorkspaceProjectsAndHubs { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="ICommonWorkspaceProjectInfo"/> struct.
    /// </summary>
    ICommonWorkspaceProjectInfo CreateCommonWorkspaceProjectInfo(string hubCommonWorkspaceId, ProjectId commonWorkspaceId, string sourceId);

    /// <summary>
    /// Initializes a new instance of the <see cref="ICommonWorkspaceHubInfo"/> struct.
    /// </summary>
    ICommonWorkspaceHubInfo CreateCommonWorkspaceHubInfo(string commonWorkspaceId, string sourceId);

    /// <summary>
    /// Create an instance of <see cref="IFileSystemReference"/>
    /// </summary>
    /// <param name="uniqueId">Unique id of referenced file.</param>
    /// <param name="metaData">Any meta data to be stored as part of the file reference.</param>
    IFileSystemReference CreateFileSystemReference(string uniqueId, string metaData, string referenceMeta);

    /// <summary>
    /// Create an instance of <see cref="IFileSystemReference"/>
    /// </summary>
    /// <param name="fileSystemId">File system id of the referenced file.</param>
    /// <param name="referenceMeta">The file reference meta data to be stored as part of the file reference.</param>
    IFileSystemReference CreateFileSystemReference(FileSystemId fileSystemId, IFileReferenceMeta referenceMeta);

    /// <summary>
    /// Create an instance of <see cref="IFileReferenceMeta"/>
    /// </summary>
    IFileReferenceMeta CreateFileReferenceMeta(IEnumerable<KeyValuePair<string, object>> metadata);
}
