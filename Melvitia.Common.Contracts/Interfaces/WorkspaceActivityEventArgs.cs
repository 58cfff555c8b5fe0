using System;
using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.Common.Contracts.Interfaces;

public class WorkspaceActivityEventArgs : EventArgs
{
    public WorkspaceActivityEventArgs(IWorkspaceActivityHint hint)
    {
        Hint = hint;
    }

    public IWorkspaceActivityHint Hint { get; }
}
