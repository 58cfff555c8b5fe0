namespace Melvitia.Core.SubscriptionManager
{
    using Melvitia.FileSystem.Common.Contracts;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Keeps track of which subscription folders have filesystem paths that are too long.
    /// </summary>
    internal class SubscriptionLongPathChecker : ISubscriptionLongPathChecker
    {
        /// <summary>
        /// DriveType -> FolderId -> LongPath List
        /// </summary>
        private readonly Dictionary<string, Dictionary<FileSystemId, List<string>>> _storage;

        public SubscriptionLongPathChecker()
        {
            // Drive types are matched ordinally, so keys differing only in case are kept as
            // separate drives.
            _storage = new Dictionary<string, Dictionary<FileSystemId, List<string>>>(StringComparer.Ordinal);
        }

        /// <summary>
        /// Gets every known long path that stems from <paramref name="folderId"/> with the drive type
        /// <paramref name="driveType"/>.
        /// Time: O(1).
        /// </summary>
        /// <param name="driveType">The drive who contains <paramref name="folderId"/>. Null is not allowed.</param>
        /// <param name="folderId">The folder whose long paths are returned.</param>
        /// <returns>All long paths matching <paramref name="folderId"/> and <paramref name="driveType"/>.</returns>
        public IEnumerable<string> GetLongPaths(string driveType, FileSystemId folderId)
        {
            // An unknown drive or folder yields an empty sequence rather than null. A null
            // driveType throws from the dictionary lookup.
            if (_storage.TryGetValue(driveType, out var ids) &&
                ids.TryGetValue(folderId, out var longPaths))
            {
                // Returns the stored list itself, not a copy; a later SetLongPaths replaces the
                // list rather than changing this one.
                return longPaths;
            }

            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Records (rather directly sets) that <paramref name="folderId"/> has <paramref name="longPaths"/> that
        /// stem from it.
        /// Time: O(k) where k == the number of long paths provided.
        /// </summary>
        /// <param name="driveType">The drive that <paramref name="folderId"/> belongs to. Null not allowed.</param>
        /// <param name="folderId">The folder id to associate with long paths.</param>
        /// <param name="longPaths">The long paths to associate with the id. May be empty, but not null.</param>
        public void SetLongPaths(string driveType, FileSystemId folderId, IEnumerable<string> longPaths)
        {
            // Creates the per-drive map on first use, so a drive appears in storage only after a
            // set for it.
            if (!_storage.TryGetValue(driveType, out var dt))
            {
                dt = new Dictionary<FileSystemId, List<string>>();
                _storage[driveType] = dt;
            }

            // Replaces any previous paths for the folder instead of merging. Copying the input
            // means later changes to the caller's sequence have no effect, and an empty input
            // still stores an entry that reads back as empty.
            dt[folderId] = new List<string>(longPaths);
        }
    }
}
