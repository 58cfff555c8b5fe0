using Melvitia.FileSystem.Common.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Core.SubscriptionManager
{
    /// <summary>
    /// An in-memory map from drive type (ordinal match) to folder id to paths with leading or
    /// trailing whitespace. It is not persisted, and it takes no locks.
    /// </summary>
    internal class SubscriptionWhitespaceChecker : ISubscriptionWhitespaceChecker
    {
        private readonly Dictionary<string, Dictionary<FileSystemId, List<string>>> _storage =
            new Dictionary<string, Dictionary<FileSystemId, List<string>>>(System.StringComparer.Ordinal);

        /// <summary>
        /// Returns a collection of directory names (without drive letters) that have leading or trailing whitespace in them.
        /// </summary>
        /// <param name="driveType">The drive type to check whitespace for</param>
        /// <param name="folderId">The folder ID to check whitespace for.</param>
        /// <returns>A collection of paths not containing a drive letter that have leading or trailing whitespace in them.</returns>
        public IEnumerable<string> GetTrailingWhitespacePaths(string driveType, FileSystemId folderId)
        {
            // An unknown drive type or folder gives an empty sequence, never null.
            if (_storage.TryGetValue(driveType, out var folderWhitespaceMaps) &&
                folderWhitespaceMaps.TryGetValue(folderId, out var trailingWhitespacePaths))
            {
                // The stored list is returned as it is, not as a copy.
                return trailingWhitespacePaths;
            }

            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Sets the whitespace paths for a given drive type and folder Id.
        /// </summary>
        /// <param name="driveType">The drive type to check whitespace for.</param>
        /// <param name="folderId">The folder ID to check whitespace for.</param>
        /// <param name="trailingWhitespacePaths">The paths that have leading or trailing whitespace in them.</param>
        public void SetTrailingWhitespacePaths(string driveType, FileSystemId folderId, IEnumerable<string> trailingWhitespacePaths)
        {
            if (!_storage.TryGetValue(driveType, out var folderWhitespaceMaps))
            {
                // The inner map for a drive type is created lazily on its first write.
                folderWhitespaceMaps = new Dictionary<FileSystemId, List<string>>();
                _storage[driveType] = folderWhitespaceMaps;
            }

            // The caller's sequence is copied into a new list and replaces any earlier entry for
            // the folder. An empty sequence stores an empty list rather than removing the entry.
            folderWhitespaceMaps[folderId] = new List<string>(trailingWhitespacePaths);
        }
    }
}
