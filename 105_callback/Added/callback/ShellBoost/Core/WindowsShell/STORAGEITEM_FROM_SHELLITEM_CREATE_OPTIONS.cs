namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum STORAGEITEM_FROM_SHELLITEM_CREATE_OPTIONS
    {
        NONE = 0,
    }
}
