/*
 * Immutable payload describing one migration status change for a drive type. The constructor sets
 * the core fields: status, succeeded and total counts, and failed project names. The init-only
 * properties carry an outcome kind, per-cause counts and an exception type name, and only the
 * Terminal and Interrupted factories set them. The factories give callers four fixed shapes: a
 * bare status, a status with results, a terminal outcome with its per-cause counts, and an
 * interruption.
 */
using System;
using System.Collections.Generic;

namespace Melvitia.Core.Migrations.CWMigration;

public sealed class CWMigrationStatusChangedEventArgs : EventArgs
{
    public CWMigrationStatusChangedEventArgs(
        string driveType,
        MigrationStatus status,
        int succeeded,
        int total,
        IReadOnlyList<string> failedProjectNames)
    {
        DriveType = driveType;
        Status = status;
        Succeeded = succeeded;
        Total = total;
        FailedProjectNames = failedProjectNames;
    }

    public string DriveType { get; }
    public MigrationStatus Status { get; }
    public int Succeeded { get; }
    public int Total { get; }
    public IReadOnlyList<string> FailedProjectNames { get; }

    /// <summary>
    /// Objects built through the constructor, StatusOnly or WithResults keep the default
    /// MigrationOutcomeKind value here, and their per-cause counts stay at zero.
    /// </summary>
    public MigrationOutcomeKind OutcomeKind { get; init; }
    public int UnmatchableCount { get; init; }
    public int ArchivedCount { get; init; }
    public int UnavailableCount { get; init; }
    public int StorageWriteErrorCount { get; init; }
    public int NullProjectCount { get; init; }
    public string? ExceptionTypeName { get; init; }

    /// <summary>
    /// Both counts are zero and the list is a shared empty array rather than null, so handlers can
    /// enumerate FailedProjectNames without a null check.
    /// </summary>
    internal static CWMigrationStatusChangedEventArgs StatusOnly(string driveType, MigrationStatus status) =>
        new(driveType, status, 0, 0, Array.Empty<string>());

    internal static CWMigrationStatusChangedEventArgs WithResults(
        string driveType,
        MigrationStatus status,
        int succeeded,
        int total,
        IReadOnlyList<string> failedProjectNames) =>
        new(driveType, status, succeeded, total, failedProjectNames);

    /// <summary>
    /// OutcomeKind is Completed only when status is Completed. Every other status maps to Failed,
    /// for example status Failed with succeeded 3 and total 5, or even a Pending status passed in
    /// here.
    /// </summary>
    internal static CWMigrationStatusChangedEventArgs Terminal(
        string driveType,
        MigrationStatus status,
        int succeeded,
        int total,
        IReadOnlyList<string> failedProjectNames,
        int unmatchableCount,
        int archivedCount,
        int unavailableCount,
        int storageWriteErrorCount,
        int nullProjectCount) =>
        new CWMigrationStatusChangedEventArgs(driveType, status, succeeded, total, failedProjectNames)
        {
            OutcomeKind = status == MigrationStatus.Completed
                ? MigrationOutcomeKind.Completed
                : MigrationOutcomeKind.Failed,
            UnmatchableCount = unmatchableCount,
            ArchivedCount = archivedCount,
            UnavailableCount = unavailableCount,
            StorageWriteErrorCount = storageWriteErrorCount,
            NullProjectCount = nullProjectCount,
        };

    /// <summary>
    /// Status is always Pending, whatever outcomeKind says. When the optional results are omitted,
    /// the counts are 0 and a null failedProjectNames becomes an empty array. ExceptionTypeName is
    /// stored exactly as given.
    /// </summary>
    internal static CWMigrationStatusChangedEventArgs Interrupted(
        string driveType,
        MigrationOutcomeKind outcomeKind,
        string exceptionTypeName,
        int succeeded = 0,
        int total = 0,
        IReadOnlyList<string>? failedProjectNames = null) =>
        new CWMigrationStatusChangedEventArgs(
            driveType,
            MigrationStatus.Pending,
            succeeded,
            total,
            failedProjectNames ?? Array.Empty<string>())
        {
            OutcomeKind = outcomeKind,
            ExceptionTypeName = exceptionTypeName,
        };
}
