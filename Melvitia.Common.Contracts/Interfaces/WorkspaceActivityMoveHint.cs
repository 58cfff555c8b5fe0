using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>A move within the workspace; it stands for a move out of the old place and into the new one.</summary>
public sealed class WorkspaceActivityMoveHint : IWorkspaceActivityMoveHint
{
    public WorkspaceActivityMoveHint(FileSystemPath originalPath, FileSystemPath destinationPath, WorkspaceActivitySource source)
    {
        OriginalPath = originalPath;
        DestinationPath = destinationPath;
        Source = source;
    }

    public FileSystemPath OriginalPath { get; }

    public FileSystemPath DestinationPath { get; }

    public WorkspaceActivitySource Source { get; }
}
