namespace Melvitia.Common.Contracts.Interfaces;

public enum SyncStatusReason
{
    Normal,
    Enabled,
    SyncEnabled,
    Offline,
    NotAuthenticated,
    Migration,
    MigrationInProgress,
    MigrationNotFinished,
}
