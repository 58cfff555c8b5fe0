namespace Melvitia.RemoteFileSystem.Contracts;

/// <summary>
/// Information about a given AutoCAD Docs hub
/// </summary>
public interface ICommonWorkspaceHubInfo
{
    /// <summary>
    ///  The AutoCAD Docs hub ID 
    /// <para>Same as HubId</para>
    /// </summary>
    string CommonWorkspaceId { get; }
    /// <summary>
    /// The source ID for the AutoCAD Docs hub
    /// </summary>
    string SourceId { get; }
}
