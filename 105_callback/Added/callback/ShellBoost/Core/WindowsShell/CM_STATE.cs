namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum CM_STATE
    {
        CM_STATE_NONE = 0,
        CM_STATE_HIDDEN = 0x1,
        CM_STATE_FIXEDWIDTH = 0x2,
        CM_STATE_NOSORTBYFOLDERNESS = 0x4,
        CM_STATE_ALWAYSVISIBLE = 0x8,
    }
}
