/*
 * Decides for each job whether it is allowed.
 */
namespace Melvitia.Core.JobProcessor
{
	public interface IJobFilter
	{
		bool AllowJob(IJob job);
	}
}
