/*
 * Tracks migration start and finish, and whether one was left in progress.
 */
namespace Melvitia.Core.Migrations.BulkChanges
{
	internal interface IBulkChangesMigratorState
	{
		bool CheckIfMigrationWasInProgress();
		void StartMigration();
		void FinishMigration();
	}
}
