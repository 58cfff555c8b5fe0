using System;
using System.Collections.Generic;

namespace Melvitia.Core.Filter
{
    /// <summary>
    /// Keeps temporary files out of sync by their extension (.tmp, .temp).
    /// </summary>
    internal sealed class ExtensionFilter : IFileNameFilter
    {
        private static readonly HashSet<string> FilteredExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".tmp", ".temp" };

        public bool ShouldFilter(string fullPath, string nameOnly, string extensionOnly) =>
            !string.IsNullOrEmpty(extensionOnly) && FilteredExtensions.Contains(extensionOnly);
    }
}
