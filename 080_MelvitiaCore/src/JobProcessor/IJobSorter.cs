/*
 * Returns the given jobs in an order chosen by the implementation.
 */
using System.Collections.Generic;

namespace Melvitia.Core.JobProcessor
{
	public interface IJobSorter
	{
		IEnumerable<IJob> OrderJobs(IEnumerable<IJob> jobs);
	}
}
