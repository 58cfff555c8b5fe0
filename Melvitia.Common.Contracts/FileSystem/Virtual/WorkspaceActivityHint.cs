using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Contracts.FileSystem.Virtual;

/// <summary>A change in the workspace that may need a scan: where, what and who caused it.</summary>
public sealed class WorkspaceActivityHint : IWorkspaceActivityHint
{
    public WorkspaceActivityHint(FileSystemPath path, WorkspaceActivityEventType eventType, WorkspaceActivitySource source, bool contentChanged = true)
    {
        Path = path;
        EventType = eventType;
        Source = source;
        ContentChanged = contentChanged;
    }

    public FileSystemPath Path { get; }

    public WorkspaceActivityEventType EventType { get; }

    public WorkspaceActivitySource Source { get; }

    public bool ContentChanged { get; }

    public override string ToString() => $"{EventType} {Path} ({Source})";
}
