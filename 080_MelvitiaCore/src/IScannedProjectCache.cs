using Autodesk.Common.IO;

namespace Melvitia.Core
{
    /// <summary>
    /// Tracks which project folders are known to have had a complete scan.
    /// </summary>
    public interface IScannedProjectCache
    {
        /// <summary>
        /// Puts a project path into the cache, and flags it as having
        /// a full scan
        /// </summary>
        /// <param name="path">The project's folder</param>
        void RecordFullScanForPath(FolderPath path);

        /// <summary>
        /// Flags a project as not having a full scan
        /// </summary>
        /// <param name="partialPath">The project's folder or a child path</param>
        void ClearRecordForPartialPath(FolderRelativePath partialPath);

        /// <summary>
        /// Removes a project from the cache
        /// </summary>
        /// <param name="path">The project's folder</param>
        void ClearRecordForFullPath(FolderPath path);

        /// <summary>
        /// Checks the cache for the project, and returns
        /// true if it was in the cache and had a full scan
        /// </summary>
        /// <param name="path">The project's folder to check</param>
        /// <returns>True when the project was cached as fully scanned</returns>
        bool HadFullScanForPath(FolderPath path);

        /// <summary>
        /// Removes every project from the cache
        /// </summary>
        void ClearAllRecords();

        int ClearRecordsUnderPath(FolderPath rootPath);
    }
}
