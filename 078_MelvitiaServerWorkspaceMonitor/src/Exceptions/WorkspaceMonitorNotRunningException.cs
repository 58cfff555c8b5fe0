using System;
using System.Collections.Generic;

namespace Melvitia.Server.WorkspaceMonitor.Exceptions
{
    /// <summary>
    /// The workspace monitor could not start because the File System Monitor Service is not running;
    /// the service's state travels with the exception in its <see cref="Exception.Data"/>.
    /// </summary>
    [Serializable]
    public class WorkspaceMonitorNotRunningException : Exception
    {
        public WorkspaceMonitorNotRunningException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public void AddProperty(string name, string value)
        {
            Data[name] = value;
        }

        public void AddProperties(IDictionary<string, string> properties)
        {
            if (properties == null)
            {
                return;
            }

            foreach (var property in properties)
            {
                AddProperty(property.Key, property.Value);
            }
        }
    }
}
