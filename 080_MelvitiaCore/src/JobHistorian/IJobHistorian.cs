/*
 * Declares the job history: jobs are added, read in full or from a start time, and listed by
 * unique id within a time range.
 */
using System;
using System.Collections.Generic;

namespace Melvitia.Core.JobHistorian
{
	public interface IJobHistorian
	{
		IEnumerable<IHistoricalJob> GetAllJobs();
		IEnumerable<IHistoricalJob> GetJobs(DateTime startDateTime);
		void AddJob(IHistoricalJob job);
		event EventHandler<HistoricalJobEventArgs> HistoricalJobAdded;

		IReadOnlyList<Guid> GetHistoricalJobUniqueIds(
			DateTime startTime,
			DateTime endTime);
	}
}
