/*
 * Lifecycle state of a migration; Unknown is the default value.
 */
namespace Melvitia.Core.Migrations
{
	public enum MigrationStatus
	{
		Unknown,
		Pending,
		Completed,
		Failed,
		NotRequired
	}
}
