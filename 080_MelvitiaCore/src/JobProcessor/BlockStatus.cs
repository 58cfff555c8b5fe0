/*
 * Gives why a queued job is held back, or NotBlocked if it is not.
 */
namespace Melvitia.Core.JobProcessor
{
	public enum BlockStatus
	{
		NotBlocked,
		BlockedBecauseSubscriptionIsStale,
		BlockedBecauseBecausePendingMove,
	}
}
