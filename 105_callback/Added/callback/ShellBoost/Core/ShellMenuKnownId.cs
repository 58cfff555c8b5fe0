namespace callback.ShellBoost.Core
{
    /// <summary>
    /// The command ids of the shell's own folder verbs, as they come in a menu invoke (the Windows
    /// SDK DFM_CMD values).
    /// </summary>
    public enum ShellMenuKnownId
    {
        Delete = -1,
        Move = -2,
        Copy = -3,
        Link = -4,
        Properties = -5,
        NewFolder = -6,
        Paste = -7,
        ViewList = -8,
        ViewDetails = -9,
        PasteLink = -10,
        PasteSpecial = -11,
        ModalProperties = -12,
        Rename = -13,
    }
}
