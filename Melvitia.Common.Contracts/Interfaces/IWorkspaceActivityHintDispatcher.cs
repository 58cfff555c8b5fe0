using System;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IWorkspaceActivityHintDispatcher
{
    event EventHandler<WorkspaceActivityEventArgs> WorkspaceActivity;

    void RecordMoveHint(IWorkspaceActivityMoveHint moveHint);

    void RecordHint(IWorkspaceActivityHint hint);
}
