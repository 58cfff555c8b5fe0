using Microsoft.Win32;

namespace callback.ShellBoost.Core.Utilities
{
    public static class DiagnosticsInformation
    {
        /// <summary>True when User Account Control is on (the EnableLUA policy, on by default).</summary>
        public static bool IsUACEnabled()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System", false))
            {
                var value = key?.GetValue("EnableLUA");
                return value == null || System.Convert.ToInt32(value) != 0;
            }
        }
    }
}
