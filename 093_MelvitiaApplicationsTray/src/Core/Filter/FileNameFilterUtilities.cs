using System.IO;
using Autodesk.Common.IO;

namespace Melvitia.Core.Filter
{
    /// <summary>
    /// Asks a file name filter about a path, handing it the path's name and extension.
    /// </summary>
    internal static class FileNameFilterUtilities
    {
        public static bool ShouldFilter(IFileNameFilter fileNameFilter, IFileSystemPath path)
        {
            string fullPath = path.Value;
            return fileNameFilter.ShouldFilter(fullPath, Path.GetFileName(fullPath), Path.GetExtension(fullPath));
        }
    }
}
