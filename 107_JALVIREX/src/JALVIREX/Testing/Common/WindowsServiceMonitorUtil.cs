/*
 * Builds a monitor for the service named "JALVIREXWindowsService" and returns what its IsRunning
 * call reports, passing 10 * 1000.
 */
using JALVIREX.Client.SDK.WindowsService;

namespace JALVIREX.Testing.Common
{
    public class WindowsServiceMonitorUtil
    {
        public static bool CheckWindowsServiceStatus()
        {
            WindowsServiceMonitor jalvirexWindowsServiceMonitor = CreateJALVIREXWindowsService();

            return jalvirexWindowsServiceMonitor.IsRunning(10 * 1000);
        }
        public static WindowsServiceMonitor CreateJALVIREXWindowsService()
        {
            return WindowsServiceMonitor.Create("JALVIREXWindowsService");
        }
    }
}
