/*
 * Immutable row that GetSubscribedProjects returns, pairing an active project with its hub name.
 */
namespace Melvitia.Core.SubscriptionManager
{
    public sealed record CWSubscribedProject(
        string ProjectId,
        string ProjectName,
        string HubId,
        string HubName,
        string DriveType);
}
