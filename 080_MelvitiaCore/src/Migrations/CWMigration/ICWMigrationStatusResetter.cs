/*
 * Clears migration status as part of cleanup on a user switch.
 */
namespace Melvitia.Core.Migrations.CWMigration
{
	internal interface ICWMigrationStatusResetter
	{
		void ClearForUserSwitchCleanup();
	}
}
