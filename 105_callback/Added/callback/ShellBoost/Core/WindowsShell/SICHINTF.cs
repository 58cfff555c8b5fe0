namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum SICHINTF
    {
        SICHINT_DISPLAY = 0,
        SICHINT_ALLFIELDS = unchecked((int)0x80000000),
        SICHINT_CANONICAL = 0x10000000,
        SICHINT_TEST_FILESYSPATH_IF_NOT_EQUAL = 0x20000000,
    }
}
