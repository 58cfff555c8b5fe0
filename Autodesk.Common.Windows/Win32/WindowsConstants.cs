namespace Autodesk.Common.Windows.Win32;

public static class WindowsConstants
{
    /// <summary>Process ids with a special meaning to Win32 calls.</summary>
    public static class SpecialProcessId
    {
        /// <summary>Any process (AllowSetForegroundWindow).</summary>
        public const int ASFW_ANY = -1;
    }
}
