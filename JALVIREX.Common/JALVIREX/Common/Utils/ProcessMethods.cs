using System;
using System.Diagnostics;
using System.IO;
using JALVIREX.Common.Contracts.DotNetSystem;

namespace JALVIREX.Common.Utils
{
    /// <summary>
    /// Starts a program without a shell window. Outside Windows, a path written with '\' is read
    /// with the system's separator, and a .exe is started through mono.
    /// </summary>
    public sealed class ProcessMethods : IProcessMethods
    {
        private static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        public IProcess Start(string fileName, string arguments)
        {
            var startInfo = new ProcessStartInfo(fileName, arguments) { UseShellExecute = false, CreateNoWindow = true };
            if (!IsWindows)
            {
                var path = fileName.Replace('\\', Path.DirectorySeparatorChar);
                startInfo.FileName = path;
                if (string.Equals(Path.GetExtension(path), ".exe", StringComparison.OrdinalIgnoreCase))
                {
                    startInfo.FileName = "mono";
                    startInfo.Arguments = "\"" + path + "\" " + arguments;
                }
            }
            var process = Process.Start(startInfo);
            return process == null ? null : new SystemProcess(process);
        }
    }
}
