/*
 * Holds string constants: a migration status key prefix and two names.
 */
namespace Melvitia.Core.Migrations.CWMigration
{
	internal static class CWMigratorConstants
	{
		public const string MigrationStatusKeyPrefix = "CWMigrationStatus_";
		public const string Forma = "Forma";
		public const string Fusion = "Fusion";
	}
}
