/*
 * Reports migration status per drive type and whether migration has finished, and lets callers
 * raise a status-changed notification.
 */
using System;

namespace Melvitia.Core.Migrations.CWMigration
{
	public interface ICWMigrationReporter
	{
		event EventHandler<CWMigrationStatusChangedEventArgs> MigrationStatusChanged;
		MigrationStatus GetMigrationStatus(string driveType);
		bool IsMigrationFinished();
		void NotifyMigrationStatusChanged(CWMigrationStatusChangedEventArgs args);
	}
}
