namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum SVSIF
    {
        SVSI_DESELECT = 0,
        SVSI_SELECT = 0x1,
        SVSI_EDIT = 0x3,
        SVSI_DESELECTOTHERS = 0x4,
        SVSI_ENSUREVISIBLE = 0x8,
        SVSI_FOCUSED = 0x10,
        SVSIF_EDIT = 0x3,
        SELECT = 0x1,
        EDIT = 0x3,
    }
}
