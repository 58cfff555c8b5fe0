namespace callback.ShellBoost.Core.WindowsShell
{
    public enum DFM_CMD
    {
        DFM_CMD_DELETE = -1,
        DFM_CMD_MOVE = -2,
        DFM_CMD_COPY = -3,
        DFM_CMD_LINK = -4,
        DFM_CMD_PROPERTIES = -5,
        DFM_CMD_NEWFOLDER = -6,
        DFM_CMD_PASTE = -7,
        DFM_CMD_VIEWLIST = -8,
        DFM_CMD_VIEWDETAILS = -9,
        DFM_CMD_PASTELINK = -10,
        DFM_CMD_PASTESPECIAL = -11,
        DFM_CMD_MODALPROP = -12,
        DFM_CMD_RENAME = -13,
    }
}
