/*
 * Reports whether the startup scan workflow is running and signals its completion.
 */
using System;

namespace Melvitia.Core.JobProcessor
{
	public interface IStartupScanWorkflowMonitor
	{
		bool IsWorkflowRunning { get; }

		event EventHandler WorkflowCompleted;
	}
}
