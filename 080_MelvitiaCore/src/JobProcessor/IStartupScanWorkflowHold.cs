/*
 * Releases the initial hold on the startup scan workflow.
 */
namespace Melvitia.Core.JobProcessor
{
	public interface IStartupScanWorkflowHold
	{
		void ReleaseInitialHold();
	}
}
