using Melvitia.Server.Core.Providers;

namespace Melvitia.Server.Core.WorkspaceMonitor
{
    internal interface IFileMonitorList
    {
        bool IsChildMonitored(ICoreProvider provider, string folderRelativePath);

        bool IsFileMonitored(ICoreProvider provider, string relativePath);
    }
}
