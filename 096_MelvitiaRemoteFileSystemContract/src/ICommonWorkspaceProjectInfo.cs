namespace Melvitia.RemoteFileSystem.Contracts;

/// <summary>
/// Information about a given AutoCAD Docs project
/// </summary>
public interface ICommonWorkspaceProjectInfo
{
    /// <summary>
    /// The AutoCAD Docs hub CommonWorkspaceId 
    /// </summary>
    string HubCommonWorkspaceId { get; }

    /// <summary>
    /// The AutoCAD Docs project CommonWorkspaceId 
    /// </summary>
    ProjectId CommonWorkspaceId { get; }

    /// <summary>
    /// The source ID for the AutoCAD Docs project
    /// </summary>
    string SourceId { get; }
}
