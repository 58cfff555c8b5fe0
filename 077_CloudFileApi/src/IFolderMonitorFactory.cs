/*
 * Creates a folder monitor for a path and a concrete Engine, optionally with virtual sync root
 * information.
 */
namespace CloudFileApi
{
	public interface IFolderMonitorFactory
	{
		IFolderMonitor CreateFolderMonitor(string path, Engine engine);
		IFolderMonitor CreateFolderMonitor(string path, Engine engine, IVirtualSyncRootsInfo virtualSyncRootsInfo);
	}
}
