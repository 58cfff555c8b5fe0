using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Extensions;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Core.Permissions;

/// <summary>
/// Computes the difference between incoming (API) permissions and stored permissions,
/// identifying added, removed, and permission-changed entries.
/// </summary>
internal static class PermissionsDiffCalculator
{
    /// <summary>
    /// Computes the difference between incoming API permissions and the stored permission lookup.
    /// </summary>
    /// <param name="incoming">Full flat list from the permissions API.</param>
    /// <param name="storedLookup">Current stored permissions keyed by FolderId.</param>
    /// <returns>Diff result describing what changed.</returns>
    public static PermissionsDiffResult ComputeDiff(
        IReadOnlyList<RemoteFolderPermission> incoming,
        IReadOnlyDictionary<string, CanonicalFilePermission> storedLookup)
    {
        Check.IsNotNull(incoming, nameof(incoming));
        Check.IsNotNull(storedLookup, nameof(storedLookup));

        // An empty store is treated as first sync even if permissions had been stored before and
        // were all deleted.
        if (storedLookup.Count == 0)
        {
            // First sync — everything is considered initial.
            return new PermissionsDiffResult(
                added: incoming,
                removed: [],
                changed: [],
                isInitialSync: true);
        }

        // Fast path: same count and every entry matches — no changes.
        if (incoming.Count == storedLookup.Count)
        {
            var allMatch = true;
            foreach (var p in incoming)
            {
                // A single missing or different entry drops into the full diff, which recomputes
                // everything.
                if (!storedLookup.TryGetValue(p.FolderId, out var stored) || p.Permission != stored)
                {
                    allMatch = false;
                    break;
                }
            }

            if (allMatch)
            {
                return PermissionsDiffResult.NoChanges;
            }
        }

        // Slow path: find which entries were added, removed, or changed.
        return ComputeDetailedDiff(incoming, storedLookup);
    }

    private static PermissionsDiffResult ComputeDetailedDiff(
        IReadOnlyList<RemoteFolderPermission> incoming,
        IReadOnlyDictionary<string, CanonicalFilePermission> storedLookup)
    {
        var added = new List<RemoteFolderPermission>();
        var changed = new List<RemoteFolderPermission>();
        // Ordinal comparison must match the stored dictionary's key comparison, or lookups and
        // removals disagree.
        var remainingStoredIds = new HashSet<string>(storedLookup.Keys, StringComparer.Ordinal);

        // The incoming list is the full state: every incoming entry is either added,
        // changed, or unchanged.
        foreach (var incomingEntry in incoming)
        {
            if (storedLookup.TryGetValue(incomingEntry.FolderId, out var stored))
            {
                // Whatever is left in this set after the loop is stored but not sent, i.e.
                // removed.
                remainingStoredIds.Remove(incomingEntry.FolderId);
                if (incomingEntry.Permission != stored)
                {
                    changed.Add(incomingEntry);
                }
            }
            else
            {
                added.Add(incomingEntry);
            }
        }

        // Remaining stored entries that did not appear in incoming are removed.
        var removed = remainingStoredIds
            .Select(id => new RemoteFolderPermission(id, storedLookup[id]))
            .ToList();

        // Example: stored {A:read, B:write}, incoming {A:write, C:read} gives added C, changed A,
        // removed B.
        return new PermissionsDiffResult(added, removed, changed, isInitialSync: false);
    }
}
