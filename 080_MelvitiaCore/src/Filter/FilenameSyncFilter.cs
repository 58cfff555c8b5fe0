using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Common.IO;

namespace Melvitia.Core.Filter
{
    /// <summary>
    /// Asks every registered file name filter about the path's name and extension; one match is enough.
    /// </summary>
    internal sealed class FilenameSyncFilter : IFilenameSyncFilter
    {
        private readonly IReadOnlyList<IFileNameFilter> _filters;

        public FilenameSyncFilter(IEnumerable<IFileNameFilter> filters)
        {
            _filters = filters.ToList();
        }

        public bool AvoidSync(FileSystemPath path)
        {
            string fullPath = path.Value;
            string name = Path.GetFileName(fullPath);
            string extension = Path.GetExtension(fullPath);
            return _filters.Any(filter => filter.ShouldFilter(fullPath, name, extension));
        }
    }
}
