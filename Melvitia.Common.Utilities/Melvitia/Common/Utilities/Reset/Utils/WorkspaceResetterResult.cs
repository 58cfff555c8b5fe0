using System.Collections.Generic;

namespace Melvitia.Common.Utilities.Reset.Utils;

/// <summary>The workspace folders a reset emptied.</summary>
public sealed class WorkspaceResetterResult
{
    public WorkspaceResetterResult(IReadOnlyCollection<string> workspacesCleared)
    {
        WorkspacesCleared = workspacesCleared;
    }

    public IReadOnlyCollection<string> WorkspacesCleared { get; }
}
