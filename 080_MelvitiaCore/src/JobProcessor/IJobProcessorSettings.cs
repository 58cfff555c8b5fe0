/*
 * Exposes a nullable job parallelism setting.
 */
namespace Melvitia.Core.JobProcessor
{
	public interface IJobProcessorSettings
	{
		int? JobParallelism { get; }
	}
}
