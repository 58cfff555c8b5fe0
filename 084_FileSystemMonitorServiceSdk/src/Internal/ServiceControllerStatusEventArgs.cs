/*
 * Carries the Windows service status that WindowsServiceMonitor reports through StatusChanged when
 * a poll sees a change.
 */
using System;
using System.ServiceProcess;

namespace FileSystemMonitor.Service.Sdk.Internal
{
    public class ServiceControllerStatusEventArgs : EventArgs
    {
        internal ServiceControllerStatusEventArgs(ServiceControllerStatus status)
        {
            this.Status = status;
        }

        public ServiceControllerStatus Status { get; private set; }
    }
}
