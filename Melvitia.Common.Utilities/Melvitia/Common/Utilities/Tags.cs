namespace Melvitia.Common.Utilities;

/// <summary>Log tags: each is the set of tags a log entry of that area carries.</summary>
public static class Tags
{
    public static readonly string[] ApiBackwardCompatibility = { nameof(ApiBackwardCompatibility) };
    public static readonly string[] CloudConfiguration = { "Configuration", nameof(CloudConfiguration) };
    public static readonly string[] Commands = { nameof(Commands) };
    public static readonly string[] ComponentLifecycle = { nameof(ComponentLifecycle) };
    public static readonly string[] Configuration = { nameof(Configuration) };
    public static readonly string[] ConnectivityManager = { nameof(ConnectivityManager) };
    public static readonly string[] CoreProvider = { nameof(CoreProvider) };
    public static readonly string[] DataSourceHost = { nameof(DataSourceHost) };
    public static readonly string[] DataSourceManager = { nameof(DataSourceManager) };
    public static readonly string[] DeleteNotifications = { nameof(DeleteNotifications) };
    public static readonly string[] DesktopConnectorServices = { nameof(DesktopConnectorServices) };
    public static readonly string[] DriveConfiguration = { "Configuration", nameof(DriveConfiguration) };
    public static readonly string[] EventLog = { nameof(EventLog) };
    public static readonly string[] FileSystemNotifications = { nameof(FileSystemNotifications) };
    public static readonly string[] HomeScreen = { nameof(HomeScreen) };
    public static readonly string[] Initialization = { nameof(Initialization) };
    public static readonly string[] Jalvirex = { nameof(Jalvirex) };
    public static readonly string[] JobProcessor = { nameof(JobProcessor) };
    public static readonly string[] Migration = { nameof(Migration) };
    public static readonly string[] PendingTasks = { nameof(PendingTasks) };
    public static readonly string[] PerformanceData = { "Performance", nameof(PerformanceData) };
    public static readonly string[] PerformanceReport = { "Performance", nameof(PerformanceReport) };
    public static readonly string[] Permissions = { nameof(Permissions) };
    public static readonly string[] ServerCall = { nameof(ServerCall) };
    public static readonly string[] ShellNamespace = { "Shell", nameof(ShellNamespace) };
    public static readonly string[] ShellNotifications = { "Shell", nameof(ShellNotifications) };
    public static readonly string[] Sso = { nameof(Sso) };
    public static readonly string[] Telemetry = { nameof(Telemetry) };
    public static readonly string[] Updater = { nameof(Updater) };
    public static readonly string[] Ux = { nameof(Ux) };
    public static readonly string[] WorkspaceManager = { nameof(WorkspaceManager) };
    public static readonly string[] WorkspaceMonitor = { nameof(WorkspaceMonitor) };
}
