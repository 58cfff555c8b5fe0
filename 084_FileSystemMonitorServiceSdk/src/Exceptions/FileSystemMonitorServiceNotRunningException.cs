using System;
using System.Collections.Generic;
using System.ServiceProcess;

namespace FileSystemMonitor.Service.Sdk.Exceptions
{
    /// <summary>
    /// The service's Windows host was not found or did not start; carries what was seen of the
    /// installation and of the service's last shutdown log.
    /// </summary>
    public class FileSystemMonitorServiceNotRunningException : Exception
    {
        public enum DectectionType
        {
            ServiceNotFound,
            ServiceNotStarting
        }

        private readonly Dictionary<string, string> _fsmStatusProperties = new Dictionary<string, string>();

        public FileSystemMonitorServiceNotRunningException(ServiceStartMode startMode, DectectionType detected, int fsmInstalledFileCount, string message)
            : base(message)
        {
            StartMode = startMode;
            Detected = detected;
            FsmInstalledFileCount = fsmInstalledFileCount;
        }

        public ServiceStartMode StartMode { get; }

        public string StartModeAsString => StartMode.ToString();

        public DectectionType Detected { get; }

        public string DetectedAsString => Detected.ToString();

        /// <summary>Number of files in the service's install folder; -1 when it could not be listed.</summary>
        public int FsmInstalledFileCount { get; }

        public IDictionary<string, string> GetFsmStatusProperties => _fsmStatusProperties;

        /// <summary>A later value for the same key replaces the earlier one.</summary>
        public void AddFsmStatusProperty(string key, string value)
        {
            _fsmStatusProperties[key] = value;
        }
    }
}
