using System;

namespace Melvitia.RemoteFileSystem.Contracts;

/// <summary>
/// A project in AutoCAD Docs
/// </summary>
public interface IProject
{
    /// <summary>
    /// Typed project id, which lookups in IProjectManager and ICommonWorkspaceProjectsAndHubs take.
    /// </summary>
    ProjectId Id { get; }

    string HubUrn { get; }

    string HubName { get; }

    string ProjectName { get; }

    Uri Url { get; }

    DateTimeOffset CreationDate { get; }

    string DriveType { get; }

    /// <summary>
    /// Archived projects are still listed, so callers filter on this themselves.
    /// </summary>
    bool Archived { get; }

    /// <summary>
    /// SourceId is the target cluster where commonWorkspace resides.
    /// </summary>
    /// <remarks>We use SourceId to query folders, content, making sure it is against the right cluster.</remarks>
    string SourceId { get; }

    /// <summary>
    /// Returns the project's reference as a URL string for the L2FS side.
    /// </summary>
    string GetL2FSUrlReference();
}
