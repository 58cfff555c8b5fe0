using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.RemoteFileSystem.Contracts.CommonWorkspaceProjectProvider;

/// <summary>
/// The hubs and projects the signed-in user can reach, as the common workspace service lists them.
/// </summary>
public interface ICWProjectProvider
{
    Task<IReadOnlyList<CWHubInfo>> GetHubsAsync(CancellationToken ct);

    Task<IReadOnlyList<CWProjectInfo>> GetProjectsAsync(CancellationToken ct);
}
