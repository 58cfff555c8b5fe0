/*
 * Extends the read-only processor view with control: acquiring a job setter, manual sync, retry
 * marking, diagnostics lookup, stopping jobs and shutdown.
 */
using System.Threading.Tasks;

namespace Melvitia.Core.JobProcessor
{
	public interface IJobProcessor : IJobProcessorReadonly
	{
		Task<IJobSetter> AcquireJobSetterAsync();
		void ManualSync();
		bool MarkJobForRetry(JobValueId jobValueId);
		string GetSupportDiagnostics(JobValueId jobValueId);
		Task StopRunningJobs(bool cancelCurrent);
		Task ShutdownAsync();
	}
}
