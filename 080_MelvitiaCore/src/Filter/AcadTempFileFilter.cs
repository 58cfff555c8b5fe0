using System;

namespace Melvitia.Core.Filter
{
    /// <summary>
    /// AutoCAD's temporary files: automatic saves (*.sv$), temporary drawing copies (*.ac$) and
    /// its "atmp*" work files.
    /// </summary>
    internal sealed class AcadTempFileFilter : IFileNameFilter
    {
        public bool ShouldFilter(string fullPath, string nameOnly, string extensionOnly) =>
            string.Equals(extensionOnly, ".sv$", StringComparison.OrdinalIgnoreCase)
            || string.Equals(extensionOnly, ".ac$", StringComparison.OrdinalIgnoreCase)
            || nameOnly.StartsWith("atmp", StringComparison.OrdinalIgnoreCase);
    }
}
