/*
 * Command ids logged with tray analytics, grouped into help menu, main menu and developer mode
 * entries. Every value starts with the Tray. prefix. Sub-entries add another segment, as
 * Tray.Help.Container and Tray.SignOn.Environment do.
 */
namespace Melvitia.Applications.Tray.Utilities
{
    internal static class TrayAnalyticConstants
    {
        /// <summary>
        /// All values are distinct, so a logged id maps back to exactly one constant; new ids
        /// should stay distinct for that to hold.
        /// </summary>
        internal static class Commands
        {
            #region Help Menu
            internal const string Help = "Tray.Help";
            internal const string HelpContainer = "Tray.Help.Container";
            internal const string GettingStarted = "Tray.GettingStarted";
            /// <summary>
            /// Constant names and values do not always match: CheckUpdate logs
            /// Tray.CheckForUpdates, PendingActionsDlg logs Tray.PendingActions and DiagnosticLog
            /// logs Tray.DiagnosticLogs. Search by value when tracing an id from logs.
            /// </summary>
            internal const string CheckUpdate = "Tray.CheckForUpdates";
            /// <summary>
            /// Update is kept separate from CheckUpdate, so checking for updates and applying one
            /// are counted apart.
            /// </summary>
            internal const string Update = "Tray.Update";
            internal const string SendFeedback = "Tray.SendFeedback";
            internal const string About = "Tray.About";
            internal const string PrivacySettings = "Tray.PrivacySettings";
            #endregion

            #region Main Menu Items 
            internal const string ReferenceExplorer = "Tray.ReferenceExplorer";
            internal const string Settings = "Tray.Settings";
            internal const string PendingActionsDlg = "Tray.PendingActions";
            internal const string ChangeWorkspace = "Tray.ChangeWorkspace";
            internal const string DiagnosticLog = "Tray.DiagnosticLogs";
            internal const string ConnectTo = "Tray.ConnectTo";
            internal const string SignOn = "Tray.SignOn";
            /// <summary>
            /// Nests under Tray.SignOn in the same way HelpContainer nests under Tray.Help.
            /// </summary>
            internal const string SignOnEnvironment = "Tray.SignOn.Environment";
            internal const string CreateDrive = "Tray.CreateDrive";
            internal const string SwitchOfflineStatus = "Tray.SwitchOfflineStatus";
            internal const string Exit = "Tray.Exit";
            #endregion

            #region Developer Mode
            internal const string EnvironmentSwitcher = "Tray.EnvironmentSwitcher";
            internal const string CerTests = "Tray.CerTests";
            /// <summary>
            /// CrashTask, CrashThread, CrashUIThread and CrashDispatcher each name a different
            /// place a crash can be raised: a task, a thread, the UI thread and the dispatcher.
            /// </summary>
            internal const string CrashTask = "Tray.CrashTask";
            internal const string CrashThread = "Tray.CrashThread";
            internal const string CrashUIThread = "Tray.CrashUIThread";
            internal const string CrashDispatcher = "Tray.CrashDispatcher";
            internal const string GarbageCollect = "Tray.GarbageCollect";
            internal const string FileActionsList = "Tray.FileActionsList";
            internal const string JalvirexSettingsConsole = "Tray.JalvirexSettingsConsole";
            internal const string JalvirexTestHarness = "Tray.JalvirexTestHarness";
            internal const string MessageViewer = "Tray.MessageViewer";
            internal const string ProcessViewer = "Tray.ProcessViewer";
            internal const string DiagnosticsMode = "Tray.DiagnosticsMode";
            internal const string DeveloperInformation = "Tray.DeveloperInformation";
            internal const string ToggleSyncManagerPaused = "Tray.ToggleSyncManagerPaused";
            internal const string RefreshDrives = "Tray.RefreshDrives";
            /// <summary>
            /// The four pending-action operations share the shorter Tray.PA prefix, in single and
            /// All variants for applying and clearing.
            /// </summary>
            internal const string PendingActionsApplyAction = "Tray.PA.ApplyAction";
            internal const string PendingActionsClearAction = "Tray.PA.ClearAction";
            internal const string PendingActionsApplyAllActions = "Tray.PA.ApplyAllActions";
            internal const string PendingActionsClearAllActions = "Tray.PA.ClearAllActions";
            internal const string Troubleshooting = "Tray.Troubleshooting";
            #endregion
        }
    }
}
