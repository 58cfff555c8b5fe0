/*
 * Declares disposable storage behind job error tracking, addressed both by a job's unique Guid and
 * by its value id. Single removals return a bool, while removals by id list or by family, and
 * Clear, return an int. Retry candidates are listed per family, with one overload also taking a
 * start time, and MarkForRetry flags one entry.
 */
using System;
using System.Collections.Generic;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.JobProcessor;

namespace Melvitia.Core.JobErrorManager.Persistence
{
	public interface IJobErrorManagerStorage : IDisposable
	{
		bool Exists(Guid uniqueId);
		bool Exists(JobValueId valueId);
		bool Exists(JobValueId valueId, JobErrorFilter filter);
		bool AddOrUpdate(IJobFailureDetails jobError);
		bool Remove(Guid uniqueId);
		bool Remove(JobValueId valueId);
		int Remove(IEnumerable<JobValueId> valueIds);
		int Remove(JobFamily jobFamily);
		IReadOnlyList<JobFailureDetails> GetAllErrors(JobFamily jobFamily);
		JobFailureDetails GetErrorOrDefault(JobValueId jobValueId);
		int Count();
		int Count(SeverityLevel severity);
		int Clear();
		IReadOnlyCollection<JobValueId> GetAllValueIds(JobFamily jobFamily);
		IReadOnlyCollection<JobValueId> GetAllValueIdsToRetry(JobFamily jobFamily);
		IReadOnlyCollection<JobValueId> GetAllValueIdsToRetry(JobFamily jobFamily, DateTime startTime);
		bool MarkForRetry(JobValueId valueId);
	}
}
