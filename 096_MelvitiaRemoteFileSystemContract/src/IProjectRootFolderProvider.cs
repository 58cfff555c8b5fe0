using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.RemoteFileSystem.Contracts;

/// <summary>
/// Provider to get project root folder.
/// </summary>
public interface IProjectRootFolderProvider
{
    /// <summary>
    /// Try retrieve project root folder id for specified collection and file system ids.
    /// </summary>
    /// <param name="collectionId">Collection id.</param>
    /// <param name="fileSystemId">File system id.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>Project root folder id.</returns>
    Task<string> TryGetRootFolderIdAsync(string collectionId, string fileSystemId, CancellationToken cancellationToken);
}
