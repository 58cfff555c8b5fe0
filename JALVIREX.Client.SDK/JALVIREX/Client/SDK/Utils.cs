using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using JALVIREX.Service.Contracts;

namespace JALVIREX.Client.SDK
{
    /// <summary>Window helpers for client programs.</summary>
    public static class Utils
    {
        /// <summary>The setting that names the settings console program (as the tray reads it).</summary>
        public const string SettingsConsoleExeKey = "JALVIREX.SettingsConsoleExe";

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Starts the settings console for the JALVIREX instance: the program named by the
        /// <see cref="SettingsConsoleExeKey"/> setting (environment variables expanded, a relative
        /// name taken from <paramref name="folder"/>), with the instance id as its argument.
        /// </summary>
        public static void LaunchSettingsConsole(string instanceId, string folder)
        {
            var exe = ConfigurationManager.AppSettings[SettingsConsoleExeKey];
            if (string.IsNullOrWhiteSpace(exe))
            {
                throw new ConfigurationErrorsException($"Missing configuration entry for '{SettingsConsoleExeKey}'");
            }

            var path = Path.GetFullPath(Path.Combine(folder, Environment.ExpandEnvironmentVariables(exe.Trim())));
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("The settings console does not exist.", path);
            }

            Process.Start(new ProcessStartInfo(path, "\"" + instanceId + "\"")
            {
                WorkingDirectory = Path.GetDirectoryName(path),
                UseShellExecute = false,
            });
        }

        /// <summary>The result properties by name; none when the array is null.</summary>
        public static IDictionary<string, ProviderPropertyResult> GetResultPropertiesDictionary(ProviderPropertyResult[] resultProperties)
        {
            var dictionary = new Dictionary<string, ProviderPropertyResult>();
            foreach (var property in resultProperties ?? new ProviderPropertyResult[0])
            {
                dictionary[property.Name] = property;
            }

            return dictionary;
        }
    }
}
