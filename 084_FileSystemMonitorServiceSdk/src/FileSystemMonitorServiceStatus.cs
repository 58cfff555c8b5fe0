namespace FileSystemMonitor.Service.Sdk
{
    /// <summary>
    /// The state of the service's Windows host; the values are those of ServiceControllerStatus.
    /// </summary>
    public enum FileSystemMonitorServiceStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7
    }
}
