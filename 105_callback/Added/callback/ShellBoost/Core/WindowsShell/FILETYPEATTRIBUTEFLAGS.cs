namespace callback.ShellBoost.Core.WindowsShell
{
    [global::System.Flags]
    public enum FILETYPEATTRIBUTEFLAGS
    {
        FTA_None = 0,
    }
}
