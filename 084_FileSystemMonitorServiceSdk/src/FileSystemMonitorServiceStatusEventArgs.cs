/*
 * Carries the service status that FsmClient raises through FileSystemMonitorServiceStatusChanged;
 * the value is fixed at construction.
 */
using System;

namespace FileSystemMonitor.Service.Sdk
{
    public class FileSystemMonitorServiceStatusEventArgs : EventArgs
    {
        private readonly FileSystemMonitorServiceStatus _status;

        internal FileSystemMonitorServiceStatusEventArgs(FileSystemMonitorServiceStatus status)
        {
            _status = status;
        }

        public FileSystemMonitorServiceStatus Status
        {
            get { return _status; }
        }
    }
}
