using Autodesk.Common.IO;
using Melvitia.Core.Filter;

namespace Melvitia.Core.Contracts
{
    /// <summary>
    /// Scanning skips files whose placeholder is marked excluded and folders already fully on disk.
    /// </summary>
    internal sealed class ScanningPathIgnoreFilter : ImmutableScanningPathIgnoreFilter, IScanningPathIgnoreFilter
    {
        private readonly IPlaceholderInformationProvider _placeholderInformationProvider;

        public ScanningPathIgnoreFilter(IPlaceholderInformationProvider placeholderInformationProvider, IFilenameSyncFilter filenameSyncFilter)
            : base(filenameSyncFilter)
        {
            _placeholderInformationProvider = placeholderInformationProvider;
        }

        public bool ShouldIgnoreFilteredFile(FilePath path) => _placeholderInformationProvider.GetFilePlaceholderExcludedState(path);

        public bool ShouldIgnoreAlreadySyncedFolder(FolderPath path) => _placeholderInformationProvider.GetFolderPlaceholderAlreadySyncedOnDisk(path);
    }
}
