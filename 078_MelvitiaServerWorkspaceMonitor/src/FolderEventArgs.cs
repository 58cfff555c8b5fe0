/*
 * Event data that hands handlers a list of FolderEventInfo entries; the list reference is stored
 * as given, not copied.
 */
namespace Melvitia.Server.WorkspaceMonitor
{
    using System;
    using System.Collections.Generic;

    public class FolderEventArgs : EventArgs
    {
        internal FolderEventArgs(IList<FolderEventInfo> folderEvents)
        {
            FolderEvents = folderEvents;
        }

        public IList<FolderEventInfo> FolderEvents { get; private set; }
    }
}
