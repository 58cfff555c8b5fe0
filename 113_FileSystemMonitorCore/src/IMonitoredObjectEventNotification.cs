namespace FileSystemMonitor.Core
{
    /// <summary>
    /// Told of each file system event inside the monitored folder it was registered with.
    /// </summary>
    public interface IMonitoredObjectEventNotification
    {
        void ObjectEventOccurred(ObjectEventArgs args);
    }
}
