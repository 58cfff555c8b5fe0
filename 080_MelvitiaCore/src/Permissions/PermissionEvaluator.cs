/*
 * Caches one permission tree per subscription and answers whether a folder is read-only, by
 * subscription ID plus folder or by folder URN alone. Two dictionaries share the same
 * `CachedEntry` objects: `_cache` maps a subscription key to its entry, and `_byFolderUrn` maps
 * each folder URN in that entry's mapping back to it. `SetTree` and `RemoveTree` change both
 * dictionaries under one lock, while the read methods use no lock. Every lookup miss returns
 * false, meaning not read-only.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Core.Permissions.Tree;
using Melvitia.VirtualFileSystem.Contracts.Permissions;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Core.Permissions;

internal sealed class PermissionEvaluator : IPermissionEvaluator, IFilePermissionQuery
{
    private readonly ILogger _logger;
    /// <summary>
    /// Keyed by the subscription folder's `UniqueId.Value` with ordinal comparison, so keys that
    /// differ only in case are separate subscriptions.
    /// </summary>
    private readonly ConcurrentDictionary<string, CachedEntry> _cache = new(StringComparer.Ordinal);

    /// <summary>
    /// Flat index from any folder URN to the CachedEntry its subscription owns.
    /// </summary>
    private readonly ConcurrentDictionary<string, CachedEntry> _byFolderUrn = new(StringComparer.Ordinal);
    /// <summary>
    /// Only `SetTree` and `RemoveTree` take this lock, so two writers cannot interleave their
    /// updates to `_cache` and `_byFolderUrn`.
    /// </summary>
    private readonly object _writeLock = new();

    public PermissionEvaluator(ILogger logger)
    {
        Check.IsNotNull(logger, nameof(logger));
        _logger = logger.CreateContextLogger("Permissions");
    }

    /// <summary>
    /// Three steps decide the result: find the subscription's entry, map the folder URN to a path
    /// relative to the subscription, then ask that entry's tree. A miss at either of the first two
    /// steps returns false.
    /// </summary>
    public bool IsReadOnly(FileSystemId parentFolderId, FileSystemId subscriptionFolderId)
    {
        Check.IsNotNull(parentFolderId, nameof(parentFolderId));
        Check.IsNotNull(subscriptionFolderId, nameof(subscriptionFolderId));

        if (!_cache.TryGetValue(subscriptionFolderId.UniqueId.Value, out var entry))
        {
            _logger.Log(LogType.Debug,
                "No permission tree cached for subscription {subscriptionFolderId} — fail-open (not read-only)",
                subscriptionFolderId.UniqueId);
            return false;
        }

        if (!entry.UrnToRelativePath.TryGetValue(parentFolderId.UniqueId.Value, out var relativePath))
        {
            _logger.Log(LogType.Debug,
                "Folder {parentFolderId} not found in URN mapping for subscription {subscriptionFolderId} — fail-open (not read-only)",
                parentFolderId.UniqueId, subscriptionFolderId.UniqueId);
            return false;
        }

        return entry.Tree.IsReadOnly(relativePath);
    }

    /// <inheritdoc />
    /// <remarks>
    /// <see cref="SetTree"/> removes superseded entries from the flat index on upsert, so a URN
    /// maps to a single <see cref="CachedEntry"/>. A folder that is not indexed is treated as
    /// not read-only.
    /// </remarks>
    public bool IsReadOnly(string parentFolderUrn)
    {
        Check.IsNotNullOrWhitespace(parentFolderUrn, nameof(parentFolderUrn));

        // The flat index finds the owning entry without the caller knowing the subscription, at
        // the cost of one extra dictionary lookup.
        if (!_byFolderUrn.TryGetValue(parentFolderUrn, out var entry))
        {
            _logger.Log(LogType.Debug,
                "Cache Miss: Folder {parentFolderUrn} not found in any cached subscription — fail-open (not read-only)",
                parentFolderUrn);
            return false;
        }

        // The entry's own mapping supplies the relative path that the tree is queried with.
        if (!entry.UrnToRelativePath.TryGetValue(parentFolderUrn, out var relativePath))
        {
            return false;
        }

        return entry.Tree.IsReadOnly(relativePath);
    }

    /// <summary>
    /// Replaces the subscription's whole entry rather than merging, so any URN left out of
    /// `urnToRelativePath` stops resolving through this subscription.
    /// </summary>
    public void SetTree(FileSystemId subscriptionFolderId, IPermissionTree tree, IReadOnlyDictionary<string, string> urnToRelativePath)
    {
        Check.IsNotNull(subscriptionFolderId, nameof(subscriptionFolderId));
        Check.IsNotNull(tree, nameof(tree));
        Check.IsNotNull(urnToRelativePath, nameof(urnToRelativePath));

        var key = subscriptionFolderId.UniqueId.Value;
        var newEntry = new CachedEntry(subscriptionFolderId, tree, urnToRelativePath);
        lock (_writeLock)
        {
            // The old entry is read before it is overwritten so its URNs can be compared with the
            // new mapping below.
            _cache.TryGetValue(key, out var previousEntry);
            _cache[key] = newEntry;

            // inscribe before evict: any reader that observes the post-replacement _cache should
            // already find the new subscription's URNs in _byFolderUrn.
            foreach (var urn in urnToRelativePath.Keys)
            {
                _byFolderUrn[urn] = newEntry;
            }

            if (previousEntry is not null)
            {
                // Only URNs missing from the new mapping are candidates for removal, because URNs
                // in both were already repointed above. Example: old {a, b}, new {b, c}; b and c
                // now point to the new entry, and only a is checked.
                foreach (var oldUrn in previousEntry.UrnToRelativePath.Keys.Where(oldUrn => !urnToRelativePath.ContainsKey(oldUrn)))
                {
                    // If another subscription has since claimed this URN, its index entry is kept.
                    if (_byFolderUrn.TryGetValue(oldUrn, out var current) && ReferenceEquals(current, previousEntry))
                    {
                        _byFolderUrn.TryRemove(oldUrn, out _);
                    }
                }
            }
        }

        // Logging happens after the lock is released, so the log call does not lengthen the time
        // other writers wait.
        _logger.Log(LogType.Information,
            "Cached permission tree for subscription {subscriptionFolderId} with {count} folder mappings",
            subscriptionFolderId.UniqueId, urnToRelativePath.Count);
    }

    public void RemoveTree(FileSystemId subscriptionFolderId)
    {
        Check.IsNotNull(subscriptionFolderId, nameof(subscriptionFolderId));

        var key = subscriptionFolderId.UniqueId.Value;
        lock (_writeLock)
        {
            // Removing a subscription that is not cached does nothing and writes no log entry.
            if (!_cache.TryRemove(key, out var removed))
            {
                return;
            }

            foreach (var urn in removed.UrnToRelativePath.Keys)
            {
                // Drops only URNs that still point to the removed entry, so a URN shared
                // with another subscription stays indexed under it.
                if (_byFolderUrn.TryGetValue(urn, out var current) && ReferenceEquals(current, removed))
                {
                    _byFolderUrn.TryRemove(urn, out _);
                }
            }
        }

        _logger.Log(LogType.Information,
            "Removed cached permission tree for subscription {subscriptionFolderId}",
            subscriptionFolderId.UniqueId);
    }

    /// <summary>
    /// Returns null for a URN that is not indexed. When two subscriptions list the same URN, the
    /// one whose `SetTree` ran last wins.
    /// </summary>
    public FileSystemId? TryFindSubscriptionForFolderUrn(string parentFolderUrn)
    {
        Check.IsNotNullOrWhitespace(parentFolderUrn, nameof(parentFolderUrn));
        return _byFolderUrn.TryGetValue(parentFolderUrn, out var entry) ? entry.SubscriptionFolderId : null;
    }

    /// <summary>
    /// Immutable after construction; `SetTree` and `RemoveTree` compare entries by reference to
    /// tell whether an index slot still belongs to a given entry.
    /// </summary>
    private sealed class CachedEntry
    {
        public FileSystemId SubscriptionFolderId { get; }
        public IPermissionTree Tree { get; }
        public IReadOnlyDictionary<string, string> UrnToRelativePath { get; }

        public CachedEntry(FileSystemId subscriptionFolderId, IPermissionTree tree, IReadOnlyDictionary<string, string> urnToRelativePath)
        {
            Check.IsNotNull(subscriptionFolderId, nameof(subscriptionFolderId));
            Check.IsNotNull(tree, nameof(tree));
            Check.IsNotNull(urnToRelativePath, nameof(urnToRelativePath));
            SubscriptionFolderId = subscriptionFolderId;
            Tree = tree;
            UrnToRelativePath = urnToRelativePath;
        }
    }
}
