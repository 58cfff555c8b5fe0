/*
 * Immutable record of an action label plus total, success, failure and skipped counts.
 */
namespace Melvitia.Applications.Tray.Dialogs.RenameWizard;

public sealed record RenameFilesResult(
    string ActionLabel,
    int TotalFilesCount,
    int SuccessCount,
    int FailureCount,
    int SkippedCount
);
