using System;
using System.Collections.Concurrent;

namespace Melvitia.RemoteFileSystem.Forma.ActivityService
{
    /// <summary>
    /// In-memory registry of ACC project GUIDs for which the Activity Service has permanently rejected requests.
    /// </summary>
    internal sealed class ActivityServiceProjectFilter : IActivityServiceProjectFilter
    {
        /// <summary>
        /// Project ids are compared ignoring case, so ids differing only in letter case count as
        /// the same project.
        /// </summary>
        private readonly ConcurrentDictionary<string, bool> _disabled =
            new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        public bool IsDisabled(string projectId) => _disabled.ContainsKey(projectId);

        /// <summary>
        /// Marking a project twice is a no-op.
        /// </summary>
        public void MarkDisabled(string projectId) => _disabled.TryAdd(projectId, true);

        public void Clear() => _disabled.Clear();
    }
}
