namespace Melvitia.Common.Contracts.Interfaces;

public enum SyncStatusReason
{
    Normal,
    // The tray reports sync on as SyncEnabled; the subscription modifier allows Normal and the home screen checks Enabled: one value.
    Enabled = Normal,
    SyncEnabled = Normal,
    Offline,
    NotAuthenticated,
    Migration,
    // An unfinished migration: reported as MigrationNotFinished, read as Migration and MigrationInProgress.
    MigrationInProgress = Migration,
    MigrationNotFinished = Migration,
}
