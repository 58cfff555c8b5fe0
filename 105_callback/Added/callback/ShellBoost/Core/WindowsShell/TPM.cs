namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum TPM
    {
        TPM_LEFTALIGN = 0,
        TPM_RETURNCMD = 0x100,
    }
}
