/*
 * Outcome of a migration attempt, with three pending kinds split by cause.
 */
namespace Melvitia.Core.Migrations.CWMigration
{
	public enum MigrationOutcomeKind
	{
		None,
		Completed,
		Failed,
		PendingException,
		PendingCancelled,
		PendingFetchError,
	}
}
