/*
 * Supplies the threshold used when scanning for a bulk changes migration.
 */
namespace Melvitia.Core.Migrations.BulkChanges
{
	internal interface IBulkChangesMigratorSettings
	{
		int ScanningBulkChangesMigrateThreshold { get; }
	}
}
