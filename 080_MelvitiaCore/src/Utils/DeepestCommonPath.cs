/*
 * Computes the longest leading run of backslash-separated segments shared by a set of paths.
 * Segments are compared case-insensitively, and the result keeps the first path's spelling.
 */
using Autodesk.Common.IO;
using System;
using System.Collections.Generic;
using Melvitia.Common.Utilities.ExtensionMethods;
using System.Linq;

namespace Melvitia.Core.Utils
{
    public static class DeepestCommonPath
    {
        /// <summary>
        /// Try to find the longest common path from the given directories.
        /// </summary>
        public static FileSystemPath FindDeepestCommonPath(IReadOnlyCollection<FileSystemPath> paths)
        {
            if (paths == null)
            {
                throw new ArgumentNullException(nameof(paths), "Paths collection cannot be null");
            }

            // A null collection and an empty one both throw, so the loop always has a first path
            // to compare against.
            if (paths.Count == 0)
            {
                throw new ArgumentException("Paths collection cannot be empty", nameof(paths));
            }

            // Only backslash splits segments, so a path written with forward slashes counts as a
            // single segment.
            var directories = paths.Select(dir => dir.Value.Split('\\')).ToList();
            var commonSegments = new List<string>();
            var firstDirectorySegments = directories[0];

            for (int i = 0; i < firstDirectorySegments.Length; i++)
            {
                var segmentToCheckAgainst = firstDirectorySegments[i];

                // Example: for "C:\Data\ProjA\a.rvt" and "c:\data\ProjB", the segments "C:" and
                // "Data" match, then "ProjA" and "ProjB" differ, so the result is "C:\Data". A
                // path shorter than the index also stops the loop.
                if (directories.All(segments =>
                            segments.Length > i &&
                            string.Equals(segments[i], segmentToCheckAgainst, System.StringComparison.OrdinalIgnoreCase)))
                {
                    commonSegments.Add(segmentToCheckAgainst);
                }
                else
                {
                    // Mismatch or one of the paths is shorter, stop checking further segments
                    break;
                }
            }
            return new FileSystemPath(string.Join("\\", commonSegments));
        }
    }
}
