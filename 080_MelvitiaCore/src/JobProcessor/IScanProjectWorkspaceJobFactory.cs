/*
 * Builds a scan job for a subscription, given a notifier for remote updates.
 */
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core.JobProcessor
{
	internal interface IScanProjectWorkspaceJobFactory
	{
		IJob CreateJob(ISubscription subscription, ISyncManagerRemoteUpdateNotifier syncRemoteUpdateNotifier);
	}
}
