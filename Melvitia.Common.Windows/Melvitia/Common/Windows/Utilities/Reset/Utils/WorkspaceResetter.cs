using System;
using System.Collections.Generic;
using System.IO;
using Melvitia.Common.Utilities.Reset.Utils;
using IMelvitiaRegistry = Melvitia.Common.Contracts.Interfaces.IMelvitiaRegistry;
using Melvitia.Common.Windows.Utilities.Reset.Exceptions;

namespace Melvitia.Common.Windows.Utilities.Reset.Utils;

/// <summary>
/// Empties the workspace folders the product has recorded (the local copies of cloud files) and
/// forgets them; the folders themselves stay.
/// </summary>
public sealed class WorkspaceResetter : IWorkspaceResetter
{
    private readonly IMelvitiaRegistry _registry;

    public WorkspaceResetter(IMelvitiaRegistry registry)
    {
        _registry = registry ?? throw new ArgumentNullException(nameof(registry));
    }

    /// <exception cref="UnableToRemoveFilesException">Some files could not be deleted; the workspaces stay recorded.</exception>
    public WorkspaceResetterResult RunWorkspaceReset()
    {
        var cleared = new List<string>();
        var leftOver = new List<string>();
        foreach (var workspace in _registry.GetMelvitiaWorkspacePaths())
        {
            if (!Directory.Exists(workspace))
            {
                continue;
            }

            var notDeleted = FolderOperations.EmptyFolder(workspace);
            leftOver.AddRange(notDeleted);
            if (notDeleted.Count == 0)
            {
                cleared.Add(workspace);
            }
        }

        if (leftOver.Count > 0)
        {
            throw new UnableToRemoveFilesException(leftOver);
        }

        _registry.SetMelvitiaWorkspacePaths(Array.Empty<string>());
        return new WorkspaceResetterResult(cleared);
    }
}
