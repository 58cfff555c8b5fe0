namespace callback.ShellBoost.Core.WindowsShell
{
    public enum OLECMDTEXTF
    {
        OLECMDTEXTF_NONE = 0,
        OLECMDTEXTF_NAME = 1,
        OLECMDTEXTF_STATUS = 2,
    }
}
