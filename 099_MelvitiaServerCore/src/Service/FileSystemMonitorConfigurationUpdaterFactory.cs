/*
 * Builds a FileSystemMonitorConfigurationUpdater from the proxy wrapper and workspace monitor it
 * is given, and returns it through the updater interface.
 */
using Melvitia.Common.Utilities.Net;
using Melvitia.Server.Core.WorkspaceMonitor;

namespace Melvitia.Server.Core.Service
{

    sealed class FileSystemMonitorConfigurationUpdaterFactory : IFileSystemMonitorConfigurationUpdaterFactory
    {

        public IFileSystemMonitorConfigurationUpdater Create(ProxyWrapper proxyWrapper, IMelvitiaWorkspaceMonitor monitor)
        {
            return new FileSystemMonitorConfigurationUpdater(proxyWrapper, monitor);
        }
    }
}
