using System.Collections.Generic;
using Autodesk.Extensions;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Core.Permissions;

/// <summary>
/// Describes the differences between two permission sync results.
/// </summary>
internal sealed class PermissionsDiffResult
{
    /// <summary>
    /// An empty diff representing no changes.
    /// </summary>
    public static readonly PermissionsDiffResult NoChanges = new([], [], [], isInitialSync: false);

    /// <summary>
    /// Creates a new diff result.
    /// </summary>
    public PermissionsDiffResult(
        IReadOnlyList<RemoteFolderPermission> added,
        IReadOnlyList<RemoteFolderPermission> removed,
        IReadOnlyList<RemoteFolderPermission> changed,
        bool isInitialSync)
    {
        Check.IsNotNull(added, nameof(added));
        Check.IsNotNull(removed, nameof(removed));
        Check.IsNotNull(changed, nameof(changed));

        Added = added;
        Removed = removed;
        Changed = changed;
        IsInitialSync = isInitialSync;
    }

    /// <summary>
    /// Entries that are new (not previously stored).
    /// </summary>
    public IReadOnlyList<RemoteFolderPermission> Added { get; }

    /// <summary>
    /// Entries that were previously stored but no longer present in the API response.
    /// </summary>
    public IReadOnlyList<RemoteFolderPermission> Removed { get; }

    /// <summary>
    /// Entries that exist in both but whose permission level changed.
    /// </summary>
    public IReadOnlyList<RemoteFolderPermission> Changed { get; }

    /// <summary>
    /// Whether any changes were detected.
    /// </summary>
    public bool HasChanges => Added.Count > 0 || Removed.Count > 0 || Changed.Count > 0;

    /// <summary>
    /// Whether this is the first sync (no previous state existed). When true, <see cref="Added"/>
    /// contains the full set of permissions rather than a true diff.
    /// </summary>
    public bool IsInitialSync { get; }
}
