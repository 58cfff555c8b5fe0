/*
 * Drive-scoped migrator: exposes its configuration, checks whether migration can run, attempts it
 * asynchronously with optional cancellation, and records status per drive type.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Core.Migrations.CWMigration
{
	internal interface ICWMigrator
	{
		IMigrationConfiguration Configuration { get; }
		bool CanMigrate();
		Task TryMigrateAsync(
			string driveType,
			CancellationToken cancellationToken = default);
		void SetMigrationStatus(
			string driveType,
			MigrationStatus status);
	}
}
