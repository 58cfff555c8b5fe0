using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Contracts.Storage;
using Melvitia.Core.JobProcessor;
using Directory = Autodesk.Common.IO.Directory;

namespace Melvitia.Core
{
    /// <summary>
    /// Restarts scan jobs that previously failed having been marked as requiring a scan again. This results in
    /// the files being located on disk at the time of the scan are no longer missing on future syncs.
    /// </summary>
    internal sealed class WorkspaceActivityScanRestarter
    {
        private readonly IJobProcessor _jobProcessor;
        private readonly ILogger _logger;

        public WorkspaceActivityScanRestarter(IPathsRequiringScanTracker pathsRequiringScanTracker,
                                              IJobProcessor jobProcessor,
                                              ILogger logger)
        {
            Check.IsNotNull(pathsRequiringScanTracker, nameof(pathsRequiringScanTracker));
            Check.IsNotNull(jobProcessor, nameof(jobProcessor));
            Check.IsNotNull(logger, nameof(logger));

            _jobProcessor = jobProcessor;
            _logger = logger.CreateContextLogger("WorkspaceActivityScanRestarter");
            pathsRequiringScanTracker.PathRequiringScan += NewPathRequiringScan;
        }

        private void NewPathRequiringScan(object sender, IPathRequiringScanEventArgs activityArgs)
        {
            // The query is deferred, so the job set is read once by Any and again by the loop.
            var failedScanJobs = _jobProcessor.GetJobSet().Where(j => j.Family == JobFamily.Scan && j.State is JobState.Error);

            if (!failedScanJobs.Any())
            {
                return;
            }

            foreach (var job in failedScanJobs)
            {
                // Jobs without a path are skipped; only failed scans whose folder contains the
                // changed path are retried.
                if ((object)job.Path == null || !Directory.IsDescendentOf((string)activityArgs.ChangedPath, (string)job.Path))
                {
                    continue;
                }

                _logger.Log(LogType.Info, "Restarting failed scan job for '" + (job as ScanProjectWorkspaceJob)?.ProjectName
                                                                            + "' due to workspace activity.");
                try
                {
                    // Called once per matching failed job, so one change can restart several scans
                    // if their folders nest.
                    _jobProcessor.MarkJobForRetry(job.ValueId);
                }
                catch (StorageException ex) when (ex.IsRetryable)
                {
                    // Transient storage errors should not crash the event dispatcher thread.
                    // The job remains in Error state and will be retried on the next workspace
                    // event.
                    var projectName = (job as ScanProjectWorkspaceJob)?.ProjectName ?? "unknown";
                    // Only retryable storage errors are caught; any other exception propagates to
                    // the dispatcher raising PathRequiringScan.
                    _logger.Log(LogType.Warn, null, null, ex,
                        "Transient storage error marking scan job for retry for '{ProjectName}'; will retry on next workspace activity.",
                        projectName);
                }
            }
        }
    }
}
