/*
 * Holds the results of one workspace scan for analytics. The constructor assigns a new scan id and
 * UTC start time, and defaults to a failed full scan. Callers fill in the nullable counts, paths
 * and outcome as the scan runs. Each named phase marker can be timestamped once.
 */
using System;
using System.Collections.Generic;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core
{
    public class WorkspaceScannerAnalyticsData : IWorkspaceScannerAnalyticsData
    {
        private readonly Dictionary<IWorkspaceScannerAnalyticsData.TimeStampMarkers, DateTime> _timeStamps;

        public WorkspaceScannerAnalyticsData()
        {
            ScanId = Guid.NewGuid();
            Success = false;
            UtcStartTime = DateTime.UtcNow;
            ScanType = IWorkspaceScannerAnalyticsData.WorkspaceScanType.FullWorkspaceScan;
            _timeStamps = new Dictionary<IWorkspaceScannerAnalyticsData.TimeStampMarkers, DateTime>();
        }

        public DateTime UtcStartTime { get; }

        public Guid ScanId { get; }

        public bool Success { get; set; }

        public Exception Exception { get; set; }
        public string ActivityInterruptPath { get; set; }
        public FileSystemPath ProjectRootPath { get; set; }
        public FileSystemPath TargetScanPath { get; set; }
        public int? HintPathCount { get; set; }
        public long? FileCount { get; set; }
        public long? FolderCount { get; set; }
        public string DiagnosticMessage { get; set; }

        public IWorkspaceScannerAnalyticsData.WorkspaceScanType ScanType { get; set; }

        /// <summary>
        /// Returns the live dictionary itself as a read-only view, so stamps recorded later show up
        /// in it.
        /// </summary>
        public IReadOnlyDictionary<IWorkspaceScannerAnalyticsData.TimeStampMarkers, DateTime> TimeStamps => _timeStamps;

        /// <summary>
        /// Stores the current UTC time for the marker. A marker can be stamped only once, and a
        /// second call throws ArgumentException rather than overwriting the first time.
        /// </summary>
        public void RecordTimeStamp(IWorkspaceScannerAnalyticsData.TimeStampMarkers marker)
        {
            if (TimeStamps.ContainsKey(marker))
            {
                throw new ArgumentException($"Time stamp already recorded for {marker}");
            }

            _timeStamps.Add(marker, DateTime.UtcNow);
        }
    }
}
