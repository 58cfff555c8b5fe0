using System;
using System.Collections.Generic;

namespace Melvitia.Server.WorkspaceMonitor
{
    /// <summary>
    /// What the server and the tray use of the workspace monitor.
    /// </summary>
    public interface IWorkspaceMonitor
    {
        event EventHandler<FileEventArgs> FileOpened;

        event EventHandler<FileEventArgs> FilesSavedNow;

        void SetConfigurationLocation(string path);

        IEnumerable<string> GetOpenFiles();

        void LaunchFileActionListWindow(IntPtr parentWindow, bool ifAutoLaunchEnabled);

        void SetFilesWithOutOfConeReferences(IList<string> filePaths);

        void FileClosedWithinRunningProcess(int processId, string closedFilePath);

        void ClearMonitoredData();
    }
}
