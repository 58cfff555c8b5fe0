/*
 * Disposable handle, acquired from the processor, for setting jobs of a drive job family,
 * optionally clearing stale errors.
 */
using System;
using System.Collections.Generic;

namespace Melvitia.Core.JobProcessor
{
	public interface IJobSetter : IDisposable
	{
		void SetJobs(IEnumerable<IJob> jobs, DriveJobFamily jobFamily, bool clearStaleErrors = false);
	}
}
