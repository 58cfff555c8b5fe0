/*
 * Wraps a workspace's projects and hubs. It resolves a project id or a hub id to its remote file
 * system item, and a hub id to its drive type.
 */
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Core
{
    public interface IRemoteFileSystemProjectsAndHubsProvider
    {
        ICommonWorkspaceProjectsAndHubs ProjectsAndHubs { get; }

        IRemoteFileSystemItem GetRemoteFileSystemItemForProjectId(ProjectId projectId);
        IRemoteFileSystemItem GetRemoteFileSystemItemForHubId(string hubId);

        string GetDriveTypeForHubId(string hubId);
    }
}
