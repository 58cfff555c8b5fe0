/*
 * Matches a subscription against a remote project or hub, and asynchronously maps many
 * subscriptions to nullable project ids.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading.Tasks;
using Melvitia.Core.SubscriptionManager;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Core.ProjectManager
{
	public interface ISubscriptionToProjectMapper
	{
		bool IsProjectMatch(IProject cwProject, ISubscription subscription);

		bool IsHubMatch(IHub cwHub, ISubscription subscription);

		Task<IReadOnlyDictionary<ISubscription, ProjectId?>> GetProjectIdsForSubscriptionsAsync(IEnumerable<ISubscription> subscriptions);
	}
}
