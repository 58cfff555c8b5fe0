/*
 * Serializable data carriers for file and folder events and the process that caused them, plus the
 * event args type that delivers a batch of file events. The constructors are internal, so only
 * this assembly creates instances. Path, opened state, AdpProcessId and the two notification flags
 * are fixed at construction, while process name, process id and OutsideOfConeRefs have public
 * setters and can change afterwards.
 */
using System;
using System.Collections.Generic;

namespace Melvitia.Server.WorkspaceMonitor
{
    [Serializable]
    public class FileEventInfo
    {
        internal FileEventInfo(string filePath, bool isOpened, int processId, string processName, bool outsideOfConeRefs, int adpProcessId, bool suppressLockNotifications, bool silentSync)
        {
            this.FilePath = filePath;
            this.IsOpened = isOpened;
            this.AdpProcessId = adpProcessId;
            this.ProcessId = processId;
            this.ProcessName = processName;
            this.OutsideOfConeRefs = outsideOfConeRefs;
            this.SuppressLockNotifications = suppressLockNotifications;
            this.SilentSync = silentSync;
        }

        public string FilePath
        {
            get; 
            private set;
        }

        public bool IsOpened
        {
            get;
            private set;
        }

        public int AdpProcessId
        {
            get;
            private set;
        }

        public string ProcessName { get; set; }
        public bool SuppressLockNotifications { get; private set; }
        public bool SilentSync { get; private set; }
        public int ProcessId { get; set; }
        public bool OutsideOfConeRefs { get; set; }
    }

    /// <summary>
    /// Carries the same process fields as FileEventInfo but has no opened state or notification
    /// flags.
    /// </summary>
    [Serializable]
    public class FolderEventInfo
    {
        internal FolderEventInfo(string folderPath, int processId, string processName, int adpProcessId)
        {
            this.FolderPath = folderPath;
            this.AdpProcessId = adpProcessId;
            this.ProcessId = processId;
            this.ProcessName = processName;
        }

        public string FolderPath { get; private set; }
        public int AdpProcessId { get; private set; }
        public string ProcessName { get; set; }
        public int ProcessId { get; set; }
    }


    public class FileEventArgs : EventArgs
    {
        /// <summary>
        /// The list is stored as passed, not copied, so a caller that keeps a reference can still
        /// change what subscribers see.
        /// </summary>
        internal FileEventArgs(IList<FileEventInfo> fileEvents)
        {
            this.FileEvents = fileEvents;
        }

        public IList<FileEventInfo> FileEvents { get; private set; }
    }
}
