/*
 * Cleans up migration state when the user switches. For each migratable drive type it reads the
 * current status through the reporter, and when that status is not terminal it writes NotRequired
 * to the drive's user-settings key. It then notifies the reporter, so subscribers see the reset
 * through the same event used for normal progress.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core.Migrations.CWMigration;

internal sealed class CWMigrationStatusResetter : ICWMigrationStatusResetter
{
    /// <summary>
    /// Each entry pairs a drive type with its user-settings key. Status is read through the
    /// reporter by drive type, but written under this key.
    /// </summary>
    private static readonly (string DriveType, string SettingsKey)[] MigratableDriveSettingsKeys =
    {
        ("Autodesk.DataSourceType.BIMDocs", "CWMigrationStatus_Forma"),
        ("Autodesk.DataSourceType.Fusion",  "CWMigrationStatus_Fusion"),
    };

    private readonly IUserSettingsManager _userSettingsManager;
    private readonly ICWMigrationReporter _reporter;

    public CWMigrationStatusResetter(
        IUserSettingsManager userSettingsManager,
        ICWMigrationReporter reporter)
    {
        Check.IsNotNull(userSettingsManager, nameof(userSettingsManager));
        Check.IsNotNull(reporter, nameof(reporter));

        _userSettingsManager = userSettingsManager;
        _reporter = reporter;
    }

    public void ClearForUserSwitchCleanup()
    {
        foreach (var (driveType, settingsKey) in MigratableDriveSettingsKeys)
        {
            var current = _reporter.GetMigrationStatus(driveType);
            // NotRequired, Completed and Failed are left untouched, so finished outcomes survive
            // the cleanup. Any other status, such as Pending, is reset.
            var isTerminal = current switch
            {
                MigrationStatus.NotRequired or MigrationStatus.Completed or MigrationStatus.Failed => true,
                _ => false,
            };
            if (!isTerminal)
            {
                // The setting is written before the notification, so the event reports a change
                // that has already been stored.
                _userSettingsManager.AddOrUpdate(settingsKey, MigrationStatus.NotRequired);
                _reporter.NotifyMigrationStatusChanged(
                    CWMigrationStatusChangedEventArgs.StatusOnly(driveType, MigrationStatus.NotRequired));
            }
        }
    }
}
