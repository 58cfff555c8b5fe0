/*
 * A job state that carries the failure details behind it.
 */
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.JobHistorian;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core.JobProcessor
{
	public interface IJobStateFailure
	{
		IJobFailureDetails Details { get; }
	}
}
