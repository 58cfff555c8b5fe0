using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Core.Filter;

namespace Melvitia.Core
{
    /// <summary>
    /// The part of the scanning ignore filter that depends on the path alone: a path matches when
    /// the filename filter rules keep it out of sync. Nothing on disk is looked at, so the answer
    /// for a path never changes while the rules stay the same. The registered scanning filter
    /// derives from it, so the scan can drop hint paths that the rules match.
    /// </summary>
    internal class ImmutableScanningPathIgnoreFilter
    {
        private readonly IFilenameSyncFilter _filenameSyncFilter;

        public ImmutableScanningPathIgnoreFilter(IFilenameSyncFilter filenameSyncFilter)
        {
            filenameSyncFilter.IsNotNull(nameof(filenameSyncFilter));
            _filenameSyncFilter = filenameSyncFilter;
        }

        /// <summary>
        /// True when the filename filter rules keep the path out of sync.
        /// </summary>
        public bool HasMatch(FileSystemPath path) => _filenameSyncFilter.AvoidSync(path);
    }
}
