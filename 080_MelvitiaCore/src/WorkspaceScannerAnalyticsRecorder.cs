/*
 * Turns scan outcomes into analytics events under the "WorkspaceScanner" category. A scanner gets
 * a fresh data object from CreateAnalyticsData, fills it during the scan and passes it to
 * LogAnalytics. LogAnalytics converts counts, phase timings and paths into custom metrics and
 * dimensions and sends one event, with missing values sent as -1 or "N/A".
 * RecordWorkspaceDuplicates and RecordDatabaseDuplicates each send a separate event describing
 * items removed as duplicates. Each of these three events carries the feature-flag string taken
 * from the settings object.
 */
using System;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using static Melvitia.Common.Utilities.ExtensionMethods.StringExtensions;
using static Melvitia.Common.Utilities.IO.PathUtilities;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model.Store;
using SyncEngine.Scanning;
using static SyncEngine.Model.Store.SyncStoreTree;
using Melvitia.Core.Utils;

namespace Melvitia.Core
{
    internal class WorkspaceScannerAnalyticsRecorder : IWorkspaceScannerAnalyticsRecorder
    {
        private readonly IAnalytics _analytics;
        private readonly IWorkspaceScannerAnalyticsSettings _settings;
        private readonly ILogger _logger;

        public WorkspaceScannerAnalyticsRecorder(IAnalytics analytics, IWorkspaceScannerAnalyticsSettings settings, ILogger logger)
        {
            Check.IsNotNull(analytics, nameof(analytics));
            Check.IsNotNull(settings, nameof(settings));
            Check.IsNotNull(logger, nameof(logger));

            _analytics = analytics;
            _settings = settings;
            // Every log line from this class is tagged with the class name as its context.
            _logger = logger.CreateContextLogger(new[] {"WorkspaceScannerAnalyticsRecorder"});
        }

        public IWorkspaceScannerAnalyticsData CreateAnalyticsData() => new WorkspaceScannerAnalyticsData();

        public void LogAnalytics(IWorkspaceScannerAnalyticsData analyticsData)
        {
            // Duration is taken first, from the data object's creation time to this call, so it
            // covers the whole scan plus any wait before logging. It is also kept if the try block
            // fails.
            var scanDuration = DateTime.UtcNow - analyticsData.UtcStartTime;
            var analyticsEvent = new AnalyticsEvent("WorkspaceScanner", analyticsData.ScanId.ToString(), null);

            try
            {
                analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.Scan_Type] =
                    analyticsData.ScanType.ToString();
                analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.Scan_Result] =
                    analyticsData.Success ? "Success" : "Failure";

                string featureFlagString = _settings.GetWorkspaceScannerAnalyticsFeatureFlagString();
                analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.FeatureFlagValues] = featureFlagString;

                // The cast drops fractional milliseconds, so 1234.9 ms is sent as 1234.
                analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.Scan_Duration] =
                    ((long)scanDuration.TotalMilliseconds);
                // Counts that were never set are sent as -1, which keeps them distinct from a real
                // count of zero.
                analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.Scan_Files] =
                    analyticsData.FileCount.GetValueOrDefault(-1);
                analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.Scan_NumOfFolders] =
                    analyticsData.FolderCount.GetValueOrDefault(-1);
                analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.Scan_NumOfHintPaths] =
                    analyticsData.HintPathCount.GetValueOrDefault(-1);

                AddTimeStampIntervalMetrics(analyticsEvent, analyticsData.TimeStamps);

                // Depth needs both paths. If either is null, the metric is -1 and
                // CalculateSubfolderDepth is not called.
                if (analyticsData.ProjectRootPath != null && analyticsData.TargetScanPath != null)
                {
                    var pathSubfolderDepth =
                        CalculateSubfolderDepth(analyticsData.ProjectRootPath, analyticsData.TargetScanPath);
                    analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.Scan_SubFolderDepth] = pathSubfolderDepth;
                }
                else
                {
                    analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.Scan_SubFolderDepth] = -1;
                }

                if (analyticsData.Exception != null)
                {
                    // Exception.ToString includes the exception type and stack trace, not just the
                    // message.
                    analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.Exception_Message] =
                        analyticsData.Exception.ToString();
                }

                if (analyticsData.DiagnosticMessage is {})
                {
                    analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.WorkspaceScanner_DiagnosticMessage] =
                        analyticsData.DiagnosticMessage;
                }

                if (analyticsData.ActivityInterruptPath != null)
                {
                    // Only the extension of the interrupting path is sent as readable text, and
                    // only when there is one. A path with no extension adds no file-type
                    // dimension.
                    var extension = System.IO.Path.GetExtension(analyticsData.ActivityInterruptPath);
                    if (!string.IsNullOrEmpty(extension))
                    {
                        analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.WorkspaceScanner_InterruptingFileType] =
                            extension;
                    }

                    // The full interrupting path is sent only as its ToSha256 value.
                    analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.WorkspaceScanner_InterruptingFilePath] =
                        analyticsData.ActivityInterruptPath
                            .ToSha256();
                }

                // Root and target paths are likewise reduced with ToSha256, and "N/A" marks a path
                // that was not set.
                analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.Scan_ProjectRootPath] =
                    analyticsData.ProjectRootPath == null ? "N/A" : analyticsData.ProjectRootPath.Value.ToSha256();
                analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.Scan_TargetScanPath] =
                    analyticsData.TargetScanPath == null ? "N/A" : analyticsData.TargetScanPath.Value.ToSha256();

                _analytics.TrackEvent(analyticsEvent);
            }
            catch (Exception e)
            {
                // If anything above throws, the partly filled event is still sent. Dimensions
                // already set are kept, the result is overwritten as "Analytics Failure", and the
                // exception message and stack trace replace any scan exception text.
                analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.Scan_Result] = "Analytics Failure";
                _logger.Log(LogType.Warn, "Failed to log workspace scanner analytics", e);
                analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.Exception_Message] = e.Message;
                analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.Exception_StackTrace] = e.StackTrace;
                _analytics.TrackEvent(analyticsEvent);
            }
        }

        /// <summary>
        /// Turns phase markers into duration metrics. Each entry pairs a start marker with the
        /// marker that begins the next phase, so consecutive phases share boundaries. For example,
        /// ScanRevS1Start at 10.000 s and ScanRevS2Start at 11.250 s give Scan_RevS1Scan = 1250. A
        /// metric is -1 when either of its markers was not recorded, and it comes out negative if
        /// the end marker was stamped before the start.
        /// </summary>
        private static void AddTimeStampIntervalMetrics(AnalyticsEvent analyticsEvent,
            IReadOnlyDictionary<IWorkspaceScannerAnalyticsData.TimeStampMarkers, DateTime> timeStampMarkers)
        {
            // Each interval is computed independently of the others. The span from
            // DuplicateRemovalEnd to ScanRevS4Start is reported under Scan_RevS3Subtree.
            var timeMarkerIntervals =
                new List<(IWorkspaceScannerAnalyticsData.TimeStampMarkers revS1Start,
                    IWorkspaceScannerAnalyticsData.TimeStampMarkers revS1End, AnalyticsCustomMetrics revS2Metric)>()
                {
                    (IWorkspaceScannerAnalyticsData.TimeStampMarkers.ScanRevS1Start,
                        IWorkspaceScannerAnalyticsData.TimeStampMarkers.ScanRevS2Start,
                        AnalyticsCustomMetrics.Scan_RevS1Scan),
                    (IWorkspaceScannerAnalyticsData.TimeStampMarkers.ScanRevS2Start,
                        IWorkspaceScannerAnalyticsData.TimeStampMarkers.ScanRevS2FileHashing,
                        AnalyticsCustomMetrics.Scan_RevS2Scan),
                    (IWorkspaceScannerAnalyticsData.TimeStampMarkers.ScanRevS2FileHashing,
                        IWorkspaceScannerAnalyticsData.TimeStampMarkers.DuplicateRemovalStart,
                        AnalyticsCustomMetrics.Scan_RevS2FileHashing),
                    (IWorkspaceScannerAnalyticsData.TimeStampMarkers.DuplicateRemovalStart,
                        IWorkspaceScannerAnalyticsData.TimeStampMarkers.DuplicateRemovalEnd,
                        AnalyticsCustomMetrics.Scan_DuplicateRemoval),
                    (IWorkspaceScannerAnalyticsData.TimeStampMarkers.DuplicateRemovalEnd,
                        IWorkspaceScannerAnalyticsData.TimeStampMarkers.ScanRevS4Start,
                        AnalyticsCustomMetrics.Scan_RevS3Subtree),
                    (IWorkspaceScannerAnalyticsData.TimeStampMarkers.ScanRevS4Start,
                        IWorkspaceScannerAnalyticsData.TimeStampMarkers.ScanRevS5Start,
                        AnalyticsCustomMetrics.Scan_RevS4SchedulableItems),
                    (IWorkspaceScannerAnalyticsData.TimeStampMarkers.ScanRevS5Start,
                        IWorkspaceScannerAnalyticsData.TimeStampMarkers.ScanRevS6Start,
                        AnalyticsCustomMetrics.Scan_RevS5Sort),
                    (IWorkspaceScannerAnalyticsData.TimeStampMarkers.ScanRevS6Start,
                        IWorkspaceScannerAnalyticsData.TimeStampMarkers.ProcessScanBroadcastStart,
                        AnalyticsCustomMetrics.Scan_RevS6ActivityChanges),
                    (IWorkspaceScannerAnalyticsData.TimeStampMarkers.ProcessScanBroadcastStart,
                        IWorkspaceScannerAnalyticsData.TimeStampMarkers.ProcessScanBroadcastEnd,
                        AnalyticsCustomMetrics.Scan_ProcessScanBroadcast)
                };

            foreach (var interval in timeMarkerIntervals)
            {
                var start = interval.revS1Start;
                var endMarker = interval.revS1End;
                var metric = interval.revS2Metric;

                long values = -1;
                if (timeStampMarkers.TryGetValue(start, out var startTime) &&
                    timeStampMarkers.TryGetValue(endMarker, out var endTime))
                {
                    values = (long)(endTime - startTime).TotalMilliseconds;
                }

                analyticsEvent.CustomMetrics[metric] = values;
            }
        }

        /// <summary>
        /// Sends one event describing workspace items removed as duplicates. The event name depends
        /// on whether an exception was passed. The count is handed to the event constructor and
        /// also set as the Scan_NumOfDuplicatesRemoved metric.
        /// </summary>
        public void RecordWorkspaceDuplicates(IEnumerable<DuplicateToRemove> duplicatesRemoved, Exception exception)
        {
            // The sequence is enumerated here and again inside GetLabel. The count in the label
            // therefore matches the listed items only if the sequence yields the same items both
            // times.
            var count = duplicatesRemoved.Count();
            // Builds a readable label. Any exception while formatting is caught and turned into
            // the label text, so the event is still sent.
            string GetLabel()
            {
                try
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.Append($"Removed {count} workspace duplicates: ");

                    foreach (var duplicate in duplicatesRemoved)
                    {
                        var thingToKeep = duplicate.EntityToKeep.FileSystemPath;
                        var thingToRemove = duplicate.EntityToRemove.FileSystemPath;
                        // Both paths are made relative to what FindDeepestCommonPath returns for
                        // the pair, so the label shows the two paths below their shared part
                        // rather than in full.
                        var commonPath = DeepestCommonPath.FindDeepestCommonPath(new[] { thingToKeep, thingToRemove });

                        var thingToKeepRelativePath =
                            Autodesk.Common.IO.Directory.RelativePathFromFullPath(commonPath, thingToKeep);
                        var thingToRemoveRelativePath =
                            Autodesk.Common.IO.Directory.RelativePathFromFullPath(commonPath, thingToRemove);

                        // Any removed entity that is not an IWorkspaceGatheredFile is labelled
                        // "folder".
                        var entityType = duplicate.EntityToRemove is IWorkspaceGatheredFile ? "file" : "folder";

                        stringBuilder.Append($"Kept {entityType} {thingToKeepRelativePath} in favor of {thingToRemoveRelativePath}; ");
                    }

                    return stringBuilder.ToString();
                }
                catch (Exception labelFormatException)
                {
                    return $"Failed to generate label due to exception: {labelFormatException}";
                }
            }

            // A non-null exception marks the removal as failed, and the event is still sent with
            // whatever items were passed.
            var analyticsEventName =
                exception == null ? "DuplicateWorkspaceItemsRemoved" : "DuplicateWorkspaceItemsRemovalFailed";

            var analyticsEvent = new AnalyticsEvent("WorkspaceScanner", analyticsEventName, GetLabel(), count);

            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.Scan_NumOfDuplicatesRemoved] = count;
            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.FeatureFlagValues] =
                _settings.GetWorkspaceScannerAnalyticsFeatureFlagString();

            if (exception != null)
            {
                analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.Exception_Message] = exception.ToString();
            }

            _analytics.TrackEvent(analyticsEvent);
        }

        /// <summary>
        /// Sends one event for duplicate database tree items grouped by path. The count is the
        /// total across all groups, so two paths holding 2 and 1 items give 3.
        /// </summary>
        public void RecordDatabaseDuplicates(IReadOnlyDictionary<FileSystemPath, HashSet<TreeItem>> duplicatesRemoved)
        {
            var count = 0;

            // The local function reads count when it runs, not when it is declared. It therefore
            // has to be called after the summing loop below; called earlier, its label would say
            // 0.
            string GetLabel()
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append($"Removed {count} database duplicates: ");

                foreach (var pair in duplicatesRemoved)
                {
                    var fileName = pair.Key;
                    var duplicates = pair.Value;
                    // Only the final path segment of each key is shown, followed by the type and
                    // id of every item in its set.
                    stringBuilder.Append($"{System.IO.Path.GetFileName(fileName)}: ");
                    foreach (var duplicate in duplicates)
                    {
                        // Any tree item type other than File is labelled "folder".
                        var type = duplicate.Type == TreeItemType.File ? "file" : "folder";
                        stringBuilder.Append($"{type} w/ ID {duplicate.Id}, ");
                    }
                }

                return stringBuilder.ToString();
            }

            foreach (var duplicates in duplicatesRemoved.Values)
            {
                count += duplicates.Count;
            }

            var analyticsEvent =
                new AnalyticsEvent("WorkspaceScanner", "DuplicateDatabaseItemsRemoved", GetLabel(), count);

            analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.Scan_NumOfDuplicatesRemoved] = count;
            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.FeatureFlagValues] =
                _settings.GetWorkspaceScannerAnalyticsFeatureFlagString();

            _analytics.TrackEvent(analyticsEvent);
        }
    }
}
