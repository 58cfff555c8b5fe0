namespace callback.ShellBoost.Core.WindowsShell
{
    public enum FOLDERLOGICALVIEWMODE
    {
        FLVM_UNSPECIFIED = -1,
        FLVM_FIRST = 1,
        FLVM_DETAILS = 1,
        FLVM_TILES = 2,
        FLVM_ICONS = 3,
        FLVM_LIST = 4,
        FLVM_CONTENT = 5,
        FLVM_LAST = 5,
    }
}
