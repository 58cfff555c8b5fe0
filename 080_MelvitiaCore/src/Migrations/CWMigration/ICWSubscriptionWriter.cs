/*
 * Writes a matched subscription, or records a failed match as unavailable.
 */
namespace Melvitia.Core.Migrations.CWMigration
{
	internal interface ICWSubscriptionWriter
	{
		void Write(CWSubscriptionMatchResult match);
		void WriteUnavailable(CWSubscriptionMatchResult failedMatch);
	}
}
