using System;
using System.Collections.Generic;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>
/// The local file system for changes the product makes itself: the file system notifications these
/// changes trigger are not to be treated as user changes.
/// </summary>
public interface IFileSystemIgnoreTriggeredEvents : IFileSystem
{
    /// <summary>
    /// Deletes a folder, clearing read-only attributes first. shouldSkip (may be null) leaves an entry
    /// in place; deleted (may be null) is told of each deleted entry; failedItems collects the entries
    /// that could not be deleted.
    /// </summary>
    void DeleteDirectoryWithReadOnlyFiles(string path, bool recursive, bool includeLongPath, Func<string, bool>? shouldSkip, Action<string>? deleted, ISet<string>? failedItems);

    /// <summary>Moves a file or folder with the kernel's move, replacing nothing.</summary>
    void KernelMoveFile(string sourcePath, string destinationPath);
}
