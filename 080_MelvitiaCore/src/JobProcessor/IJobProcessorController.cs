/*
 * Updates participant state from a job set, returns a filter for it, and signals when processing
 * rules change.
 */
using System;
using System.Collections.Generic;

namespace Melvitia.Core.JobProcessor
{
	public interface IJobProcessorController
	{
		event EventHandler ProcessRulesChanged;
		IJobFilter UpdateParticipantStateAndGetJobFilter(IEnumerable<IJob> jobs);
	}
}
