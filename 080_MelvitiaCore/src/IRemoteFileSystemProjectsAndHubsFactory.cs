/*
 * Asynchronously builds a projects-and-hubs provider from workspace projects-and-hubs data and
 * supports cancellation.
 */
using Melvitia.RemoteFileSystem.Contracts;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Core
{
    public interface IRemoteFileSystemProjectsAndHubsFactory
    {
        Task<IRemoteFileSystemProjectsAndHubsProvider> CreateAsync(ICommonWorkspaceProjectsAndHubs projectsAndHubs, CancellationToken ct);
    }
}
