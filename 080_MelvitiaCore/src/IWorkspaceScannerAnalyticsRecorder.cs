using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model.Store;
using SyncEngine.Scanning;
using System;
using System.Collections.Generic;

namespace Melvitia.Core
{
    /// <summary>
    /// Service used for workspace scanner analytics recording/logging.
    /// </summary>
    /// <remarks>
    /// Analytics logging is under a config flag and will no-op when disabled. When it is
    /// enabled it can be expensive as much of it is debug logging so should only be enabled
    /// as necessary.
    /// </remarks>
    public interface IWorkspaceScannerAnalyticsRecorder
    {
        /// <summary>
        /// Logs the analytics data.
        /// </summary>
        /// <param name="analyticsData">The analytics data to log.</param>
        void LogAnalytics(IWorkspaceScannerAnalyticsData analyticsData);

        /// <summary>
        /// Creates analytics data used to record analytics. The analytics data object will be
        /// populated with analytics information and scan type before being provided to the
        /// workspace scanner analytics recorder (this) to be logged.
        /// </summary>
        /// <returns>An analytics data object to be populated with analytics information.</returns>
        IWorkspaceScannerAnalyticsData CreateAnalyticsData();

        /// <summary>
        /// Records workspace analytics for the duplicates removed.
        /// </summary>
        /// <param name="duplicatesRemoved">The duplicates removed.</param>
        /// <param name="exception">Any exceptions thrown while attempting to record analytics.</param>
        void RecordWorkspaceDuplicates(IEnumerable<DuplicateToRemove> duplicatesRemoved, Exception exception);

        /// <summary>
        /// Records database analytics for the duplicates removed.
        /// </summary>
        /// <param name="duplicatesRemoved">The duplicates removed.</param>
        void RecordDatabaseDuplicates(IReadOnlyDictionary<FileSystemPath, HashSet<SyncStoreTree.TreeItem>> duplicatesRemoved);
    }
}
