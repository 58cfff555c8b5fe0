/*
 * Immutable hub descriptor with identifier, display name, web address and optional source id.
 */
namespace Melvitia.RemoteFileSystem.Contracts.CommonWorkspaceProjectProvider;

public sealed record CWHubInfo(string HubId, string HubName, string HubWebUrl, string? HubSourceId = null);
