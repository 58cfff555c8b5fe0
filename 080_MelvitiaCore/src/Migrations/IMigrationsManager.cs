/*
 * Decides whether a given migration configuration still needs to run.
 */
namespace Melvitia.Core.Migrations
{
	internal interface IMigrationsManager
	{
		bool IsMigrationRequired(IMigrationConfiguration configuration);
	}
}
