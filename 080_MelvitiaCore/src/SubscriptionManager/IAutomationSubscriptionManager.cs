/*
 * Subscription manager that can also find and subscribe to a project by drive type, account and
 * project name.
 */
using System.Threading.Tasks;

namespace Melvitia.Core.SubscriptionManager
{
	internal interface IAutomationSubscriptionManager : ISubscriptionManager, IReadOnlySubscriptionManager
	{
		Task FindAndSubscribeAsync(string driveType, string accountName, string projectName, System.Threading.CancellationToken ct);
	}
}
