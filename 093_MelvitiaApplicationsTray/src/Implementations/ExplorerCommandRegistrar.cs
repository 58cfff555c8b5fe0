using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Melvitia.ShellExtensions.IExplorerCommand.Registration;

namespace Melvitia.Applications.Tray.Implementations
{
    /// <summary>
    /// Registers the sparse MSIX package that gives the tray's Explorer commands their identity, when the
    /// package is laid out next to the tray: on Windows through PowerShell's Add-AppxPackage with the tray's
    /// folder as the external location. False when there is no package, no Windows, or the call fails.
    /// </summary>
    internal sealed class ExplorerCommandRegistrar : IExplorerCommandRegistrar
    {
        private const string SparsePackageFileName = "DesktopConnector.Sparse.msix";

        public async Task<bool> TryRegisterSparseMsixAsync()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            string package = Path.Combine(folder, SparsePackageFileName);
            if (Environment.OSVersion.Platform != PlatformID.Win32NT || !File.Exists(package))
            {
                return false;
            }

            var startInfo = new ProcessStartInfo("powershell.exe",
                $"-NoProfile -NonInteractive -Command \"Add-AppxPackage -Path '{package}' -ExternalLocation '{folder.TrimEnd('\\')}'\"")
            {
                UseShellExecute = false,
                CreateNoWindow = true,
            };
            try
            {
                using var process = Process.Start(startInfo);
                await Task.Run(() => process!.WaitForExit()).ConfigureAwait(false);
                return process!.ExitCode == 0;
            }
            catch (Exception e) when (e is System.ComponentModel.Win32Exception || e is InvalidOperationException)
            {
                return false;
            }
        }
    }
}
