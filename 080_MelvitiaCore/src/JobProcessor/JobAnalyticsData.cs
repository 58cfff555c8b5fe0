/*
 * Collects analytics for one job: an event name, string dimensions and numeric metrics. Every
 * instance records the remote file system type as the DriveRFSType dimension. The constructor that
 * takes a file also records the file's extension and, when the file exists on disk, its size in
 * bytes.
 */
using System.Collections.Generic;
using System.IO;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Core.JobProcessor
{
    public class JobAnalyticsData
    {
        private readonly Dictionary<AnalyticsCustomDimensions, string> _customDimensions = new Dictionary<AnalyticsCustomDimensions, string>();
        private readonly Dictionary<AnalyticsCustomMetrics, long> _customMetrics = new Dictionary<AnalyticsCustomMetrics, long>();

        public JobAnalyticsData(string eventName, string remoteFileSystemType)
        {
            EventName = eventName;
            AddCustomDimension(AnalyticsCustomDimensions.DriveRFSType, remoteFileSystemType);
        }

        public JobAnalyticsData(string eventName, string remoteFileSystemType, FilePath fileAssociatedWithJob) : this(eventName, remoteFileSystemType)
        {
            // For example, a path ending in report.dwg records .dwg as the extension. A name
            // without an extension records an empty string.
            var fileInfo = new FileInfo(fileAssociatedWithJob);
            AddCustomDimension(AnalyticsCustomDimensions.File, fileInfo.Extension);
            // For a missing file, the size metric is left out rather than recorded as zero.
            if (fileInfo.Exists)
            {
                AddCustomMetric(AnalyticsCustomMetrics.FileSizeInBytes, fileInfo.Length);
            }
        }

        public string EventName { get; }
        public IReadOnlyDictionary<AnalyticsCustomDimensions, string> CustomDimensions => _customDimensions;
        public IReadOnlyDictionary<AnalyticsCustomMetrics, long> CustomMetrics => _customMetrics;

        public void AddCustomDimension(AnalyticsCustomDimensions customDimension, string value)
        {
            // Assigning through the indexer replaces an earlier value for the same key instead of
            // throwing. The same holds for metrics.
            _customDimensions[customDimension] = value;
        }

        public void AddCustomMetric(AnalyticsCustomMetrics customMetric, long value)
        {
            _customMetrics[customMetric] = value;
        }
    }
}
