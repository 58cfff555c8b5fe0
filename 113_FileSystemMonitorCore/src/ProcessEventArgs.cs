/*
 * Holds the id and name of one process for an event; only this assembly can create it, and neither
 * value changes afterwards.
 */
namespace FileSystemMonitor.Core
{
    using System;

    public class ProcessEventArgs : EventArgs
    {
        #region ConstructorMethods

        internal ProcessEventArgs(int processId, string processName)
        {
            ProcessId = processId;
            ProcessName = processName;
        }

        #endregion ConstructorMethods

        #region PropertyMethods

        public int ProcessId { get; private set; }

        public string ProcessName { get; private set; }

        #endregion PropertyMethods
    }
}
