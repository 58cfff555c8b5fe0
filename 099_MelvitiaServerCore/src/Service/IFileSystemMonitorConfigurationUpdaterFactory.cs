using Melvitia.Common.Utilities.Net;
using Melvitia.Server.Core.WorkspaceMonitor;

namespace Melvitia.Server.Core.Service
{
	/// <summary>
	/// Creator of the File System Monitor configuration updater instance
	/// </summary>
	internal interface IFileSystemMonitorConfigurationUpdaterFactory
	{
		/// <summary>
		/// Create a new instance of the File System Monitor configuration updater
		/// </summary>
		/// <param name="proxyWrapper">The proxy wrapper instance</param>
		/// <param name="monitor">The monitor</param>
		/// <returns>The updater instance</returns>
		IFileSystemMonitorConfigurationUpdater Create(ProxyWrapper proxyWrapper, IMelvitiaWorkspaceMonitor monitor);
	}
}
