/*
 * Reports, for scan job settings, whether automations are running.
 */
namespace Melvitia.Core.JobProcessor
{
	public interface IScanProjectWorkspaceJobSettings
	{
		bool IsRunningAutomations { get; }
	}
}
