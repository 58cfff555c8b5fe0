/*
 * Read-only view of the job processor: its status, running and failed counts, the job set and the
 * subset failed with error severity. It raises events for job set, status, job start and end
 * changes, and for manual sync and subscription retry requests.
 */
using System;
using System.Collections.Generic;

namespace Melvitia.Core.JobProcessor
{
	public interface IJobProcessorReadonly
	{
		event EventHandler JobsChanged;
		event EventHandler StatusChanged;
		event EventHandler<JobEventArgs> JobStarted;
		event EventHandler<JobEndedEventArgs> JobEnded;

		event EventHandler ManualSyncRequest;

		event EventHandler<JobsEventArgs> ManualRetrySubscriptionsRequest;

		JobProcessorStatus Status { get; }
		int JobRunningCount { get; }
		int JobFailedCount { get; }
		int JobFailedWithSeverityErrorCount { get; }
		IEnumerable<IJob> GetJobSet();
		IEnumerable<IJob> GetFailedWithSeverityErrorJobSet();
	}
}
