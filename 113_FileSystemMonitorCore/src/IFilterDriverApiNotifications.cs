namespace FileSystemMonitor.Core
{
    /// <summary>
    /// Receives what the filter driver reports: file system events and the exit of a process that caused some.
    /// </summary>
    internal interface IFilterDriverApiNotifications
    {
        void OnObjectEvent(ObjectEventArgs args);

        void OnProcessExitedWhichFiredFileEvents(ProcessEventArgs args);
    }
}
