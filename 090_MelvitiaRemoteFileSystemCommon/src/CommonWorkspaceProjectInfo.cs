using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.Common;

/// <summary>
/// Information about a data team project.
/// </summary>
/// <param name="HubCommonWorkspaceId">The id of the common workspace hub that contains this project.</param>
/// <param name="CommonWorkspaceId">The project's includes the CommonWorkspaceId</param>
/// <param name="SourceId">Source Project Id</param>

internal record CommonWorkspaceProjectInfo(
        string HubCommonWorkspaceId,
        ProjectId CommonWorkspaceId,
        string SourceId
    ) : ICommonWorkspaceProjectInfo;
