/*
 * Declares disposable storage for historical jobs, with add, read, count and clear operations and
 * two Purge overloads, one taking the current time.
 */
using System;
using System.Collections.Generic;

namespace Melvitia.Core.JobHistorian.Persistence
{
	public interface IJobHistorianStorage : IDisposable
	{
		void Add(IHistoricalJob historicalJob);
		int Purge();
		int Purge(DateTime currentDateTime);
		IReadOnlyList<IHistoricalJob> GetAllHistoricalJobs();
		IReadOnlyList<IHistoricalJob> GetHistoricalJobs(DateTime startDateTime);
		IReadOnlyList<Guid> GetHistoricalJobUniqueIds(DateTime start, DateTime end);
		int Count();
		int Clear();
	}
}
