/*
 * Declares how job failures are tracked: details are added or updated, read by family or value id,
 * counted overall or by error severity, removed, marked for retry or purged per family. It raises
 * an event when a job fails and another, with family arguments, when jobs are ready for retry.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvitia.Core.JobProcessor;

namespace Melvitia.Core.JobErrorManager
{
	public interface IJobErrorManager : IDisposable
	{
		event EventHandler JobFailed;
		event EventHandler<JobsFamilyEventArgs> JobsReadyForRetry;

		bool AddOrUpdateError(IJobFailureDetails details);
		void PurgeOrphanedAndMarkedForRetryErrors(IList<JobValueId> valueIds, JobFamily jobFamily);
		IReadOnlyList<JobFailureDetails> GetAllJobErrors(JobFamily jobFamily);
		JobFailureDetails GetJobErrorOrDefault(JobValueId jobValueId);
		bool JobErrorExists(JobValueId valueId);
		bool JobErrorExists(JobValueId valueId, JobErrorFilter filter);
		int ErrorCount { get; }
		int ErrorWithSeverityErrorCount { get; }
		bool RemoveJobError(JobValueId valueId);
		bool MarkJobErrorForRetry(JobValueId valueId);
		Task ShutdownAsync();
	}

	public enum JobErrorFilter
	{
		All,
		MarkedForRetry,
		NotMarkedForRetry
	}
}
