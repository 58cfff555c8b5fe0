namespace Melvitia.Core.Migrations
{
	// Configuration for managing the state of multi-drive migration
	public interface ICWMigrationConfiguration : IMigrationConfiguration
	{
		MigrationStatus GetMigrationStatusByDrive(string driveType);
		bool HasAnyDriveMigrationStarted();
		/// <summary>
		/// Sets drives that have no recorded status to Pending.
		/// </summary>
		void MarkUnknownDrivesAsPending();
	}
}
