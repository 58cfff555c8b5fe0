using System;
using System.Configuration;
using System.Diagnostics;
using System.ServiceProcess;

namespace JALVIREX.Service.Initializer
{
    /// <summary>
    /// Installs, starts, stops and removes the Windows service that hosts the core. The service's
    /// program is named by the setting "JALVIREXWindowsServiceExe".
    /// </summary>
    public sealed class JALVIREXWindowsServiceManager
    {
        public const string ServiceName = "JALVIREXWindowsService";
        public const string ServiceExeKey = "JALVIREXWindowsServiceExe";

        private static readonly TimeSpan s_Timeout = TimeSpan.FromSeconds(30);

        private JALVIREXWindowsServiceManager()
        {
        }

        public static JALVIREXWindowsServiceManager Instance { get; } = new JALVIREXWindowsServiceManager();

        /// <summary>Installs the service (started on demand) unless it is installed already.</summary>
        public void InstallJalvirexWinService()
        {
            if (IsInstalled())
            {
                return;
            }

            var exe = ConfigurationManager.AppSettings[ServiceExeKey];
            if (string.IsNullOrWhiteSpace(exe))
            {
                throw new InvalidOperationException($"'{ServiceExeKey}' is not set.");
            }

            RunServiceControl($"create {ServiceName} binPath= \"{Environment.ExpandEnvironmentVariables(exe)}\" start= demand");
        }

        public void StartJalvirexWinService()
        {
            using (var controller = new ServiceController(ServiceName))
            {
                if (controller.Status != ServiceControllerStatus.Running)
                {
                    controller.Start();
                    controller.WaitForStatus(ServiceControllerStatus.Running, s_Timeout);
                }
            }
        }

        public void StopJalvirexWinService()
        {
            using (var controller = new ServiceController(ServiceName))
            {
                if (controller.Status != ServiceControllerStatus.Stopped)
                {
                    controller.Stop();
                    controller.WaitForStatus(ServiceControllerStatus.Stopped, s_Timeout);
                }
            }
        }

        public void RestartJalvirexWinService()
        {
            StopJalvirexWinService();
            StartJalvirexWinService();
        }

        /// <summary>Stops and removes the service if it is installed.</summary>
        public void UninstallJalvirexWinService()
        {
            if (!IsInstalled())
            {
                return;
            }

            StopJalvirexWinService();
            RunServiceControl($"delete {ServiceName}");
        }

        private static bool IsInstalled()
        {
            foreach (var service in ServiceController.GetServices())
            {
                if (string.Equals(service.ServiceName, ServiceName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        private static void RunServiceControl(string arguments)
        {
            var startInfo = new ProcessStartInfo("sc.exe", arguments) { UseShellExecute = false, CreateNoWindow = true };
            using (var process = Process.Start(startInfo))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException($"sc.exe {arguments} failed with exit code {process.ExitCode}.");
                }
            }
        }
    }
}
