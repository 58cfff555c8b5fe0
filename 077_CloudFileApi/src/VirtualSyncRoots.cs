/*
 * Keeps registered sync roots in a dictionary keyed by path. After every Add and Remove it
 * rebuilds one compiled regex from all root paths, so IsInVirtualSyncRoot is a single prefix
 * match. Removing or disposing takes ownership of each root's disposal.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;
using System;
using System.Text.RegularExpressions;

namespace CloudFileApi
{
    /// <summary>
    /// Information about multiple registered Sync Roots.
    /// </summary>
    internal sealed class VirtualSyncRoots : IVirtualSyncRoots
    {
        /// <summary>
        /// This fallback pattern is used whenever no roots are registered.
        /// </summary>
        private static readonly Regex _defaultRegex = new Regex(@"^MISMATCH$",
            RegexOptions.Compiled |
            RegexOptions.CultureInvariant |
            RegexOptions.IgnoreCase);

        private readonly Dictionary<FileSystemPath, IVirtualSyncRoot> _virtualSyncRoots
            = new Dictionary<FileSystemPath, IVirtualSyncRoot>();

        private Regex _virtualSyncRootRegex = _defaultRegex;

        private bool _disposed;

        public VirtualSyncRoots()
        {
        }

        public IEnumerable<IVirtualSyncRoot> SyncRoots => _virtualSyncRoots.Values;

        // IVirtualSyncRoots
        public void Add(IVirtualSyncRoot syncRoot)
        {
            var key = syncRoot.Path;

            // The check happens before any change, so a duplicate leaves both the dictionary and
            // the regex untouched.
            if (_virtualSyncRoots.ContainsKey(key))
                throw new InvalidOperationException($"Virtual sync root {key.Value} is already registered.");

            _virtualSyncRoots.Add(syncRoot.Path, syncRoot);

            RegenerateRegex();
        }

        public void Remove(FileSystemPath path)
        {
            // An unknown path does nothing and does not rebuild the regex.
            if (!_virtualSyncRoots.TryGetValue(path, out IVirtualSyncRoot syncRoot))
                return;

            _virtualSyncRoots.Remove(path);
            // The root is taken out of the dictionary before it is disposed, so the rebuilt regex
            // no longer includes it.
            syncRoot.Dispose();
            RegenerateRegex();
        }

        private void RegenerateRegex()
        {
            bool any = _virtualSyncRoots.Any();
            if (!any)
            {
                _virtualSyncRootRegex = _defaultRegex;
                return;
            }

            // Regex.Escape makes backslashes, dots and other characters in each path match
            // literally, so C:\a.b matches only itself and not C:\axb.
            string joined = string.Join("|", SyncRoots.Select(x => Regex.Escape(x.Path.Value)));
            // The pattern is anchored at the start and a root must end at a separator or the end of
            // the path. For example, a root of C:\Sync does not match C:\Sync2\file.
            _virtualSyncRootRegex = new Regex($@"^({joined})(?:$|[\\/]|(?<=[\\/]))", RegexOptions.Compiled |
                                                              RegexOptions.CultureInvariant |
                                                              RegexOptions.IgnoreCase);
        }

        public bool IsInVirtualSyncRoot(FileSystemPath path)
        {
            // Matching ignores case and culture, following the options the regex was built with.
            return _virtualSyncRootRegex.IsMatch(path.Value);
        }

        // Dispose
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            // Each root is disposed before the dictionary is cleared. A second Dispose call
            // returns early, so no root is disposed twice here.
            foreach (IVirtualSyncRoot syncRoot in _virtualSyncRoots.Values)
            {
                syncRoot.Dispose();
            }

            _virtualSyncRoots.Clear();
            _virtualSyncRootRegex = _defaultRegex;
        }
    }
}
