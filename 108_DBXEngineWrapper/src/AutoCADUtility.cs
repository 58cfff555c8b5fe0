#nullable disable
namespace DBXEngineWrapper
{
    public sealed class AutoCADUtility : IAutoCADUtility
    {
        public void CleanupHostApp()
        {
            // Terminate the host application before uninitializing it; the two calls run in this
            // fixed order.
            NativeModule.TerminateHostApp();
            NativeModule.UninitializeHostApp();
        }
    }
}
