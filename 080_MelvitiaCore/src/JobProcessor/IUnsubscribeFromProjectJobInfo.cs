/*
 * Completion step for an unsubscribe job, run asynchronously with cancellation, returning success
 * as a bool.
 */
using System.Threading;
using System.Threading.Tasks;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core.JobProcessor
{
	internal interface IUnsubscribeFromProjectJobInfo
	{
		Task<bool> OnCompletionAsync(ISubscription subscription, CancellationToken ct);
	}
}
