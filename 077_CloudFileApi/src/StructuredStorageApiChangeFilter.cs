using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Utilities.Interfaces;

namespace CloudFileApi
{
    /// <summary>
    /// Checks if a path for changes comes from Structured Storage
    /// Api calls and tracks if we should skip our Sync Hook.
    /// </summary>
    internal class StructuredStorageApiChangeFilter : IStructuredStorageApiChangeFilter
    {
        private readonly ILogger _logger;
        private readonly IAdpLogger _adpLogger;
        private readonly IStructuredStorageApiChangeFilterSettings _settings;

        /// <summary>
        /// Matching is case-insensitive, so ".RVT" and ".rvt" are treated the same.
        /// </summary>
        private static readonly HashSet<string> BadExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            // For Revit, because the file format uses a Windows Compound File, its header
            // does not match the expectation of our FileWatcher, which would attempt a sync and error out
            ".rvt",
            ".rfa",
            ".rte",
            ".rft",
            // Changing the timestamp on these files is ok, they're always written to disk
            // after editting.
            ".doc",
            ".ppt",
            ".xls",
            ".csv"
        };

        public StructuredStorageApiChangeFilter(ILogger logger, IAdpLogger adpLogger, IStructuredStorageApiChangeFilterSettings settings)
        {
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(adpLogger, nameof(adpLogger));
            Check.IsNotNull(settings, nameof(settings));

            // Every log entry from this class is tagged with this context.
            _logger = logger.CreateContextLogger(new[] { "StructuredStorageApiChangeFilter" }, null);
            _adpLogger = adpLogger;
            _settings = settings;
        }

        /// <summary>
        /// Returns true only for an existing file with a listed extension whose last write is older
        /// than now minus the configured constraint. For example, with a 5-minute constraint, a
        /// file last written 10 minutes ago is skipped and one written 1 minute ago is synced.
        /// </summary>
        public bool ShouldAvoidSync(string filePath)
        {
            // make sure this filepath is in our skip list
            string extension = Path.GetExtension(filePath);
            // Path.GetExtension returns an empty string for names without a dot, and null for a
            // null path; both lead to no skip.
            if (string.IsNullOrEmpty(extension))
            {
                // not an extension we're going to address
                return false;
            }

            if (!BadExtensions.Contains(extension))
            {
                // not in our skip list
                return false;
            }

            try
            {
                // get the file last modified date
                var file = new FileInfo(filePath);
                if (!file.Exists)
                {
                    // noop, no point in checking
                    return false;
                }

                // if past the skip interval.
                TimeSpan skipInterval = _settings.LastModifiedConstraint;
                // Uses local now, while lastModified is built from UTC; the DateTimeOffset
                // comparison still lines up because both carry their offsets.
                var lastToSkip = DateTimeOffset.Now.Subtract(skipInterval);

                // lastModifiedUtc is a DateTime, conversion automatically done
                var lastModified = new DateTimeOffset(file.LastWriteTimeUtc);

                // if past the skip interval, skip it
                if (lastModified < lastToSkip)
                {
                    LogAvoidance(Path.GetFileName(filePath), extension, lastModified, skipInterval, lastToSkip);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Errors reading the file never block a sync; they are logged and treated as "do
                // not skip".
                _logger.Log(LogType.Warning, null, null, ex, "Exception while checking StructuredStorageApiChangeFilter for {FilePath}", filePath);
                return false;
            }

            return false;
        }

        /// <summary>
        /// Same rule as the path overload, but it uses the timestamp from the notification and
        /// never touches the disk.
        /// </summary>
        public bool ShouldAvoidSync(IModifiedFileSystemNotification modified)
        {
            // A real content change always syncs, however old the timestamp.
            if (modified.ContentChanged)
            {
                // if the content has changed then don't ever skip it
                return false;
            }

            string extension = Path.GetExtension(modified.Name);
            if (string.IsNullOrEmpty(extension))
            {
                // not an extension we're going to address
                return false;
            }

            if (!BadExtensions.Contains(extension))
            {
                // not in our skip list
                return false;
            }

            // Without a timestamp, the age rule cannot be applied.
            if (!modified.LastModified.HasValue)
            {
                // no last modified, can't use
                return false;
            }

            // if past the skip interval, skip it
            TimeSpan skipInterval = _settings.LastModifiedConstraint;
            var lastToSkip = DateTimeOffset.Now.Subtract(skipInterval);

            if (modified.LastModified.Value < lastToSkip)
            {
                LogAvoidance(modified.Name, extension, modified.LastModified.Value, skipInterval, lastToSkip);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends one info log line plus one analytics event carrying the timing details.
        /// </summary>
        private void LogAvoidance(string fileName, string extension, DateTimeOffset lastModified, TimeSpan lastModifiedConstraint, DateTimeOffset lastModifiedConstraintTime)
        {
            string message = $"Avoided syncing file {fileName} with lastModifiedConstraint {lastModifiedConstraint}";

            _logger.Log(LogType.Info, message);
            var properties = new ExpandableGenericProperties();
            properties.Add("fileName", fileName);
            properties.Add("fileExt", extension);
            properties.Add("fileLastModifiedTime", lastModified.ToString());
            properties.Add("lastModifiedConstraint", lastModifiedConstraint.ToString());

            // The amount by which the file is older than the cutoff; it is always positive when
            // called from ShouldAvoidSync.
            TimeSpan timePastConstraint = lastModifiedConstraintTime.Subtract(lastModified);
            properties.Add("timePastConstraintTime", timePastConstraint.ToString());
            _adpLogger.LogGeneric("VirtualFileSystem", "AvoidSyncingStructuredStorageApiChanges", GenericType.ServerEvent, message, properties);
        }
    }
}
