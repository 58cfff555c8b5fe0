namespace Melvitia.Core.Migrations
{
	// Configuration of the naming standards migration
	public interface INamingStandardsMigrationConfiguration : IMigrationConfiguration
	{
	}
}
