/*
 * Builds a read-only snapshot of the home screen's activity state from counts and flags passed to
 * a single constructor call. The constructor derives the display flags first, letting an
 * attention-needed state clear every status flag. It then builds the three localized summary
 * strings from resource formats. Every property is get-only or computed from get-only values, so
 * nothing changes after construction.
 */
using System.Globalization;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Utilities.Display;
using Melvitia.Wpf;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay
{
    internal class ActivityDisplaySummary : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Negative counts behave like zero wherever a count is tested with &gt; 0.
        /// </summary>
        public ActivityDisplaySummary(string activeDriveShortName, int runningCount, int queuedCount, int errorCount, int warningCount, long bytesRemaining, bool jobProcessorRunning, bool isSyncEnabled, string syncStatusReasonString, string systemStatusString, bool attentionNeeded)
        {
            // Example: runningCount 2 and queuedCount 1 give 3. That selects the plural
            // description, and with sync enabled and the processor running it makes IsRunning
            // true.
            var queuedOrRunningCount = runningCount + queuedCount;
            IsSyncDisabled = !isSyncEnabled;
            AttentionNeeded = attentionNeeded;
            // Set before the branch because ShowUpToDate below reads ShowStatusDisplay, which is
            // computed from this string.
            SystemStatusString = systemStatusString;

            // When attention is needed, every status flag is forced off, including IsSyncDisabled
            // even if sync is off. The summary strings are still built below.
            if (AttentionNeeded)
            {
                IsSyncDisabled = false;
                HasErrors = false;
                HasWarnings = false;
                IsRunning = false;
                ShowUpToDate = false;
            }
            else
            {
                IsSyncDisabled = !isSyncEnabled;

                HasErrors = errorCount > 0;
                HasWarnings = warningCount > 0;
                // Running needs all three: sync enabled, the processor running, and at least one
                // queued or running job. Queued work with a stopped processor is not shown as
                // running.
                IsRunning = !IsSyncDisabled && jobProcessorRunning && queuedOrRunningCount > 0;
                // Up to date only when no other state applies and there is no system status text.
                // For example, a single warning or a non-blank status string turns it off.
                ShowUpToDate = !IsRunning && !HasErrors && !HasWarnings && !IsSyncDisabled && !ShowStatusDisplay;
            }

            FilesSyncedSummary = GetFilesSyncedSummary(activeDriveShortName);
            ErrorSummary = GetErrorSummary(errorCount, warningCount);
            SummaryDescription = GetSummaryDescription(queuedOrRunningCount, bytesRemaining);
            SyncStatusReasonString = syncStatusReasonString;
        }
        public string SummaryDescription { get; }
        public string FilesSyncedSummary { get; }
        public string ErrorSummary { get; }
        public string SyncStatusReasonString { get; }
        public bool HasErrors { get; }
        public bool HasWarnings { get; }
        public bool HasErrorsOrWarnings => HasErrors || HasWarnings;
        public bool IsRunning { get; }
        public bool IsSyncDisabled { get; }
        public bool ShowUpToDate { get; }
        public bool AttentionNeeded { get; }
        public string SystemStatusString { get; }

        /// <summary>
        /// Whitespace-only text counts as no status.
        /// </summary>
        public bool ShowStatusDisplay => !string.IsNullOrWhiteSpace(SystemStatusString);

        /// <summary>
        /// Chooses among eight resource strings by whether each count is zero, one, or more, and
        /// passes the counts as format arguments only to the plural variants. Example: 2 errors and
        /// 1 warning give the multiple-errors-single-warning text formatted with 2; 0 and 0 give an
        /// empty string.
        /// </summary>
        private static string GetErrorSummary(int errorCount, int warningCount)
        {
            var hasErrors = errorCount > 0;
            var hasWarnings = warningCount > 0;
            return hasErrors
                ? hasWarnings
                    ? errorCount == 1
                        ? warningCount == 1
                            ? Resources.HomeScreenSingleErrorSingleWarningSummary
                            : string.Format(CultureInfo.CurrentCulture,
                                Resources.HomeScreenSingleErrorMultipleWarningsSummary, warningCount)
                        : warningCount == 1
                            ? string.Format(CultureInfo.CurrentCulture,
                                Resources.HomeScreenMultipleErrorsSingleWarningSummary, errorCount)
                            : string.Format(CultureInfo.CurrentCulture,
                                Resources.HomeScreenMultipleErrorsMultipleWarningsSummary, errorCount, warningCount)
                    : errorCount == 1
                        ? Resources.HomeScreenSingleErrorSummary
                        : string.Format(CultureInfo.CurrentCulture, Resources.HomeScreenMultipleErrorsSummary, errorCount)
                : hasWarnings
                    ? warningCount == 1
                        ? Resources.HomeScreenSingleWarningSummary
                        : string.Format(CultureInfo.CurrentCulture, Resources.HomeScreenMultipleWarningsSummary, warningCount)
                    : string.Empty;
        }

        /// <summary>
        /// Only a count of exactly 1 uses the singular texts, so a count of 0 falls to the plural
        /// ones. A bytesRemaining of zero or less picks the variants that show no size.
        /// </summary>
        private static string GetSummaryDescription(int queuedOrRunningCount, long bytesRemaining)
        {
            // Formatted every time, even when the chosen zero-bytes text does not use it.
            var fileSizeString = string.Format(new FileSizeFormatProvider(), "{0}", bytesRemaining);
            return queuedOrRunningCount == 1
                ? bytesRemaining > 0
                    ? string.Format(CultureInfo.CurrentCulture, Resources.HomeScreenSummarySingleProcessing, fileSizeString)
                    : Resources.HomeScreenSummarySingleProcessingZeroBytes
                : bytesRemaining > 0
                    ? string.Format(CultureInfo.CurrentCulture, Resources.HomeScreenSummaryMultipleProcessing, fileSizeString)
                    : Resources.HomeScreenSummaryMultipleProcessingZeroBytes;
        }

        /// <summary>
        /// The drive short name is the only format argument.
        /// </summary>
        private static string GetFilesSyncedSummary(string driveShortName)
        {
            return string.Format(CultureInfo.CurrentCulture, Resources.HomeScreenFilesAreSyncdToCloud, driveShortName);
        }
    }
}
