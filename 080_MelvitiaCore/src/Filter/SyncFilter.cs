using Autodesk.Common.IO;

namespace Melvitia.Core.Filter
{
    /// <summary>
    /// The sync filter of the drive: a path is kept out of sync when the file name filters say so.
    /// </summary>
    internal sealed class SyncFilter : ISyncFilter
    {
        private readonly IFilenameSyncFilter _filenameSyncFilter;

        public SyncFilter(IFilenameSyncFilter filenameSyncFilter)
        {
            _filenameSyncFilter = filenameSyncFilter;
        }

        public bool? AvoidSync(FileSystemPath filePath) => _filenameSyncFilter.AvoidSync(filePath);
    }
}
