/*
 * Lists the commands the tray application can show, as a plain enum with no explicit values, so
 * each member's number is its position counting from zero.
 */
namespace Melvitia.Applications.Tray.Commands
{
    /// <summary>
    /// Adding a member anywhere but the end shifts the numbers of every member after it, which
    /// matters wherever the numeric value is stored or compared.
    /// </summary>
    enum CommandId
    {
        ReferenceExplorer,
        SignIn,
        SignInDiagnostics,
        SendFeedback,
        Help,
        GettingStarted,
        About,
        CheckForDrives,
        PrivacySettings,
        DiagnosticLogs,
        DiagnosticMode,
        UpdateAvailable,
        CheckForUpdates,
        FileActionsList,
        JalvirexSettings,
        JalvirexTestHarness,
        ViewLogFile,
        ProcessViewer,
        EnvironmentSwitcher,
        DeveloperInformation,
        DataIngestionWizard,
        SelectProject,
        Exit,
        JobCommand,
        ToggleSyncManagerPaused,
        Offline,
        ChangeWorkspace,
        Cer,
        CrashTask,
        CrashThread,
        CrashUIThread,
        CrashDispatcher,
        GarbageCollect,
        Troubleshooting,
        AlwaysAskToIncludeReferences,
        DataPanel,
        ShowHomeScreenOnJobFailure,
    }
}
