/*
 * Marks one job for retry by value id and triggers a sync.
 */
namespace Melvitia.Core.JobProcessor
{
	public interface IRetryJobHandler
	{
		void MarkJobForRetryAndSync(JobValueId jobValueId);
	}
}
