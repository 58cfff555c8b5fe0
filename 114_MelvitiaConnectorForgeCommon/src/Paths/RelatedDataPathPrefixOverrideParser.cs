namespace Melvitia.Connector.Forge.Common.Paths
{
    using Autodesk.Common.IO;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Base class used to compute path prefix overrides for related data paths.
    /// </summary>
    public abstract class RelatedDataPathPrefixOverrideParser
    {
        /// <summary>
        /// Computes the path prefix override based on the given list of paths. Returns a dictionary that maps a path
        /// to its corresponding path prefix override. Note that we assume that all the paths are related data paths.
        /// "Related data path" is the name of the the virtual folder that represents the list of all the related data
        /// files of a given item.
        /// </summary>
        /// <param name="paths">A list of paths.</param>
        /// <returns>A dictionary that maps the path to its corresponding path prefix override.</returns>
        public IDictionary<RelativePath, string> ComputePathPrefixOverride(IEnumerable<RelativePath> paths)
        {
            // Results are keyed by RelativePath, so a duplicate path keeps a single entry.
            if (paths == null)
            {
                throw new ArgumentNullException(nameof(paths));
            }

            var results = new Dictionary<RelativePath, string>();

            if (!paths.Any())
            {
                return results;
            }

            foreach (var path in paths)
            {
                var p = path.Value;
                results[path] = GetOverridePrefixForPath(p);
            }

            return results;
        }

        /// <summary>
        /// We assume path is non-null.
        /// </summary>
        private string GetOverridePrefixForPath(string path)
        {
            // Properly handle paths that start with "\".
            var trimmedPath = path.Trim('\\');
            // A path made only of separators, or empty, gets an empty prefix.
            if (string.IsNullOrEmpty(trimmedPath))
            {
                return "";
            }

            var partsOfPathToUse = GetPartsOfPathToUse(trimmedPath);
            var pathSegments = trimmedPath.Split('\\');

            // Take returns every segment when a path has fewer segments than requested, so short
            // paths are kept whole.
            var pathPrefix = pathSegments.Take(partsOfPathToUse);
            return string.Join("\\", pathPrefix);
        }

        /// <summary>
        /// Returns how many parts of the path should be used as the path prefix override. Note that the code expects
        /// "parts" to be defined by the separator "\".
        /// </summary>
        protected abstract int GetPartsOfPathToUse(string cleanedPath);
    }
}
