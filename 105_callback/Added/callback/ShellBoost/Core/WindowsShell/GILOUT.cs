namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum GILOUT
    {
        GIL_NONE = 0,
        GIL_SIMULATEDOC = 0x1,
        GIL_PERINSTANCE = 0x2,
        GIL_PERCLASS = 0x4,
        GIL_NOTFILENAME = 0x8,
        GIL_DONTCACHE = 0x10,
        GIL_SHIELD = 0x200,
        GIL_FORCENOSHIELD = 0x400,
    }
}
