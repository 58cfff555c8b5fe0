using System;

namespace Melvitia.RemoteFileSystem.Contracts;

/// <summary>
/// A hub in AutoCAD Docs
/// </summary>
public interface IHub
{
    /// <summary>
    /// Hub id used to match projects; IProject refers to its hub by HubUrn.
    /// </summary>
    string Id { get; }

    string HubName { get; }

    /// <summary>
    /// Web address of the hub, distinct from the cluster given by SourceId.
    /// </summary>
    Uri HubUrl { get; }

    string DriveType { get; }

    /// <summary>
    /// SourceId is the target cluster where commonWorkspace resides.
    /// </summary>
    /// <remarks>We use SourceId to query projects, making sure projects are queried from the right cluster.</remarks>
    string SourceId { get; }
}
