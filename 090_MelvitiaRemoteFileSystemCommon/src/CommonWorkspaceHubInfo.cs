using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.Common;

/// <summary>
/// Information about a Fusion 360 data hub (team).
/// </summary>
/// <param name="CommonWorkspaceId"> The hub's id.</param>
/// <param name="SourceId">The source ID of the hub. </param>
internal record CommonWorkspaceHubInfo(
    string CommonWorkspaceId,
    string SourceId
) : ICommonWorkspaceHubInfo;
