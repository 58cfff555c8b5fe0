/*
 * Subclasses override FileSystemObjectEvent; each instance builds its own callback that targets
 * this override, and FsmClient takes Callback from it.
 */
using System.Runtime.CompilerServices;

namespace FileSystemMonitor.Service.Sdk
{
    public abstract class FileSystemMonitorServiceEventsBase
    {
        protected FileSystemMonitorServiceEventsBase()
        {
            Callback = new FileSystemMonitorServiceCallback(this);
        }

        public virtual void FileSystemObjectEvent(FileSystemMonitorService.ObjectEvent args)
        {
        }

        internal FileSystemMonitorService.IFileSystemMonitorServiceCallback Callback { get; private set; }
    }
}
