namespace callback.ShellBoost.Core.Ipc
{
    public enum IcpServerCommand
    {
        Ping = 0,
        FolderInit = 1,
        Notify = 2,
        Reset = 3,
        Skip = 4,
        Dispose = 5,
        CheckListItemCookie = 6,
        GetDefaultColumn = 7,
        PropertyStoreInit = 8,
        PropertyStoreGetCount = 9,
        PropertyStoreCommit = 10,
    }
}
