/*
 * Broad job groups; errors and retries are queried and purged per family.
 */
namespace Melvitia.Core.JobProcessor
{
	public enum JobFamily
	{
		Sync,
		Subscription,
		Scan,
		Permissions,
	}
}
