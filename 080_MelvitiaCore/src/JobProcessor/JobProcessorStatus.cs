/*
 * Processor status, either idle or running; Idle is the default.
 */
namespace Melvitia.Core.JobProcessor
{
	public enum JobProcessorStatus
	{
		Idle,
		Running
	}
}
