namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum KNOWN_FOLDER_FLAG
    {
        KF_FLAG_DEFAULT = 0,
    }
}
