/*
 * Event data bundling a snapshot of workspace monitor settings: on/off flags, timing numbers, a
 * cache file name and two optional timestamps. Every value is fixed by the internal constructor,
 * so only code in this assembly can create it, and handlers can read but never change any
 * property.
 */
namespace Melvitia.Server.WorkspaceMonitor
{
    using System;

    public class WorkspaceMonitorConfigurationEventArgs : EventArgs
    {
        /// <summary>
        /// Arguments map one-to-one, in order, onto the properties below with no checks, so zero,
        /// negative or null values pass through unchanged; adjacent parameters often share a type,
        /// so swapping two compiles silently.
        /// </summary>
        internal WorkspaceMonitorConfigurationEventArgs(
            bool workspaceMonitorEnabled,
            bool workspaceMonitorNotificationsEnabled,
            int minimumInactivityDurationForEntryToBeProcessedSeconds,
            int autoSyncIntervalDefaultMinutes,
            bool autoSyncIntervalDefaultMinutesOverrideAll,
            int processFileActionsListTimerIntervalSeconds,
            string lastProcessedFileActionsCacheFile,
            DateTime? lastProcessedFileActionsCacheFileUpdate,
            DateTime? lastProcessedFileActionsList)
        {
            WorkspaceMonitorEnabled = workspaceMonitorEnabled;
            WorkspaceMonitorNotificationsEnabled = workspaceMonitorNotificationsEnabled;
            MinimumInactivityDurationForEntryToBeProcessedSeconds = minimumInactivityDurationForEntryToBeProcessedSeconds;
            AutoSyncIntervalDefaultMinutes = autoSyncIntervalDefaultMinutes;
            AutoSyncIntervalDefaultMinutesOverrideAll = autoSyncIntervalDefaultMinutesOverrideAll;
            ProcessFileActionsListTimerIntervalSeconds = processFileActionsListTimerIntervalSeconds;
            LastProcessedFileActionsCacheFile = lastProcessedFileActionsCacheFile;
            LastProcessedFileActionsCacheFileUpdate = lastProcessedFileActionsCacheFileUpdate;
            LastProcessedFileActionsList = lastProcessedFileActionsList;
        }

        public bool WorkspaceMonitorEnabled { get; private set; }

        public bool WorkspaceMonitorNotificationsEnabled { get; private set; }

        public int MinimumInactivityDurationForEntryToBeProcessedSeconds { get;  private set;  }

        public int AutoSyncIntervalDefaultMinutes { get; private set; }

        public bool AutoSyncIntervalDefaultMinutesOverrideAll { get; private set; }

        public int ProcessFileActionsListTimerIntervalSeconds { get;  private set; }

        /// <summary>
        /// Can be null or empty, since the constructor stores whatever string it receives.
        /// </summary>
        public string LastProcessedFileActionsCacheFile { get; private set; }

        /// <summary>
        /// Nullable, so null marks the timestamp as unset rather than holding a real DateTime.
        /// </summary>
        public DateTime? LastProcessedFileActionsCacheFileUpdate { get; private set; }

        /// <summary>
        /// Also nullable and stored without checks, separate from the cache file timestamp above.
        /// </summary>
        public DateTime? LastProcessedFileActionsList { get; private set; }
    }
}
