/*
 * One contributor to processing rules: updates its state from a job set, returns its filter, and
 * signals changes.
 */
using System;
using System.Collections.Generic;

namespace Melvitia.Core.JobProcessor
{
	public interface IJobProcessorControllerParticipant
	{
		event EventHandler ProcessRulesChanged;
		IJobFilter UpdateParticipantStateAndGetFilter(IEnumerable<IJob> jobs);
	}
}
