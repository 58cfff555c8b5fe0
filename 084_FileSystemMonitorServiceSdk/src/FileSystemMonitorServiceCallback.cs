/*
 * Passes each FileSystemObjectEvent callback from the service on to the
 * FileSystemMonitorServiceEventsBase that created this object.
 */
using FileSystemMonitor.Service.Sdk.FileSystemMonitorService;
using System.ServiceModel;

namespace FileSystemMonitor.Service.Sdk
{
    /// <summary>
    /// Callbacks run on WCF threads rather than a captured synchronization context and may overlap,
    /// so FileSystemObjectEvent overrides must be thread-safe.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple, AutomaticSessionShutdown = false)]
    internal class FileSystemMonitorServiceCallback : IFileSystemMonitorServiceCallback
    {
        internal FileSystemMonitorServiceCallback(FileSystemMonitorServiceEventsBase eventsBase)
        {
            EventsBaseClass = eventsBase;
        }

        private FileSystemMonitorServiceEventsBase EventsBaseClass { get; set; }

        public void FileSystemObjectEvent(ObjectEvent args)
        {
            EventsBaseClass.FileSystemObjectEvent(args);
        }
    }
}
