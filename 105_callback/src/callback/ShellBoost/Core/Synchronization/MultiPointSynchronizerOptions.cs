using System;
using System.Collections.Generic;
using System.Diagnostics;
using callback.ShellBoost.Core.Utilities;

namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// Multi-point Synchronizer Options.
    /// </summary>
    public class MultiPointSynchronizerOptions
    {
        /// <summary>
        /// Constructs a new MultiPointSynchronizerOptions instance.
        /// </summary>
        public MultiPointSynchronizerOptions()
        {
            // Keys match ignoring case, so "Timeout" and "timeout" are one entry. The property has
            // no setter, so callers fill this one instance rather than replace it.
            StateProviderProperties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // The three timeouts default to 10000, 5000 and 1000. The units are whatever the
            // synchronizer applies to them.
            CompletionOnDisposeWaitTimeout = 10000;
            EventsGroupingTimeout = 5000;
            IdleTasksTimeout = 1000;
            // Only these two flags default to true. Every other bool option starts false, and
            // MaximumNumberOfJobsInParallel stays 0 unless set.
            ChecksEntryIdsUnicity = true;
            ResolveLockingProcesses = true;
            // A job may hit up to 10 errors by default. Setting -1 turns the limit off.
            JobMaximumErrorCount = 10;
        }

        /// <summary>
        /// Gets or sets the logger implementation.
        /// </summary>
        public virtual ILogger Logger { get; set; }

        /// <summary>
        /// Gets or sets the on-demand content downloader path.
        /// </summary>
        public virtual string ContentDownloaderPath { get; set; }

        /// <summary>
        /// Gets or sets the temporary entry extension.
        /// </summary>
        public virtual string TemporaryEntryExtension { get; set; }
        /// <summary>
        /// Gets or sets the timeout for when the <see cref=
        /// "MultiPointSynchronizer.Dispose()">MultiPointSynchronizer.Dispose()</see
        /// > method is called. (Wait until all running jobs are completed.)
        /// </summary>
        public virtual int CompletionOnDisposeWaitTimeout { get; set; }
        /// <summary>
        /// Gets or sets the timeout to group events.
        /// </summary>
        public virtual int EventsGroupingTimeout { get; set; }
        /// <summary>
        /// Gets or sets the timeout when the pass 2 awaits for running jobs.
        /// </summary>
        public virtual int IdleTasksTimeout { get; set; }
        /// <summary>
        /// Gets or sets the maximum number of errors allowed per job.
        /// Use -1 to disable this feature.
        /// </summary>
        public virtual int JobMaximumErrorCount { get; set; }
        /// <summary>
        /// Gets or sets whether to backup the synchronizer state.
        /// </summary>
        public virtual bool BackupState { get; set; }
        /// <summary>
        /// Gets or sets whether the the synchronizer state is read only.
        /// </summary>
        public virtual bool IsStateReadOnly { get; set; }
        /// <summary>
        /// Gets or sets the trace level of the state provider.
        /// </summary>
        public virtual TraceLevel StateProviderTraceLevel { get; set; }
        /// <summary>
        /// Gets the state provider properties.
        /// </summary>
        public virtual IDictionary<string, object> StateProviderProperties { get; }
        /// <summary>
        /// Gets or sets whether the synchronizer must ensure that all entry ids are unique.
        /// </summary>
        public virtual bool ChecksEntryIdsUnicity { get; set; }
        /// <summary>
        /// Gets or sets whether newly added jobs would be started in the same thread.
        /// </summary>
        public virtual bool StartRunJobsInSameThread { get; set; }
        /// <summary>
        /// Gets or sets whether the synchronizer must resolve the locking process names.
        /// </summary>
        public virtual bool ResolveLockingProcesses { get; set; }
        /// <summary>
        /// Gets or sets whether the jobs must run in parallel.
        /// </summary>
        public virtual bool RunJobsInParallel { get; set; }
        /// <summary>
        /// Gets or sets the maximum number of jobs running in parallel.
        /// </summary>
        public virtual int MaximumNumberOfJobsInParallel { get; set; }
    }
}
