/*
 * Subscription migrator: exposes its configuration, checks whether it can migrate, migrates one
 * subscription asynchronously, and sets the status.
 */
using System.Threading.Tasks;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core.Migrations
{
	internal interface ISubscriptionsMigrator
	{
		IMigrationConfiguration Configuration { get; }
		bool CanMigrate();
		Task TryMigrateAsync(ISubscriptionInfo subscriptionInfo);
		void SetMigrationStatus(MigrationStatus status);
	}
}
