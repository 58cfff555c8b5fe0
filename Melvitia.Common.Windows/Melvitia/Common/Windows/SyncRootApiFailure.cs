using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Windows.Storage.Provider;

namespace Melvitia.Common.Windows;

/// <summary>
/// How the failures of the sync-root calls of <see cref="IStorageProvider"/> are told apart: a sync root that is
/// not registered (or can't be read) makes them throw, which callers treat as "not registered".
/// </summary>
public static class SyncRootApiFailure
{
    /// <summary>
    /// True for the errors the sync-root calls raise when a root is unknown or can't be read
    /// (COM errors, rejected arguments, denied access), as opposed to programming errors.
    /// </summary>
    public static bool IsRecoverable(Exception exception) =>
        exception is COMException || exception is ArgumentException || exception is UnauthorizedAccessException;

    /// <summary>
    /// The registered sync roots, or null when the list can't be read or comes back empty (then callers
    /// look a root up directly instead).
    /// </summary>
    public static IReadOnlyList<StorageProviderSyncRootInfo>? TryGetCurrentSyncRoots(IStorageProvider storageProvider)
    {
        try
        {
            var roots = storageProvider.GetCurrentSyncRoots();
            return roots == null || roots.Count == 0 ? null : roots;
        }
        catch (Exception exception) when (IsRecoverable(exception))
        {
            return null;
        }
    }
}
