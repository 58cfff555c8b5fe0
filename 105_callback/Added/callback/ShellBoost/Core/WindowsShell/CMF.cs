namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum CMF
    {
        CMF_NORMAL = 0,
        CMF_DEFAULTONLY = 0x1,
        CMF_VERBSONLY = 0x2,
        CMF_EXPLORE = 0x4,
        CMF_NOVERBS = 0x8,
        CMF_CANRENAME = 0x10,
        CMF_NODEFAULT = 0x20,
        CMF_INCLUDESTATIC = 0x40,
        CMF_ITEMMENU = 0x80,
        CMF_EXTENDEDVERBS = 0x100,
        CMF_DISABLEDVERBS = 0x200,
        CMF_ASYNCVERBSTATE = 0x400,
        CMF_OPTIMIZEFORINVOKE = 0x800,
        CMF_SYNCCASCADEMENU = 0x1000,
        CMF_DONOTPICKDEFAULT = 0x2000,
        CMF_RESERVED = unchecked((int)0xffff0000),
        DEFAULTONLY = 0x1,
        EXPLORE = 0x4,
        ITEMMENU = 0x80,
        OPTIMIZEFORINVOKE = 0x800,
    }
}
