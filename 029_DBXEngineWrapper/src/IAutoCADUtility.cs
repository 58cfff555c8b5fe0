/*
 * Sets up, reconfigures and cleans up a host application from search paths and from machine and
 * user registry product keys.
 */
namespace DBXEngineWrapper
{
    public interface IAutoCADUtility
    {
        void CleanupHostApp();
        void InitializeHostApp(string searchPaths, string machineRegistryProductKey, string userRegistryProductKey);
        void UpdateHostAppParam(string searchPaths, string machineRegistryProductKey, string userRegistryProductKey);
    }
}
