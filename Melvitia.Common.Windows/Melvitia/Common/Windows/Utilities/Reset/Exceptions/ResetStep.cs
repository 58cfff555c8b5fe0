namespace Melvitia.Common.Windows.Utilities.Reset.Exceptions;

/// <summary>The steps of a reset, in the order a reset runs them.</summary>
public enum ResetStep
{
    ShutdownDC,
    DatabasePreflight,
    DatabasePreflightUndo,
    Database,
    ShellExtensions,
    SyncRoots,
    Workspace,
    RestartExplorer,
    Config,
    SubscriptionListReconnect
}
