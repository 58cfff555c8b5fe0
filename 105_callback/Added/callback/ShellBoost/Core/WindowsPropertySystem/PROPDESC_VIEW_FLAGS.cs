namespace callback.ShellBoost.Core.WindowsPropertySystem
{
    [global::System.Flags]
    public enum PROPDESC_VIEW_FLAGS
    {
        PDVF_DEFAULT = 0,
        PDVF_CENTERALIGN = 0x1,
        PDVF_RIGHTALIGN = 0x2,
        PDVF_BEGINNEWGROUP = 0x4,
        PDVF_FILLAREA = 0x8,
        PDVF_SORTDESCENDING = 0x10,
        PDVF_SHOWONLYIFPRESENT = 0x20,
        PDVF_SHOWBYDEFAULT = 0x40,
        PDVF_SHOWINPRIMARYLIST = 0x80,
        PDVF_SHOWINSECONDARYLIST = 0x100,
        PDVF_HIDELABEL = 0x200,
        PDVF_HIDDEN = 0x800,
        PDVF_CANWRAP = 0x1000,
        PDVF_MASK_ALL = 0x1BFF,
    }
}
