/*
 * Immutable record of one project and its hub, drive type, storage ids and region, where Archived
 * defaults to false if omitted.
 */
namespace Melvitia.RemoteFileSystem.Contracts.CommonWorkspaceProjectProvider;

public sealed record CWProjectInfo(string HubId, string HubName,
    string ProjectId, string ProjectName, string ProjectWebUrl, string DriveType,
    string RootFolderId, string CollectionId, string FileSystemId, string Region, bool Archived = false);
