namespace callback.ShellBoost.Core
{
    public enum FileDialogEventType
    {
        Unknown = 0,
        FileOK = 1,
        BtnOK = 2,
        OnClosed = 3,
        OnShareViolation = 4,
        OnOverwrite = 5,
    }
}
