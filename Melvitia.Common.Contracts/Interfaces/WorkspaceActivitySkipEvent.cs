using System;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>An expected change that the program makes itself, so the matching workspace event is skipped once. Equal when path and type are.</summary>
public sealed class WorkspaceActivitySkipEvent : IEquatable<WorkspaceActivitySkipEvent>
{
    public WorkspaceActivitySkipEvent(FileSystemPath path, WorkspaceActivityEventType eventType)
    {
        Path = path;
        EventType = eventType;
    }

    public FileSystemPath Path { get; }

    public WorkspaceActivityEventType EventType { get; }

    /// <summary>When the event was recorded (local time); not part of equality.</summary>
    public DateTime EventTime { get; } = DateTime.Now;

    public bool Equals(WorkspaceActivitySkipEvent? other) => other != null && EventType == other.EventType && Equals(Path, other.Path);

    public override bool Equals(object? obj) => Equals(obj as WorkspaceActivitySkipEvent);

    public override int GetHashCode() => ((int)EventType * 397) ^ (Path?.GetHashCode() ?? 0);
}
