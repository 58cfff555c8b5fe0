namespace callback.ShellBoost.Core
{
    public enum GetFolderSettingsEventType
    {
        Unknown = 0,
        GetViewMode = 1,
    }
}
