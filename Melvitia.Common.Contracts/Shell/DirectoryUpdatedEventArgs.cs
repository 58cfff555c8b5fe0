using System;
using System.Collections.Generic;

namespace Melvitia.Common.Contracts.Shell;

/// <summary>Folders of a drive whose contents changed; the shell refreshes them, and their subfolders when asked.</summary>
public class DirectoryUpdatedEventArgs : ItemRelativePathsEventArgs
{
    public DirectoryUpdatedEventArgs(IEnumerable<string> itemRelativePaths, Guid driveId, bool refreshItemsRecursively)
        : base(itemRelativePaths, driveId)
    {
        RefreshItemsRecursively = refreshItemsRecursively;
    }

    public bool RefreshItemsRecursively { get; }
}
