namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum SHCNRF
    {
        SHCNRF_InterruptLevel = 0x1,
        SHCNRF_ShellLevel = 0x2,
        SHCNRF_RecursiveInterrupt = 0x1000,
        SHCNRF_NewDelivery = 0x8000,
    }
}
