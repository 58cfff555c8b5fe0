namespace callback.ShellBoost.Core.Ipc
{
    public enum IpcCookieType
    {
        ShellItemIEnumerator = 0,
        ShellItemList = 1,
        PropertyStore = 2,
        ShellContent = 3,
        IpcStream = 4,
        ShellMenu = 5,
        OnDemandDataObject = 6,
    }
}
