/*
 * Reads and writes the shell open command of registry classes under Software\Classes, in the
 * current-user or local-machine hive chosen by one flag. Paths come from the constants below, so
 * writer, verifier and deleter all agree on the same key layout and command string.
 */
using System;
using System.IO;
using System.Security;
using Microsoft.Win32;

namespace Melvitia.Applications.AppHandler.Common
{
    public static class AppHandlerRegistry
    {
        private const string SoftwareKey = @"Software";
        private const string ClassesKey = @"Classes";

        private const string ShellKey = @"shell";
        private const string OpenKey = @"open";
        private const string CommandKey = @"command";

        public static RegistryKey Root(bool currentUser)
        {
            return currentUser ? Registry.CurrentUser : Registry.LocalMachine;
        }

        public static bool IsRegistryAccessFailure(Exception ex)
        {
            return ex is SecurityException || ex is UnauthorizedAccessException || ex is IOException;
        }

        /// <summary>
        /// Opens Software read-only, then Classes with the requested access. Returns null when
        /// Software is absent, and the caller owns and must dispose the returned key.
        /// </summary>
        public static RegistryKey OpenClasses(bool currentUser, bool writable)
        {
            using (var parent = Root(currentUser).OpenSubKey(SoftwareKey))
            {
                return parent?.OpenSubKey(ClassesKey, writable);
            }
        }

        /// <summary>
        /// For C:\app\h.exe this gives "C:\app\h.exe" "%1", with both parts quoted so paths
        /// containing spaces survive.
        /// </summary>
        public static string FormatLaunchCommand(string exePath)
        {
            return "\"" + exePath + @""" ""%1""";
        }

        public static void WriteShellOpenCommand(RegistryKey parent, string exePath)
        {
            // Each level is created or opened writable, and a null result throws instead of
            // leaving a partial chain.
            using (var shell = parent.CreateSubKey(ShellKey, true) ?? throw new InvalidOperationException("Could not create the 'shell' registry key under '" + parent.Name + "'."))
            using (var open = shell.CreateSubKey(OpenKey, true) ?? throw new InvalidOperationException("Could not create the 'open' registry key under '" + shell.Name + "'."))
            using (var command = open.CreateSubKey(CommandKey, true) ?? throw new InvalidOperationException("Could not create the 'command' registry key under '" + open.Name + "'."))
            {
                command.SetValue("", FormatLaunchCommand(exePath));
            }
        }

        public static bool VerifyShellOpenCommand(RegistryKey parent, string exePath)
        {
            using (var shell = parent.OpenSubKey(ShellKey))
            using (var open = shell?.OpenSubKey(OpenKey))
            using (var command = open?.OpenSubKey(CommandKey))
            {
                var value = command?.GetValue("") as string;
                // Any missing key makes the chain null and yields false. The comparison is
                // ordinal, so a path that differs only in letter case fails.
                return value != null && string.Equals(value, FormatLaunchCommand(exePath), StringComparison.Ordinal);
            }
        }

        public static void DeleteClassesSubKeyTree(bool currentUser, string name)
        {
            var keyName = SoftwareKey + @"\" + ClassesKey + @"\" + name;
            // Passing false means an absent key is ignored rather than throwing.
            Root(currentUser).DeleteSubKeyTree(keyName, false);
        }
    }
}
