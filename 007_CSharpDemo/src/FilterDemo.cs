using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SimpleService
{
    /// <summary>
    /// The demo's display options (the window that set them is not part of the sources): which
    /// messages are shown, which process is left out, how long a qualifying open is held, and
    /// which folders are monitored.
    /// </summary>
    public static class FilterDemo
    {
        public static bool ShowDirs { get; set; }

        public static bool ShowAll { get; set; }

        /// <summary>Process id whose messages are not shown; 0 shows every process.</summary>
        public static uint FilterOutSystemId { get; set; }

        public static int DelaySecsOnOpen { get; set; }

        public static List<string> MonitoredFolders { get; } = new List<string>();

        /// <summary>True when the path is a monitored folder or lies below one.</summary>
        public static bool IsFolderMonitored(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            return MonitoredFolders.Any(folder =>
            {
                var root = folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                return path.Equals(root, StringComparison.OrdinalIgnoreCase)
                    || path.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)
                    || path.StartsWith(root + Path.AltDirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
            });
        }
    }
}
