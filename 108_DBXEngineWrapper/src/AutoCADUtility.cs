/*
 * Passes host-application setup straight to NativeModule: initialization and parameter updates
 * forward their three search and registry arguments unchanged, and cleanup makes two native
 * shutdown calls.
 */
#nullable disable
namespace DBXEngineWrapper
{
    public sealed class AutoCADUtility : IAutoCADUtility
    {
        public void CleanupHostApp()
        {
            // Termination runs before uninitialization, in that fixed order.
            NativeModule.TerminateHostApp();
            NativeModule.UninitializeHostApp();
        }

        public void InitializeHostApp(string searchPaths, string machineRegistryProductKey, string userRegistryProductKey) =>
            NativeModule.InitializeHostApp(searchPaths, machineRegistryProductKey, userRegistryProductKey);

        public void UpdateHostAppParam(string searchPaths, string machineRegistryProductKey, string userRegistryProductKey) =>
            NativeModule.UpdateHostAppParam(searchPaths, machineRegistryProductKey, userRegistryProductKey);
    }
}
