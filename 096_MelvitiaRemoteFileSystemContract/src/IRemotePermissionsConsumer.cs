using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.Contracts
{
    /// <summary>Keeps the folder permissions a subscription's sync fetched.</summary>
    public interface IRemotePermissionsConsumer
    {
        Task ConsumePermissionsAsync(string driveType, FileSystemId syncFolderId, IReadOnlyList<RemoteFolderPermission> permissions, CancellationToken ct);
    }
}
