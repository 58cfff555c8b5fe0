/*
 * Reads per-drive migration status from the configuration, decides whether migration has finished
 * for every drive type that can be migrated and is entitled, and raises a status-changed event.
 * Other components report progress through NotifyMigrationStatusChanged, which logs the change and
 * then forwards the same args to every subscriber of MigrationStatusChanged. IsMigrationFinished
 * and GetMigrationStatus both read status through the configuration, so they agree with each
 * other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.Logging;
using Melvitia.Core.Drive;

namespace Melvitia.Core.Migrations.CWMigration;

public sealed class CWMigrationReporter : ICWMigrationReporter
{
    private readonly ICWMigrationConfiguration _configuration;
    private readonly IDriveTypesProvider _driveTypesProvider;
    private readonly IEntitledDriveTypes _entitledDriveTypes;
    private readonly ILogger _logger;

    /// <summary>
    /// The lookup ignores case, so a provider that reports one of these drive types in different
    /// casing still counts as migratable.
    /// </summary>
    private static readonly HashSet<string> MigratableDriveTypes = new HashSet<string>(
        new[] { "Autodesk.DataSourceType.Fusion", "Autodesk.DataSourceType.BIMDocs" },
        StringComparer.OrdinalIgnoreCase);

    public CWMigrationReporter(
        ICWMigrationConfiguration configuration,
        IDriveTypesProvider driveTypesProvider,
        IEntitledDriveTypes entitledDriveTypes,
        ILogger logger)
    {
        _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        _driveTypesProvider = driveTypesProvider ?? throw new ArgumentNullException(nameof(driveTypesProvider));
        _entitledDriveTypes = entitledDriveTypes ?? throw new ArgumentNullException(nameof(entitledDriveTypes));
        // The null check runs before the wrap, so a null logger throws instead of failing inside
        // CreateContextLogger.
        _logger = (logger ?? throw new ArgumentNullException(nameof(logger)))
            .CreateContextLogger(new[] { nameof(CWMigrationReporter) }, null);
    }

    /// <summary>
    /// Raised only from NotifyMigrationStatusChanged.
    /// </summary>
    public event EventHandler<CWMigrationStatusChangedEventArgs>? MigrationStatusChanged;

    public MigrationStatus GetMigrationStatus(string driveType) =>
        _configuration.GetMigrationStatusByDrive(driveType);

    /// <summary>
    /// Returns false at the first drive type that passes both filters and is not terminal, for
    /// example Pending. An empty provider list, or one in which no type passes the filters, returns
    /// true. Failed counts as finished, just as Completed and NotRequired do.
    /// </summary>
    public bool IsMigrationFinished()
    {
        foreach (var driveType in _driveTypesProvider.DriveTypes)
        {
            if (!MigratableDriveTypes.Contains(driveType))
            {
                continue;
            }

            if (!_entitledDriveTypes.HasEntitlement(driveType))
            {
                continue;
            }

            var status = _configuration.GetMigrationStatusByDrive(driveType);
            if (status is MigrationStatus.NotRequired or MigrationStatus.Completed or MigrationStatus.Failed)
            {
                continue;
            }

            return false;
        }

        return true;
    }

    public void NotifyMigrationStatusChanged(CWMigrationStatusChangedEventArgs args)
    {
        _logger.Log(
            LogType.Debug,
            "NotifyMigrationStatusChanged: driveType={DriveType} status={Status} succeeded={Succeeded} total={Total}",
            args.DriveType, args.Status, args.Succeeded, args.Total);
        // The null-conditional call lets a notify with no subscribers do nothing but log. Handlers
        // run synchronously on the caller's thread, after the log line.
        MigrationStatusChanged?.Invoke(this, args);
    }
}
