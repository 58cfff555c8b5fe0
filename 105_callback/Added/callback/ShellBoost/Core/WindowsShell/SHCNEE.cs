namespace callback.ShellBoost.Core.WindowsShell
{
    public enum SHCNEE
    {
        SHCNEE_ORDERCHANGED = 2,
        SHCNEE_MSI_CHANGE = 4,
        SHCNEE_MSI_UNINSTALL = 5,
    }
}
