/*
 * Produces a collection of jobs asynchronously for a drive type from sync manager services,
 * honouring a cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core.JobProcessor
{
	internal interface IJobRefresher
	{
		Task<ICollection<IJob>> RefreshJobsAsync(
			ISyncManagerServicesForJobRefresher syncManagerServicesForJobRefresher,
			string driveType,
			CancellationToken cancellationToken);
	}
}
