using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Contracts.FileSystem.Virtual;

public interface IWorkspaceActivityHint
{
    FileSystemPath Path { get; }

    WorkspaceActivityEventType EventType { get; }

    WorkspaceActivitySource Source { get; }

    bool ContentChanged { get; }
}
