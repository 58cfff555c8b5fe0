using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IWorkspaceActivityMoveHint
{
    FileSystemPath OriginalPath { get; }

    FileSystemPath DestinationPath { get; }

    WorkspaceActivitySource Source { get; }
}
