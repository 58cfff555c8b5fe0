using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Common.Contracts.Shell;

/// <summary>Items of a drive that changed, by path relative to the drive's root.</summary>
public class ItemRelativePathsEventArgs : EventArgs
{
    public ItemRelativePathsEventArgs(IEnumerable<string> itemRelativePaths, Guid driveId)
    {
        ItemRelativePaths = itemRelativePaths.ToArray();
        DriveId = driveId;
    }

    public IReadOnlyList<string> ItemRelativePaths { get; }

    public Guid DriveId { get; }
}
