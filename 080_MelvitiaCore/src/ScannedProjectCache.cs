/*
 * Keeps an in-memory set of folder paths that have had a full scan. Every operation takes the same
 * lock around the HashSet, so adds, lookups and removals from different threads never interleave.
 * Records can be removed by exact path, by a trailing path fragment, or by a whole subtree, and
 * all of them can be dropped at once.
 */
using System.Collections.Generic;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;
using Directory = Autodesk.Common.IO.Directory;

namespace Melvitia.Core
{
    internal sealed class ScannedProjectCache : IScannedProjectCache
    {
        #region Public Methods

        /// <inheritdoc />
        public void RecordFullScanForPath(FolderPath path)
        {
            lock (_lock)
            {
                _cache.Add(path);
            }
        }

        /// <inheritdoc />
        public void ClearRecordForPartialPath(FolderRelativePath partialPath)
        {
            lock (_lock)
            {
                // Matches on the path text, so every cached path ending with the relative path is
                // dropped, which can be several records under different roots. EndsWith(string)
                // here is culture-sensitive and case-sensitive, unlike the subtree removal below.
                _cache.RemoveWhere(p => p.ToString().EndsWith((string)(RelativePath)partialPath));
            }
        }

        /// <inheritdoc />
        public bool HadFullScanForPath(FolderPath path)
        {
            lock (_lock)
            {
                return _cache.Contains(path);
            }
        }

        /// <inheritdoc />
        public void ClearRecordForFullPath(FolderPath path)
        {
            lock (_lock)
            {
                _cache.Remove(path);
            }
        }

        /// <inheritdoc />
        public void ClearAllRecords()
        {
            lock (_lock)
            {
                _cache.Clear();
            }
        }

        /// <inheritdoc />
        public int ClearRecordsUnderPath(FolderPath rootPath)
        {
            lock (_lock)
            {
                // Returns how many records were removed. The root itself matches after trailing
                // separators are trimmed from both sides, compared case-insensitively, so C:\A\
                // matches C:\a. Any other path matches when Directory.IsDescendentOf returns true
                // for it.
                return _cache.RemoveWhere(cachedPath =>
                {
                    string rootPathDir = rootPath.ToString().TrimEnd(System.IO.Path.DirectorySeparatorChar);
                    string projectPathDir = cachedPath.ToString().TrimEnd(System.IO.Path.DirectorySeparatorChar);
                    if (projectPathDir.Equals(rootPathDir, System.StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                    return Directory.IsDescendentOf(projectPathDir, rootPathDir);
                });
            }
        }

        #endregion Public Methods

        #region Private Fields

        /// <summary>
        /// Membership uses FolderPath's own equality and hashing, so Contains and Remove only hit
        /// entries that compare equal as FolderPath values.
        /// </summary>
        private readonly HashSet<FolderPath> _cache = new HashSet<FolderPath>();

        private readonly object _lock = new object();

        #endregion Private Fields
    }
}
