namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum CMIC_MASK
    {
        CMIC_MASK_HOTKEY = 0x20,
        CMIC_MASK_ICON = 0x10,
        CMIC_MASK_UNICODE = 0x4000,
        CMIC_MASK_SHIFT_DOWN = 0x10000000,
        CMIC_MASK_CONTROL_DOWN = 0x40000000,
        CMIC_MASK_PTINVOKE = 0x20000000,
    }
}
